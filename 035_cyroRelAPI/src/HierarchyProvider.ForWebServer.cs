// Added for the web server part (065 cyroRel.Web.EnterpriseServices, UserSettingService.GetUser; also named by 003 SettingsViewModel).
using System;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        /// <summary>Interface (client) version of cyroRel.API, the same value Version_GetServiceVersionExAsync sends as client version.</summary>
        public static ServiceVersion InterfaceVersion { get; } =
            new ServiceVersion(typeof(HierarchyProvider).Assembly.GetName().Version ?? new Version(0, 0));
    }
}
