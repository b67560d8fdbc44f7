// Added: MainViewModel.InitMainSettingsProvider was declared nowhere. Called once the hierarchy
// provider is initialized; it (re)creates the static MainSettingsProvider that the client reads
// with MainViewModel.MainSettingsProvider[...] / IsVisible / Convert. SettingsProvider throws
// KeyNotFoundException for a name it was not given, so the list holds every name those callers read.
using cyroRel.API;
using cyroRel.Forms.Services;
using Nornenia.Unify.Common;
using SettingsProvider = cyroRel.API.SettingsProvider;

namespace cyroRel.Forms
{
    public partial class MainViewModel
    {
        private static readonly SettingsName[] MainSettingsNames =
        [
            SettingsName.DIRECT_DOWNLOAD_EXTENSIONS, SettingsName.DeleteSource, SettingsName.DocManagement,
            SettingsName.EmailPreferedClient, SettingsName.FollowUp_IsCheckedCalendar, SettingsName.FollowUp_IsCheckedMail,
            SettingsName.FollowUp_IsCheckedTask, SettingsName.GlobalSiteButton, SettingsName.HideShare, SettingsName.IMPORT_TARGET,
            SettingsName.Logo_Hyperlink, SettingsName.Logo_Name, SettingsName.MailBoxButton, SettingsName.MySiteButton,
            SettingsName.Offline_DiskCleanupFrequency, SettingsName.Offline_DiskUsageLimit, SettingsName.PredefinedTargetItemUri,
            SettingsName.PreferredClient, SettingsName.RecycleBinButton, SettingsName.ReportPortalUrl_Local,
            SettingsName.Ribbon_Home_Create_Group, SettingsName.Ribbon_Home_Open_Offline_Mail_Button,
            SettingsName.Ribbon_Home_Organize_Group, SettingsName.Ribbon_Home_ReportGroup, SettingsName.Ribbon_Home_ReportUrl,
            SettingsName.Ribbon_Home_Share_Element_Button, SettingsName.SettingsNameHo, SettingsName.SettingsNameInbox,
            SettingsName.SettingsNameSentMail, SettingsName.SharedSiteButton, SettingsName.ShowClassificationWindowForEachFolder,
            SettingsName.SkyBoxWFPortalURL, SettingsName.WFActivate, SettingsName.WFOpenInDefaultBrowser, SettingsName.WFPortal,
            SettingsName.WFPortalPublicURL, SettingsName.WF_Home_Url, SettingsName.WF_Home_Url_Local, SettingsName.WorkflowPortalUrl,
        ];

        /// <summary>
        /// Loads the client's settings (user level, cascading over the levels above) into
        /// MainSettingsProvider; the setter disposes the provider it replaces.
        /// </summary>
        public static void InitMainSettingsProvider()
        {
            MainSettingsProvider = new SettingsProvider(HierarchyProviderService.Instance.HierarchyProvider, SettingsLevel.User, MainSettingsNames);
        }
    }
}
