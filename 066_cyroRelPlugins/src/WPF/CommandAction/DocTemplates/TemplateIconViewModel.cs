/*
 * Tracks a document template's icon in one of three modes and keeps the mode, path and selected
 * predefined icon consistent. The modes are a system default taken from the template file
 * extension, one of the shared builder's predefined icons, or a custom path. Setting IconPath or
 * TemplateDocumentExtension asks the builder to detect the mode, which sets IconType. Changing
 * IconType in turn rewrites IconPath for the default and predefined modes. The setters re-enter
 * one another, and SetProperty's equality check stops the loop once values stop changing. Call
 * Initialize with the stored icon and template name to load an existing value.
 */
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF.CommonServices;
using Prism.Mvvm;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Serilog;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public class TemplateIconViewModel : BindableBase
    {
        /*****************************************************************************************************/
        #region Static Fields
        private static readonly ILogger _log = Log.ForContext<TemplateIconViewModel>();
        /// <summary>
        /// One builder is shared by every instance; it supplies the predefined icon list, mode
        /// detection and icon lookup by path.
        /// </summary>
        private static readonly IDocTemplateIconBuilder _iconBuilder = new DocTemplateIconBuilder();
        #endregion Static Fields

        /*****************************************************************************************************/
        #region Instance Fields
        private bool _isEnabled;
        private string _iconPath;
        private string _templateDocumentExtension;
        /// <summary>
        /// Set to -1 in places below so that the next assignment of a real mode counts as a change
        /// and raises notifications.
        /// </summary>
        private DocTemplateIconBuilder.IconTypeValues _iconType;
        private DocTemplateIconBuilder.PredefinedIcon _selectedPredefinedIcon;
        private DocTemplateIconBuilder.PredefinedIcon[] _availablePredefinedIcons;
        #endregion Instance Fields

        /// <summary>
        /// Lower-cases the extension, so "Report.DOCX" gives ".docx". A null name makes
        /// GetExtension return null and ToLower throw; that failure, like any other, is logged and
        /// leaves the extension null.
        /// </summary>
        public void Initialize(string icon, string templateDocumentName)
        {
            try
            {
                _templateDocumentExtension = Path.GetExtension(templateDocumentName).ToLower();
            }
            catch(Exception ex)
            {
                _log.Error(ex, "Unable to get extension from defaultDocumentName={DocumentName}", templateDocumentName);
                _templateDocumentExtension = null;
            }
            // Clears selection, mode and path so the IconPath assignment below always differs from
            // the stored null and runs detection from scratch.
            _selectedPredefinedIcon = null;
            _iconType = (DocTemplateIconBuilder.IconTypeValues)(-1);
            _iconPath = null;
            IconPath = icon ?? "";
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    //needed for the UI to change.Otheise it does not refresh
                    RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
                    RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
                }
            }
        }

        public string IconPath
        {
            get
            {
                return _iconPath;
            }
            set
            {
                // A null path is stored as "". setIcon runs only on a real change, so assigning
                // the same path again does not re-detect.
                if (SetProperty(ref _iconPath, value ?? ""))
                {
                    setIcon(_iconPath);
                }
            }
        }

        public string TemplateDocumentExtension
        {
            get => _templateDocumentExtension;
            set
            {
                // The mode is detected again for the current path because default-icon detection
                // depends on the extension.
                if (SetProperty(ref _templateDocumentExtension, value))
                {
                    setIcon(_iconPath);
                }
            }
        }

        /// <summary>
        /// Fields are written directly, so no notifications or detection run here. This assumes the
        /// builder's predefined list has at least one entry.
        /// </summary>
        public TemplateIconViewModel()
        {
            //set defaults
            _availablePredefinedIcons = _iconBuilder.PredefinedIcons;
            _selectedPredefinedIcon = _availablePredefinedIcons[0];
            _iconPath = _availablePredefinedIcons[0].Uri;
            _templateDocumentExtension = ".msg";
            _iconType = DocTemplateIconBuilder.IconTypeValues.SystemDefault;
            _isEnabled = false;
        }

        /// <summary>
        /// The combo box is usable only when the model is enabled and in predefined mode; the text
        /// box is editable only when enabled and in custom mode.
        /// </summary>
        public bool IsPredefinedComboBoxEnabled => IsEnabled && IconType == DocTemplateIconBuilder.IconTypeValues.SystemPredefined;
        public bool IsCustomTextBoxReadOnly => !IsEnabled || IconType != DocTemplateIconBuilder.IconTypeValues.Custom;

        public DocTemplateIconBuilder.IconTypeValues IconType
        {
            get { return _iconType; }
            set
            {
                // setIconType may assign IconPath, which re-enters setIcon and assigns IconType
                // again. That second assignment carries the same mode, so it returns false and
                // ends the recursion.
                if (SetProperty(ref _iconType, value))
                {
                    setIconType(_iconType);
                    //needed for the UI to change.Otheise it does not refresh
                    RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
                    RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
                }
            }
        }

        public DocTemplateIconBuilder.PredefinedIcon SelectedPredefinedIcon
        {
            get { return _selectedPredefinedIcon; }
            set
            {
                if (SetProperty(ref _selectedPredefinedIcon, value))
                {
                    // In the other modes, picking an icon changes only the selection and leaves
                    // the path alone.
                    if (IconType == DocTemplateIconBuilder.IconTypeValues.SystemPredefined)
                    {
                        IconPath = value.Uri;
                    }
                }
            }
        }

        public DocTemplateIconBuilder.PredefinedIcon[] AvailablePredefinedIcons
        {
            get { return _availablePredefinedIcons; }
            private set { SetProperty(ref _availablePredefinedIcons, value); }
        }

        #region PrivateMethods

        private void setIcon(string icon)
        {
            // Detection compares the path against the current extension.
            var iconType = _iconBuilder.DetectIconType(icon, _templateDocumentExtension);
            switch (iconType)
            {
                case DocTemplateIconBuilder.IconTypeValues.SystemDefault:
                    if (IconType == DocTemplateIconBuilder.IconTypeValues.SystemDefault)
                    {
                        // Without this, an unchanged SystemDefault would not trigger setIconType
                        // or notifications on the next line.
                        _iconType = (DocTemplateIconBuilder.IconTypeValues)(-1); //set border to red by chanching the type
                    }
                    IconType = DocTemplateIconBuilder.IconTypeValues.SystemDefault;
                    break;
                case DocTemplateIconBuilder.IconTypeValues.SystemPredefined:
                    // Selecting the matching icon first lets setIconType find the same icon, so
                    // its path assignment is equal and causes no further change.
                    SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(icon);
                    IconType = DocTemplateIconBuilder.IconTypeValues.SystemPredefined;
                    break;
                case DocTemplateIconBuilder.IconTypeValues.Custom:
                    IconType = DocTemplateIconBuilder.IconTypeValues.Custom;
                    break;
                // An unrecognised detection result leaves the mode as it was.
                default:
                    break;
            }
        }

        private void setIconType(DocTemplateIconBuilder.IconTypeValues iconType)
        {
            try
            {
                switch (iconType)
                {
                    case DocTemplateIconBuilder.IconTypeValues.SystemDefault:
                        // Default mode uses the extension itself as the path; with ".msg" the path
                        // becomes ".msg", and that change runs detection again.
                        IconPath = TemplateDocumentExtension;
                        break;
                    case DocTemplateIconBuilder.IconTypeValues.SystemPredefined:
                        // Looks up the icon for the current path and falls back to the builder's
                        // default; the path is then normalised to that icon's Uri.
                        SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(IconPath);
                        IconPath = SelectedPredefinedIcon.Uri;
                        break;
                    case DocTemplateIconBuilder.IconTypeValues.Custom:
                        // A custom path is kept exactly as typed.
                        break;
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
                // Failures from the nested setters are logged and not rethrown, so the mode change
                // itself stays in place.
                _log.Error(ex, "Error changing iconType to {IconType}", iconType);
            }
        }

        #endregion PrivateMethods
    }
}
