using System;
using Microsoft.Office.Interop.Outlook;

namespace cyroRel.OutlookAddin.Events
{
    /// <summary>Events of an item window (InspectorEvents_10).</summary>
    public class InspectorEvents : EventBase
    {
        public InspectorEvents(Application application, Inspector inspector)
            : base(application, inspector, new Guid("0006302A-0000-0000-C000-000000000046")) { }

        public Inspector Inspector => (Inspector)Window;
    }
}
