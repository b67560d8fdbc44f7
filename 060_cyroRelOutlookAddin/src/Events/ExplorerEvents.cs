using System;
using Microsoft.Office.Interop.Outlook;

namespace cyroRel.OutlookAddin.Events
{
    /// <summary>Events of a folder window (ExplorerEvents_10).</summary>
    public class ExplorerEvents : EventBase
    {
        /// <summary>The folder window's source interface (Activate, SelectionChange, Close ...).</summary>
        internal static readonly Guid SourceInterface = new Guid("0006304F-0000-0000-C000-000000000046");

        public ExplorerEvents(Application application, Explorer explorer)
            : base(application, explorer, SourceInterface) { }

        public Explorer Explorer => (Explorer)Window;
    }
}
