/*
 * Keeps one shared rich presence client in static state: Initialize stores the title and enables
 * it when configured, Enable and Disable toggle the connection, and UpdateState sends state text
 * only while enabled.
 */
using System;
using DiscordRPC;

namespace MarioKartToolbox.Discord
{
    public class RichPresenceManager
    {
        private static readonly string _clientId = "YOUR_DISCORD_CLIENT_ID";
        private static bool _rpcEnable = false;

        private static string _gameName;

        private static DiscordRpcClient _rpcClient;

        public static void Initialize(string gameName)
        {

            try
            {
                // Only the text before the first newline becomes the title; the catch falls back
                // to a fixed title, for example when gameName is null.
                _gameName = gameName.Split('\n')[0];
            }
            catch
            {
                _gameName = "MARIO KART DS";
            }

            if (ConfigManager.Config.DiscordRichPresence.Enable)
                Enable();
        }

        public static void Disable()
        {
            if (!_rpcEnable || _rpcClient == null)
                return;

            _rpcEnable = false;
            _rpcClient.Dispose();
        }

        public static void Enable()
        {
            // When already enabled, only the details are refreshed, so repeated calls reuse the
            // existing client instead of creating another.
            if (_rpcEnable)
            {
                _rpcClient?.UpdateDetails(_gameName);
                return;
            }

            _rpcEnable = true;
            _rpcClient = new DiscordRpcClient(_clientId);
            _rpcClient.Initialize();

            // Timestamps.Now makes the shown elapsed time start at this call.
            _rpcClient.SetPresence(new RichPresence()
            {
                Details = _gameName,
                Assets = new Assets()
                {
                    LargeImageKey = "mktoolbox_icon",
                    LargeImageText = "Working on " + _gameName,
                },
                Timestamps = Timestamps.Now,
            });
        }

        public static void UpdateState(string state)
        {
            if (!_rpcEnable)
                return;

             _rpcClient?.UpdateState(state);
        }

    }
}
