/*
 * Provides one shared settings object whose values are loaded when it is first requested.
 * SettingService builds MyApplicationSettings, whose constructor registers each persisted property
 * with its default. SettingService then checks the configuration and loads stored values, logging
 * any failure instead of throwing it. MyApplicationSettings holds window keys, add-in pane
 * placement and size, ribbon search toggles, result layout and timeline options, and keeps several
 * retired flags that code can no longer compile against.
 */
using cyroRel.Configuration;
using cyroRel.Forms.Controls;
using Microsoft.Office.Core;
using System;

namespace cyroRel.Forms.Services.Settings
{
    public class SettingService
    {
        static readonly Serilog.ILogger _log = Serilog.Log.ForContext<SettingService>();

        private MyApplicationSettings _settings;

        /// <summary>
        /// Created by the Instance getter on first access and reused by every later call.
        /// </summary>
        private static SettingService _instance;

        /// <summary>
        /// Private so that the Instance getter is the only way to get the service.
        /// </summary>
        private SettingService()
        {
            _settings = new MyApplicationSettings();
            try
            {
                // The configuration check runs before Load, and an exception from either is caught
                // in the same handler.
                ApplicationSettings.CheckConfig();
                _settings.Load();
            }
            catch (Exception e)
            {
                // A failure is only logged, so the object keeps whatever values it had at that
                // point, at least the registered defaults, and the application continues.
                _log.Error(e, "while load setting");
            }
        }

        public static SettingService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SettingService();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns the same object on every call, so changes made through it are seen by every
        /// caller of Instance.
        /// </summary>
        public MyApplicationSettings Settings
        {
            get { return this._settings; }
        }
    }

    /// <summary>
    /// Each property persisted by the base class must be registered in the constructor; a property
    /// without a PropertySetting entry is neither given a default nor loaded.
    /// </summary>
    public class MyApplicationSettings : ApplicationSettings
    {
        /// <summary>
        /// Plain public fields with fixed values; they are not registered as settings.
        /// </summary>
        public string MainWindowKey = "MainWindow";
        public string DocPreviewWindowKey = "DocPreviewWindow";
        public string ClassificationWindowKey = "ClassificationWindow";

        public Controls.SearchResultPagingFullText.Layout Search_Result_Layout
        { get; set; }

        /// <summary>
        /// With error set to true, any code that reads or writes this property fails to compile,
        /// while the property itself stays declared on the type.
        /// </summary>
        [Obsolete("Use CascadingSetting ArchiveDialogApplyToAll", error: true)]
        public bool Archive_ApplyToAll_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting ClassificationPostDelete", error: true)]
        public bool Archive_PostDelete_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting ReminderByMail", error: true)]
        public bool FollowUp_IsDefault_Mail_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting ReminderByCalendar", error: true)]
        public bool FollowUp_IsDefault_Calendar_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting ReminderByTask", error: true)]
        public bool FollowUp_IsDefault_Task_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting ClassificationApplyToAll", error: true)]
        public bool Classification_ApplyToAll_Checked
        { get; set; }

        public MsoCTPDockPosition OutlookAddin_DockPosition
        { get; set; }

        public bool OutlookAddin_Visible
        { get; set; }

        public int OutlookAddin_Width
        { get; set; }

        public int OutlookAddin_Height
        { get; set; }

        public string OutlookAddin_SplitterSettings
        { get; set;  }

        public bool Ribbon_Search_AllSites_Checked
        { get; set;  }

        public bool Ribbon_Search_SubElements_Checked
        { get; set; }

        public bool Ribbon_Search_SortDescending_Checked
        { get; set; }

        [Obsolete("Use CascadingSetting PreviewPinned", error: true)]
        public bool DocPreview_Pinned_Checked
        { get; set; }

        public bool DocPreview_IsMaximized
        { get; set; }

        /// <summary>
        /// Each PropertySetting takes a setting name, the owning object, the property to bind and a
        /// default value, and the name and property are always the same here.
        /// </summary>
        public MyApplicationSettings() : base(typeof(MyApplicationSettings))
        {
            Settings.Add(new PropertySetting(nameof(OutlookAddin_DockPosition), this, nameof(OutlookAddin_DockPosition), MsoCTPDockPosition.msoCTPDockPositionRight));
            Settings.Add(new PropertySetting(nameof(OutlookAddin_Visible), this, nameof(OutlookAddin_Visible), true));
            Settings.Add(new PropertySetting(nameof(OutlookAddin_Width), this, nameof(OutlookAddin_Width), 500));
            // A height of 0 is the stored default; nothing in this class gives it a special
            // meaning.
            Settings.Add(new PropertySetting(nameof(OutlookAddin_Height), this, nameof(OutlookAddin_Height), 0));

            // The splitter layout is stored as a string and defaults to empty.
            Settings.Add(new PropertySetting(nameof(OutlookAddin_SplitterSettings), this, nameof(OutlookAddin_SplitterSettings), ""));

            Settings.Add(new PropertySetting(nameof(Ribbon_Search_AllSites_Checked), this, nameof(Ribbon_Search_AllSites_Checked), false));
            Settings.Add(new PropertySetting(nameof(Ribbon_Search_SubElements_Checked), this, nameof(Ribbon_Search_SubElements_Checked), false));

            Settings.Add(new PropertySetting(nameof(Search_Result_Layout), this, nameof(Search_Result_Layout), Controls.SearchResultPagingFullText.Layout.Detail));

            Settings.Add(new PropertySetting(nameof(DocPreview_IsMaximized), this, nameof(DocPreview_IsMaximized), false));

            // Registered with false for the folder option and true for the format option, so the
            // format option is the one enabled by default.
            Settings.Add(new PropertySetting(nameof(DocumentGridUserLayoutSaveFolder), this, nameof(DocumentGridUserLayoutSaveFolder), false));
            Settings.Add(new PropertySetting(nameof(DocumentGridUserLayoutSaveFormat), this, nameof(DocumentGridUserLayoutSaveFormat), true));

            Settings.Add(new PropertySetting(nameof(ShowTimeline), this, nameof(ShowTimeline), true));
            // The double literal matches the type of TimelineHeight, which is a Double.
            Settings.Add(new PropertySetting(nameof(TimelineHeight), this, nameof(TimelineHeight), 200d));

        }

        /// <summary>
        /// The backing fields start at false, which the DocumentGridUserLayoutSaveFormat getter
        /// treats as a special case.
        /// </summary>
        bool _documentGridUserLayoutSaveFolder = false;
        public bool DocumentGridUserLayoutSaveFolder
        {
            get { return _documentGridUserLayoutSaveFolder; }
            set
            {
                _documentGridUserLayoutSaveFolder = value;
            }
        }

        bool _documentGridUserLayoutSaveFormat = false;
        public bool DocumentGridUserLayoutSaveFormat
        {
            get
            {
                // When both options are false the getter reports true, so at least one option
                // always reads as enabled. For example, with folder false and format false the
                // getter returns true; with folder true and format false it returns false.
                if (_documentGridUserLayoutSaveFormat == false && _documentGridUserLayoutSaveFolder == false)
                {
                    return true;
                }
                return _documentGridUserLayoutSaveFormat;
            }
            set
            {
                _documentGridUserLayoutSaveFormat = value;
            }
        }

        public bool ShowTimeline { get; set; }
        public Double TimelineHeight { get; set; }

        /// <summary>
        /// Without error set to true, use of Language only raises a compiler warning; it is not
        /// registered, so it is not given a default or loaded.
        /// </summary>
        [Obsolete("Use ClientSettings Language or cyrorel.config Language")]
        public string Language { get; set; }
    }
}
