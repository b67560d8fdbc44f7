using cyroRel.API;
using cyroRel.Forms.Services;
using Nornenia.Unify.Common;
using SettingsProvider = cyroRel.API.SettingsProvider;

namespace cyroRel.Forms
{
    public partial class MainViewModel
    {
        /// <summary>
        /// The settings the client reads through MainViewModel.MainSettingsProvider[...], IsVisible and Convert.
        /// SettingsProvider throws KeyNotFoundException for a name it was not given, so the list holds every name those
        /// callers read.
        /// </summary>
        private static readonly SettingsName[] MainSettingsNames =
        [
            SettingsName.DIRECT_DOWNLOAD_EXTENSIONS, SettingsName.DeleteSource, SettingsName.DocManagement,
            SettingsName.EmailPreferredClient, SettingsName.ReminderByCalendar, SettingsName.ReminderByMail,
            SettingsName.ReminderByTask, SettingsName.GlobalSiteAreaVisibility, SettingsName.HideShare, SettingsName.IMPORT_TARGET,
            SettingsName.BrandingLogoHyperlink, SettingsName.BrandingLogoFileName, SettingsName.MailBoxAreaVisibility, SettingsName.MySiteAreaVisibility,
            SettingsName.Offline_DiskCleanupFrequency, SettingsName.Offline_DiskUsageLimit, SettingsName.PredefinedTargetItemUri,
            SettingsName.PreviewFileTypesOpenInImageViewer,
            SettingsName.UriPreferredClient, SettingsName.RecycleBinAreaVisibility, SettingsName.ReportOpenPortalUrlExternal,
            SettingsName.Ribbon_Home_Create_Group, SettingsName.Ribbon_Home_Open_Offline_Mail_Button,
            SettingsName.Ribbon_Home_Organize_Group, SettingsName.ReportGroupVisibility, SettingsName.ReportPortalUrl,
            SettingsName.Ribbon_Home_Share_Element_Button, SettingsName.SettingsNameHo, SettingsName.SettingsNameInbox,
            SettingsName.SettingsNameSentMail, SettingsName.SharedSiteAreaVisibility, SettingsName.ShowClassificationWindowForEachFolder,
            SettingsName.SkyBoxWFPortalURL, SettingsName.WFActivate, SettingsName.WFOpenInDefaultBrowser, SettingsName.WFPortal,
            SettingsName.WF_Home_Url,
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
