using System;

namespace cyroRel.Plugins.WPF.WpfHelpers
{
    public partial class OutlookFunctions
    {
        /// <summary>
        /// Fills the cached Outlook instance when there is none yet and Outlook runs in this session;
        /// otherwise it stays null, so CallWithOutlookRetry returns its "no Outlook" value.
        /// Outlook is single-instance: creating "Outlook.Application" hands back the running one.
        /// </summary>
        private static void CheckOutlook()
        {
            if (_outlookApp != null || !IsOutlookOpen())
            {
                return;
            }
            Type type = Type.GetTypeFromProgID("Outlook.Application");
            if (type != null)
            {
                _outlookApp = (Microsoft.Office.Interop.Outlook.Application)Activator.CreateInstance(type);
            }
        }
    }
}
