/*
 * View models for the rows of an export/import selection list. The abstract base holds bindable
 * display state (name, reason text, tooltip, description, icon), which raises change notifications
 * through SetProperty. It also has helpers that wrap a description in parentheses and load an icon
 * from a URI without throwing. Each subclass wraps one kind of package item (a setting, a folder
 * template, a document template or a search form) and builds its display name from it. The folder
 * template and search form rows rebuild their name whenever a status flag or list of invalid
 * values changes, and their Create methods throw on a null item.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using cyroRel.Common.IconCreator;
using cyroRel.Common.FolderTemplates;
using cyroRel.Utils;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.CommandAction.DocTemplates;
using cyroRel.Common.WPF;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Plugins.CommandAction.ExportImport;
using Localization = cyroRel.Plugins.WPF.Localization;

[DebuggerDisplay("Name:{Name}")]
public abstract class ItemSelectionVisual : ViewModelBase {
    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ItemSelectionVisual>();

    private string? _name;
    private string? _nameToolTip;
    private FontWeight _nameFontWeight = FontWeights.Normal;
    private string? _nameReason;
    private string? _description;
    private Visibility _descriptionVisibility = Visibility.Collapsed;

    protected ItemSelectionVisual() {
    }

    public string? Name {
        get => _name;
        protected set => SetProperty(ref _name, value);
    }

    public string? NameToolTip {
        get => _nameToolTip;
        protected set => SetProperty(ref _nameToolTip, value);
    }

    public FontWeight NameFontWeight {
        get => _nameFontWeight;
        protected set => SetProperty(ref _nameFontWeight, value);
    }

    public string? NameReason {
        get => _nameReason;
        protected set => SetProperty(ref _nameReason, value);
    }

    public string? Description {
        get => _description;
        protected set => SetProperty(ref _description, value);
    }

    public Visibility DescriptionVisibility {
        get => _descriptionVisibility;
        protected set => SetProperty(ref _descriptionVisibility, value);
    }

    public ImageSource? Icon { get; protected set; }

    public double IconSize { get; protected set; } = 16d;

    /// <summary>
    /// Returns null for null, empty or whitespace text, so concatenating the result adds nothing;
    /// otherwise "  Draft " becomes " (Draft)", with a leading space and the text trimmed.
    /// </summary>
    protected static string? ToDescription(string? description) {
        return string.IsNullOrWhiteSpace(description)
            ? null
            : " (" + description.Trim() + ")";
    }

    /// <summary>
    /// Never throws: null or empty input yields null, a string the Uri constructor rejects is
    /// logged and yields null, and a bitmap that fails to construct is logged and yields null. The
    /// string must be an absolute URI such as the pack URIs the subclasses pass, since the
    /// single-argument Uri constructor rejects relative ones.
    /// </summary>
    protected static ImageSource? CreateImage(string? iconPath) {
        if (string.IsNullOrEmpty(iconPath)) {
            return null;
        }

        Uri iconUri;
        try {
            iconUri = new Uri(iconPath);
        } catch (Exception ex) {
            _log.Error(ex, "Invalid iconPath {IconPath}", iconPath);
            return null;
        }

        try {
            return new BitmapImage(iconUri);
        } catch (Exception ex) {
            _log.Error(ex, "Error loading icon from {IconUri}", iconUri);
            return null;
        }
    }
}

/// <summary>
/// Row for one site setting, built either from an existing Setting, whose name must parse to a
/// SettingsName, or from a bare name/value pair like those in GlobalSiteSettings.Settings, for
/// which a Setting is synthesized.
/// </summary>
[DebuggerDisplay("Setting {Name}")]
public class SettingsItemSelectionVisual : ItemSelectionVisual {
    public SettingsItemSelectionVisual(Setting setting)
        : this(ParseSettingsName(setting), setting?.Name, setting?.Value, setting?.Level) {
        Setting = setting;
    }

    public SettingsItemSelectionVisual(KeyValuePair<SettingsName, string> kvp)
        : this(kvp.Key, $"{kvp.Key}", kvp.Value, null) {
        Setting = new Setting(0) {
            Name = $"{kvp.Key}",
            Value = kvp.Value
        };
    }

    /// <summary>
    /// With a level the name reads "&lt;level&gt; setting Foo: &lt;value&gt;"; without one it is
    /// just "Foo: &lt;value&gt;". In both cases the value goes through FormatValue.
    /// </summary>
    private SettingsItemSelectionVisual(SettingsName name, string nameString, string? value, SettingsLevel? level) {
        SettingName = name;
        SettingValue = value;
        Name = level.HasValue
            ? $"{level} setting {nameString}: {value.FormatValue()}"
            : nameString + ": " + value.FormatValue();
        Icon = CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/setting_16.png");
    }

    public Setting? Setting { get; }

    /// <summary>
    /// Rebuilt from SettingName and the wrapped Setting's Value; both public constructors leave
    /// Setting non-null.
    /// </summary>
    public KeyValuePair<SettingsName, string> Kvp => new(this.SettingName, this.Setting!.Value);

    public SettingsName SettingName { get; }

    public string? SettingValue { get; }

    /// <summary>
    /// Throws ArgumentNullException for a null setting and ArgumentException when TryParseEnum
    /// cannot map the name to a SettingsName.
    /// </summary>
    private static SettingsName ParseSettingsName(Setting setting) {
        if (setting is null) {
            throw new ArgumentNullException(nameof(setting));
        }

        var settingNameNullable = setting.Name!.TryParseEnum<SettingsName>();
        if (!settingNameNullable.HasValue) {
            throw new ArgumentException("Could not parse setting.Name=" + setting.Name!.FormatValue(), nameof(setting));
        }

        return settingNameNullable.Value;
    }
}

/// <summary>
/// Row for a folder template plus its conflict status; changing Exists regenerates the name, reason
/// text and tooltip.
/// </summary>
[DebuggerDisplay("FolderTemplate:{Name}")]
public class FolderTemplateSelectionVisual : ItemSelectionVisual {
    private FolderTemplateExistsReasons? _exists;

    private FolderTemplateSelectionVisual(object id) {
    }

    public FolderTemplate Template { get; private set; }

    /// <summary>
    /// The field starts as null rather than a status, so the first assignment differs from it even
    /// when it is the default status; the text is refreshed only when SetProperty reports a change.
    /// </summary>
    public FolderTemplateExistsReasons Exists {
        get => _exists ?? default;
        set {
            if (SetProperty(ref _exists, value)) {
                UpdateNameAndDescription();
            }
        }
    }

    /// <summary>
    /// Each known conflict yields a reason with a leading space, and any other value, including the
    /// default, clears NameReason. It reads Template, so Template must already be set when Exists
    /// changes.
    /// </summary>
    private void UpdateNameAndDescription() {
        Name = Template.Name;
        NameReason = Exists switch {
            FolderTemplateExistsReasons.WrongSite => " This template is from a different site!",
            FolderTemplateExistsReasons.NameAlreadyExists => " A template with this name already exists!",
            FolderTemplateExistsReasons.IdAlreadyExists => " A template with this ID already exists!",
            FolderTemplateExistsReasons.DupName => " You selected templates with duplicate names!",
            _ => null
        };
        NameToolTip = Template.Description;
    }

    /// <summary>
    /// The object initializer assigns in order, so Template is set before the Exists setter reads
    /// it. The icon falls back to one derived from the element type when the template has none.
    /// </summary>
    public static FolderTemplateSelectionVisual Create(FolderTemplate folderTemplate, FolderTemplateExistsReasons exists) {
        return new FolderTemplateSelectionVisual(folderTemplate.ID) {
            Template = folderTemplate ?? throw new ArgumentNullException(nameof(folderTemplate)),
            Exists = exists,
            Icon = CreateImage(folderTemplate.Icon ?? IconPaths.IconPathFromElementType(folderTemplate.ElementType)),
            IconSize = 16d
        };
    }
}

[DebuggerDisplay("DocTemplate:{Name}")]
public class FullDocTemplateSelectionVisual : ItemSelectionVisual {
    /// <summary>
    /// The icon builder is created once, on first use, and shared by every row.
    /// </summary>
    private static readonly Lazy<IDocTemplateIconBuilder> _iconBuilder = new(valueFactory: () => new DocTemplateIconBuilder());

    public FullDocTemplate Template { get; private set; }

    public static FullDocTemplateSelectionVisual Create(FullDocTemplate fullDocTemplate) {
        if (fullDocTemplate is null) {
            throw new ArgumentNullException(nameof(fullDocTemplate));
        }

        // Metadata and Document are both required; if either is missing, an ArgumentException
        // naming the argument is thrown.
        var metadata = fullDocTemplate.Metadata ?? throw new ArgumentException($"{nameof(fullDocTemplate)}.Metadata can not be null", nameof(fullDocTemplate));
        var document = fullDocTemplate.Document ?? throw new ArgumentException($"{nameof(fullDocTemplate)}.Document can not be null", nameof(fullDocTemplate));

        // For example, name "Letter" with description "internal" gives "Letter (internal)"; with a
        // blank description it gives just "Letter".
        string name = metadata.Name + ToDescription(metadata.Description);
        ImageSource? icon = CalculateIcon(metadata.Icon, document.Extension);

        return new FullDocTemplateSelectionVisual {
            Template = fullDocTemplate,
            Name = name,
            Icon = icon
        };
    }

    /// <summary>
    /// The builder classifies the icon text against the file extension. SystemDefault asks the
    /// IconReader for the extension's icon at the given size (small by default), while
    /// SystemPredefined and Custom load the icon text as a URI. Any other type gets the bundled
    /// document-template image.
    /// </summary>
    private static ImageSource? CalculateIcon(string icon, string extension, IconSize iconSize = cyroRel.Common.IconCreator.IconSize.Small) {
        var iconType = _iconBuilder.Value.DetectIconType(icon, extension);
        return iconType switch {
            DocTemplateIconBuilder.IconTypeValues.SystemDefault => CommonServices.CommonService.IconReader.GetIconFromExtension(extension, iconSize),
            DocTemplateIconBuilder.IconTypeValues.SystemPredefined or DocTemplateIconBuilder.IconTypeValues.Custom => CreateImage(icon),
            _ => CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/document_template_16.png")
        };
    }

    /// <summary>
    /// Trims and drops empty segments of a slash-separated folder, then appends the name: " a/ /b/"
    /// with "x" gives "a/b/x", and a null or blank folder yields just the name.
    /// </summary>
    private static string ToPath(string relativeFolder, string name) {
        var folders = new List<string>();
        string relativeFolderNotNull = relativeFolder?.Trim();
        if (!string.IsNullOrEmpty(relativeFolderNotNull)) {
            folders.AddRange(relativeFolderNotNull
                .Split(['/'])
                .Select(a => a.Trim())
                .Where(a => !string.IsNullOrEmpty(a)));
        }

        folders.Add(name);

        return folders.JoinNotNull(separator: "/");
    }
}

/// <summary>
/// Row for a search form, built from either a SearchFormInfo summary or a FullSearchForm; status
/// flags and invalid localization and path lists are appended to its name.
/// </summary>
[DebuggerDisplay("SearchForm:{Name}")]
public class SearchFormInfoSelectionVisual : ItemSelectionVisual {
    private string[] _invalidLocalization = Array.Empty<string>();
    private string[] _invalidPath = Array.Empty<string>();
    private bool? _exists;
    private bool? _noPath;

    public SearchFormInfo SearchFormInfo { get; private set; }

    public FullSearchForm FullSearchForm { get; private set; }

    public SearchForm SearchForm => FullSearchForm?.SearchForm;

    /// <summary>
    /// Prefers the summary and falls back to the full form's SearchForm, so one of the two must be
    /// present.
    /// </summary>
    public int FormID => SearchFormInfo?.FormID ?? SearchForm!.ID;

    public string? Header => SearchFormInfo is null ? SearchForm!.Header : SearchFormInfo.Header;

    /// <summary>
    /// Like NoPath, the flag starts as null, so even an initial false counts as a change and builds
    /// the name.
    /// </summary>
    public bool Exists {
        get => this._exists ?? default;
        set {
            if (SetProperty(ref _exists, value)) {
                UpdateName();
            }
        }
    }

    public bool NoPath {
        get => this._noPath ?? default;
        set {
            if (SetProperty(ref _noPath, value)) {
                UpdateName();
            }
        }
    }

    /// <summary>
    /// Null is stored as an empty array, so readers never get null; an actual change rebuilds the
    /// name.
    /// </summary>
    public string[] InvalidLocalization {
        get => this._invalidLocalization ?? Array.Empty<string>();
        set {
            if (SetPropertyArray(ref _invalidLocalization, value ?? Array.Empty<string>())) {
                UpdateName();
            }
        }
    }

    public string[] InvalidPath {
        get => this._invalidPath ?? Array.Empty<string>();
        set {
            if (SetPropertyArray(ref _invalidPath, value ?? Array.Empty<string>())) {
                UpdateName();
            }
        }
    }

    /// <summary>
    /// Null or empty text is ignored, and the set union drops duplicates. The current list is
    /// copied under the lock, the union is evaluated when the delegate runs ToArray, and the
    /// resulting array is assigned through DispatcherHelper.InvokeUi.
    /// </summary>
    public void AddInvalidLocalization(string? invalidLocalization) {
        lock (this) {
            if (string.IsNullOrEmpty(invalidLocalization)) {
                return;
            }

            IEnumerable<string> il = this.InvalidLocalization.ToList().Union(new[] { invalidLocalization });
            DispatcherHelper.InvokeUi(() => this.InvalidLocalization = il.ToArray());
        }
    }

    /// <summary>
    /// Same steps as AddInvalidLocalization, applied to the invalid-path list.
    /// </summary>
    public void AddInvalidPath(string? attribute) {
        lock (this) {
            if (string.IsNullOrEmpty(attribute)) {
                return;
            }

            IEnumerable<string> il = this.InvalidPath.ToList().Union(new[] { attribute });
            DispatcherHelper.InvokeUi(() => this.InvalidPath = il.ToArray());
        }
    }

    /// <summary>
    /// Starts from the header and appends each status part with a leading space only when its flag
    /// is true or its list is non-empty. For example, InvalidPath ["a", "b"] inserts "a, b" into
    /// Export_StatusInvalidPaths.
    /// </summary>
    private void UpdateName() {
        string invalidLocalization = InvalidLocalization.JoinNotNullOrEmpty(", ");
        string invalidPath = InvalidPath.JoinNotNullOrEmpty(", ");

        Name = (SearchFormInfo?.Header ?? SearchForm?.Header)
               + (Exists ? " " + Localization.Export_StatusAlreadyExists : null)
               + (NoPath ? " " + Localization.Export_StatusNoPath : null)
               + (!string.IsNullOrEmpty(invalidLocalization) ? " " + string.Format(Localization.Export_StatusInvalidLocalizations, invalidLocalization) : null)
               + (!string.IsNullOrEmpty(invalidPath) ? " " + string.Format(Localization.Export_StatusInvalidPaths, invalidPath) : null);
    }

    /// <summary>
    /// SearchFormInfo is assigned before Exists, so the first UpdateName call can read the header.
    /// </summary>
    public static SearchFormInfoSelectionVisual Create(SearchFormInfo searchForm, bool exists = false) {
        return new SearchFormInfoSelectionVisual {
            SearchFormInfo = searchForm ?? throw new ArgumentNullException(nameof(searchForm)),
            Exists = exists,
            Icon = CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/magnifying_16.png")
        };
    }

    /// <summary>
    /// FullSearchForm is assigned before Exists, so UpdateName can fall back to SearchForm.Header.
    /// </summary>
    public static SearchFormInfoSelectionVisual Create(FullSearchForm searchForm, bool exists = false) {
        return new SearchFormInfoSelectionVisual {
            FullSearchForm = searchForm ?? throw new ArgumentNullException(nameof(searchForm)),
            Exists = exists,
            Icon = CreateImage("pack://application:,,,/cyroRel.Resources;Component/Icons/magnifying_16.png")
        };
    }
}
