using System;

namespace cyroRel.OutlookAddin.Events
{
    public class EventBaseArgs : EventArgs
    {
        public EventBaseArgs(EventBase source) { Source = source; }
        public EventBase Source { get; }
    }
}
