/*
 * Treats a null delegate, or one with an empty invocation list, as having no subscribers.
 */
using System;

namespace cyroRel.Utils
{
    public static class EventHandlerExtensions
    {
        public static bool IsEmpty(this MulticastDelegate self)
        {
            return (self == null) || (self.GetInvocationList().Length == 0);
        }
    }
}
