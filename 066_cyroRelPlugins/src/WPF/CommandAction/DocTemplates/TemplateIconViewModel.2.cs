using cyroRel.Common;
using log4net;
using Prism.Mvvm;
using System;
using System.IO;

using static cyroRel.Common.DocTemplateIconBuilder;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    /// <summary>
    /// Keeps IconPath and IconType consistent: setting either recomputes the other through setIcon
    /// and setIconType, which also call each other.
    /// </summary>
    public class TemplateIconViewModel : BindableBase
    {
        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.WPF.CommandAction.DocTemplates.TemplateIconViewModel");

        private static readonly IDocTemplateIconBuilder _iconBuilder = new DocTemplateIconBuilder();

        private bool _isEnabled;
        private string _iconPath;
        private string _templateDocumentExtension;
        private IconTypeValues _iconType;
        private PredefinedIcon _selectedPredefinedIcon;
        private PredefinedIcon[] _availablePredefinedIcons;

        public void Initialize(string icon, string templateDocumentName)
        {
            try
            {
                // A null name gives a null extension here, so ToLower throws and is caught below,
                // leaving the extension null.
                _templateDocumentExtension = Path.GetExtension(templateDocumentName).ToLower();
            }
            catch (Exception e)
            {
                _log.Error($"Unable to get extension from defaultDocumentName='{templateDocumentName}'", e);
                _templateDocumentExtension = null;
            }
            _selectedPredefinedIcon = null;
            // Set to an invalid value so that assigning IconType inside setIcon always counts as a
            // change and runs setIconType.
            _iconType = (IconTypeValues)(-1);   // Invalid
            // Cleared so the IconPath assignment below counts as a change even when the icon is
            // unchanged.
            _iconPath = null;
            IconPath = icon ?? "";
        }

        #region Public properties
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
                    RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
                }
            }
        }

        /// <summary>
        /// Either an empty string, a file extension like ".doc", a predefined relative icon name
        /// like "StandardLib/MessageIcons/note.ico" or an absolute path to a custom icon.
        /// </summary>
        public string IconPath
        {
            get => _iconPath;
            set
            {
                // Null is stored as an empty string.
                if (SetProperty(ref _iconPath, value ?? ""))
                {
                    setIcon(_iconPath);
                }
            }
        }

        /// <summary>
        /// ".msg", or any other file extension
        /// </summary>
        public string TemplateDocumentExtension
        {
            get => _templateDocumentExtension;
            set
            {
                if (SetProperty(ref _templateDocumentExtension, value))
                {
                    setIcon(_iconPath);
                }
            }
        }
        #endregion

        public TemplateIconViewModel()
        {
            _availablePredefinedIcons = _iconBuilder.PredefinedIcons;
            // Constructor defaults give the designer a valid state before Initialize; the icon
            // list must hold at least one entry.
            _selectedPredefinedIcon = _availablePredefinedIcons[0];
            _iconPath = _availablePredefinedIcons[0].Uri;
            _templateDocumentExtension = ".msg";
            _iconType = IconTypeValues.SystemDefault;
            _isEnabled = false;
        }

        #region Icon image related properties
        /// <summary>
        /// True only if <see cref="IsEnabled"/> is true and <see cref="IconType"/> is equal to <see cref="IconTypeValues.SystemPredefined"/>.
        /// </summary>
        public bool IsPredefinedComboBoxEnabled => IsEnabled && IconType == IconTypeValues.SystemPredefined;

        /// <summary>
        /// True only if <see cref="IsEnabled"/> is false or <see cref="IconType"/> is not equal to <see cref="IconTypeValues.Custom"/>.
        /// </summary>
        public bool IsCustomTextBoxReadOnly => !IsEnabled || !(IconType == IconTypeValues.Custom);

        /// <summary>
        /// Always has a valid value, even when <see cref="IsEnabled"/> is false.
        /// Changing the value if <see cref="IsEnabled"/> is false will then set an invalid value in <see cref="IconPath"/>.
        /// </summary>
        public IconTypeValues IconType
        {
            get => _iconType;
            set
            {
                if (SetProperty(ref _iconType, value))
                {
                    setIconType(_iconType);
                    RaisePropertyChanged(nameof(IsPredefinedComboBoxEnabled));
                    RaisePropertyChanged(nameof(IsCustomTextBoxReadOnly));
                }
            }
        }

        /// <summary>
        /// Always has a valid value, even when <see cref="IsEnabled"/> is false.
        /// Changing the value if <see cref="IsEnabled"/> is false will set the icon to this value even if it is not in the list of available values.
        ///
        /// Will set <see cref="IconPath"/> to the value defined in <see cref="PredefinedIcon.Uri"/> when
        /// <see cref="IconType"/> is equal to <see cref="IconTypeValues.SystemPredefined"/> and this value changes.
        /// </summary>
        public PredefinedIcon SelectedPredefinedIcon
        {
            get => _selectedPredefinedIcon;
            set
            {
                var uriHasChanged = SetProperty(ref _selectedPredefinedIcon, value);
                if (uriHasChanged && IconType == IconTypeValues.SystemPredefined)
                {
                    IconPath = value.Uri;
                }
            }
        }

        public PredefinedIcon[] AvailablePredefinedIcons
        {
            get => _availablePredefinedIcons;
            private set => SetProperty(ref _availablePredefinedIcons, value);
        }
        #endregion

        #region Private helpers
        private void setIcon(string icon)
        {
            switch (_iconBuilder.DetectIconType(icon, _templateDocumentExtension))
            {
                case IconTypeValues.SystemDefault:
                    // Forces a change notification even when the type is already SystemDefault, so
                    // setIconType resets IconPath to the current extension, for example after the
                    // document extension changed.
                    if (IconType == IconTypeValues.SystemDefault)
                    {
                        _iconType = (IconTypeValues)(-1);
                    }
                    IconType = IconTypeValues.SystemDefault;
                    break;
                case IconTypeValues.SystemPredefined:
                    // The icon is selected before IconType is set so that setIconType looks up the
                    // same icon and keeps its Uri.
                    SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(icon);
                    IconType = IconTypeValues.SystemPredefined;
                    break;
                case IconTypeValues.Custom:
                    IconType = IconTypeValues.Custom;
                    break;
            }
        }

        /// <summary>
        /// Call only this private method to change the <see cref="IconType"/> to protect from exceptions and also to have a default behavior in complex situations.
        /// </summary>
        private void setIconType(IconTypeValues iconType)
        {
            try
            {
                switch (iconType)
                {
                    case IconTypeValues.SystemDefault:
                        // The default icon is stored as the bare extension, for example ".docx".
                        IconPath = TemplateDocumentExtension;
                        break;
                    case IconTypeValues.SystemPredefined:
                        SelectedPredefinedIcon = _iconBuilder.GetPredefinedIconOrDefault(IconPath);
                        IconPath = SelectedPredefinedIcon.Uri;
                        break;
                    case IconTypeValues.Custom:
                        // Do not modify IconPath when using a custom icon
                        break;
                }
            }
            catch (Exception e)
            {
                _log.Error($"Error changing {nameof(iconType)} to {iconType}", e);
            }
        }
        #endregion
    }
}
