/*
 * Reaches a form's private controls and handlers, as a user's click does, for the tests.
 */
using System;
using System.Reflection;

namespace Tests
{
    public static class Reflect
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static;

        public static T Field<T>(object target, string name) => (T) target.GetType().GetField(name, Private).GetValue(target);

        /// <summary>
        /// Calls an event handler (sender null, empty event data) or any private method.
        /// </summary>
        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, Private).Invoke(target, args.Length == 0 ? new object[] {null, EventArgs.Empty} : args);
    }
}
