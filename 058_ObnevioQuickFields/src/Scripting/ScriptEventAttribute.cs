using System;

namespace Obnevio.QuickFields.Scripting
{
    /// <summary>Marks a script method as the handler of a Quick Fields scripting event.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ScriptEventAttribute : Attribute
    {
        public ScriptEventAttribute(string eventId)
        {
            EventId = eventId;
        }

        public string EventId { get; }
    }

    /// <summary>Turns a script event handler on or off.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ScriptEnabledAttribute : Attribute
    {
        public ScriptEnabledAttribute(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
