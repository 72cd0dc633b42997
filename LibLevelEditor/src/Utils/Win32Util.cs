/*
 * Windows calls the forms make: the explorer look for tree views (uxtheme) and the multimedia
 * timer (winmm). On other systems the theme call does nothing and the timer is a managed periodic
 * timer that calls back on a pool thread, as winmm does on its own thread.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace LibLevelEditor.Utils
{
    public static class Win32Util
    {
        public delegate void TimerEventHandler(uint id, uint msg, ref int userCtx, int rsv1, int rsv2);

        private const int TimePeriodic = 1;

        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
        private static readonly Dictionary<uint, Timer> Timers = new Dictionary<uint, Timer>();
        private static uint _lastTimerId;

        [DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = CharSet.Unicode)]
        private static extern int UxSetWindowTheme(IntPtr hwnd, string subAppName, string subIdList);

        [DllImport("winmm.dll", EntryPoint = "timeSetEvent")]
        private static extern uint WinmmTimeSetEvent(int delay, int resolution, TimerEventHandler handler, ref int userCtx, int eventType);

        [DllImport("winmm.dll", EntryPoint = "timeKillEvent")]
        private static extern int WinmmTimeKillEvent(uint id);

        public static int SetWindowTheme(IntPtr hwnd, string subAppName, string subIdList)
        {
            return IsWindows ? UxSetWindowTheme(hwnd, subAppName, subIdList) : 0;
        }

        /// <summary>
        /// Starts a timer that calls handler after delay milliseconds, and every delay milliseconds
        /// when eventType is periodic (1). Returns the timer's id, never 0.
        /// </summary>
        public static uint timeSetEvent(int delay, int resolution, TimerEventHandler handler, ref int userCtx, int eventType)
        {
            if (IsWindows)
                return WinmmTimeSetEvent(delay, resolution, handler, ref userCtx, eventType);

            int context = userCtx;
            lock (Timers)
            {
                uint id = ++_lastTimerId;
                Timers[id] = new Timer(_ => handler(id, 0, ref context, 0, 0), null, delay,
                    (eventType & TimePeriodic) != 0 ? delay : Timeout.Infinite);
                return id;
            }
        }

        public static int timeKillEvent(uint id)
        {
            if (IsWindows)
                return WinmmTimeKillEvent(id);

            lock (Timers)
            {
                if (Timers.TryGetValue(id, out Timer timer))
                    timer.Dispose();
                Timers.Remove(id);
                return 0;
            }
        }
    }
}
