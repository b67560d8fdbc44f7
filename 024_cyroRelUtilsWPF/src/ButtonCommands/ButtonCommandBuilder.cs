/*
 * Assembles a ButtonCommand from chained settings: each With call stores one optional value and
 * returns the builder, and execute and can-execute delegates are forwarded to an inner
 * DelegateCommandBuilder. BuildResult then wraps either a supplied command or the inner builder's
 * result. It fills every field left unset with a default derived from the ButtonType flags, where
 * the mText bits choose title, tooltip and default/cancel role, and the mIcon bits choose image,
 * minimum width and padding. Two sentinels, UseToolTipControl and NoImage, let callers suppress
 * the tooltip assignment or the default image.
 */
using cyroRel.Utils.WPF.Commands;
using cyroRel.Utils.WPF.Resources;
using cyroRel.Utils.WPF.Messages;
using cyroRel.Utils.WPF.Converters;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.ButtonCommands;

public class ButtonCommandBuilder : DelegateCommandBuilderBase<ButtonCommand>
{
    /// <summary>
    /// Collects the delegate and execution options; it is built only when no ready-made command was
    /// supplied through WithCommand.
    /// </summary>
    private DelegateCommandBuilder<ButtonCommand, object> _builder;
    /// <summary>
    /// A command supplied directly; when set, BuildResult uses it instead of building _builder.
    /// </summary>
    private DelegateCommand<ButtonCommand, object>? _command;
    /// <summary>
    /// Each nullable field below means "not set" while null, and BuildResult then substitutes a
    /// value derived from the button type.
    /// </summary>
    private double? _minWidth;
    private string? _title;
    private object? _image;
    private ImageSource? _icon;
    private string? _toolTip;
    private Visibility? _visibility;
    private ButtonType? _type;
    private bool? _isDefault;
    private object? _tag;
    private ContextMenu? _contextMenu;

    public ButtonCommandBuilder(ILogger? log = default, LogLevel? logLevel = default)
        : base(log, logLevel)
    { 
        // The inner builder is given no logger or level, independent of the ones passed to the
        // base.
        _builder = new DelegateCommandBuilder<ButtonCommand, object>(null, default);
    }

    /// <summary>
    /// When the tooltip equals this sentinel, BuildResult leaves command.ToolTip unassigned.
    /// </summary>
    public const string UseToolTipControl = "@@@USE_TOOL_TIP_CONTROL@@@";
    /// <summary>
    /// Compared by reference only, so nothing else equals it; it yields a null image and null min
    /// width and padding even when the type has an icon.
    /// </summary>
    public static readonly object NoImage = new object();

    #region ButtonCommandBuilder Extensions

    /// <summary>
    /// builder with empty execute command. To be use for MenuItem separator, usually in combination wirh WithVisibility(Visibility.Hidden)
    /// </summary>
    public ButtonCommandBuilder AsSeparator() =>
        WithType(ButtonType.iAdd)
        .WithExecute(async (s, e) => await Task.Yield())
        .WithVisibility(Visibility.Hidden);

    public ButtonCommandBuilder WithCommand(DelegateCommand<ButtonCommand, object> command)
    {
        // VerifyNotSet receives the current command and, when the inner builder already holds
        // values, a non-null marker. Both a prior command and prior delegate settings are
        // therefore reported to the base check.
        VerifyNotSet("command", _command, _builder.HasValues ? "set" : null);
        _command = command;
        return this;
    }

    public ButtonCommandBuilder WithDisableOnExecute(bool disableOnExecute)
    {
        _builder.WithDisableOnExecute(disableOnExecute);
        return this;
    }

    public ButtonCommandBuilder WithExecuteInBackground(bool executeInBackground)
    {
        _builder.WithExecuteInBackground(executeInBackground);
        return this;
    }

    public ButtonCommandBuilder WithExecute(ExecuteActionWithCommandAndParameter<ButtonCommand, object> executeAction)
    {
        _builder.WithExecute(executeAction);
        return this;
    }

    public ButtonCommandBuilder WithExecuteWithCommand(ExecuteActionWithCommand<ButtonCommand> executeAction)
    {
        _builder.WithExecuteWithCommand(executeAction);
        return this;
    }

    public ButtonCommandBuilder WithExecuteWithParameter(ExecuteActionWithParameter<object> executeAction)
    {
        _builder.WithExecuteWithParameter(executeAction);
        return this;
    }

    public ButtonCommandBuilder WithExecute(ExecuteAction executeAction)
    {
        _builder.WithExecute(executeAction);
        return this;
    }

    public ButtonCommandBuilder WithCanExecute(CanExecuteActionWithCommandAndParameter<ButtonCommand, object> canExecuteAction)
    {
        _builder.WithCanExecute(canExecuteAction);
        return this;
    }

    public ButtonCommandBuilder WithCanExecuteWithCommand(CanExecuteActionWithCommand<ButtonCommand> canExecuteAction)
    {
        _builder.WithCanExecuteWithCommand(canExecuteAction);
        return this;
    }

    public ButtonCommandBuilder WithCanExecuteWithParameter(CanExecuteActionWithParameter<object> canExecuteAction)
    {
        _builder.WithCanExecuteWithParameter(canExecuteAction);
        return this;
    }

    public ButtonCommandBuilder WithCanExecute(CanExecuteAction canExecuteAction)
    {
        _builder.WithCanExecute(canExecuteAction);
        return this;
    }

    public ButtonCommandBuilder WithMinWidth(double? minWidth)
    {
        // Passing null clears an earlier value, so the type-based width applies again.
        _minWidth = minWidth;
        return this;
    }

    public ButtonCommandBuilder WithTitle(string title)
    {
        _title = title;
        return this;
    }

    public ButtonCommandBuilder WithImage(object image)
    {
        // Pass NoImage to suppress the type's default image; any other non-null object counts as a
        // custom image.
        _image = image;
        return this;
    }

#pragma warning disable CS0618
    [Obsolete("Whenever possible use Image instead of Icon")]
    public ButtonCommandBuilder WithIcon(ImageSource icon)
    {
        _icon = icon;
        return this;
    }
#pragma warning restore CS0618

    public ButtonCommandBuilder WithToolTipControl()
    {

        // Stores the sentinel rather than text, so BuildResult skips setting the tooltip.
        return WithToolTip(UseToolTipControl);
    }

    public ButtonCommandBuilder WithToolTip(string toolTip)
    {
        _toolTip = toolTip;
        return this;
    }

    public ButtonCommandBuilder WithVisibility(Visibility visibility)
    {
        _visibility = visibility;
        return this;
    }

    public ButtonCommandBuilder WithType(ButtonType type)
    {
        _type = type;
        return this;
    }

    public ButtonCommandBuilder WithIsDefault(bool isDefault)
    {
        _isDefault = isDefault;
        return this;
    }

    public ButtonCommandBuilder WithTag(object tag)
    {
        _tag = tag;
        return this;
    }

    public ButtonCommandBuilder WithContextMenu(ContextMenu contextMenu)
    {
        _contextMenu = contextMenu;
        return this;
    }

    #endregion

    #region BuilderBase overrides

    /// <summary>
    /// True when either the inner builder or any of this builder's own fields holds a value.
    /// </summary>
    public override bool HasValues =>
        _builder.HasValues
        || _command != null
        || _minWidth != null
        || _title != null
        || _image != null
        || _icon != null
        || _toolTip != null
        || _visibility != null
        || _isDefault != null
        || _type != null
        || _tag != null
        || _contextMenu != null;

    protected override ButtonCommand BuildResult()
    {
        // A context-menu button with no execute logic of its own gets defaults that open the menu,
        // and it is enabled only while the menu has items. These are skipped when a ready-made
        // command exists, because that command replaces the inner builder.
        if (_command is null && _contextMenu != null)
        {
            WithExecute(ContextMenuDefaultExecute);
            WithCanExecute(ContextMenuDefaultCanExecute);
        }

        var command = new ButtonCommand(_command ?? _builder.Build());
        // Links the inner command back to its wrapper so delegates receiving the command see this
        // ButtonCommand.
        if (command.Command.OwnerCommand is null)
            command.Command.InitializeOwnerCommand(command);
        
        // NoImage is non-null, so customImage is true for it as well; the helpers test noImage
        // first, which keeps the sentinel from being treated as a custom image.
        var noImage = _image == NoImage;
        var customImage = _image != null;

        // With no type, every default helper returns null; for example, a builder with only an
        // execute delegate gets a null title, tooltip, image, min width and padding, and IsDefault
        // false.
        command.Title = _title ?? GetDefaultTitle(_type);
        if (_toolTip != UseToolTipControl)
            command.ToolTip = _toolTip ?? GetDefaultToolTip(_type);
        command.Image = noImage ? null : _image ?? GetDefaultImage(_type);
        command.Icon = _icon;
        // An explicit value wins; otherwise only a tOk text part makes it default. A null from
        // IsDefault becomes false through the comparison.
        command.IsDefault = _isDefault ?? IsDefault(_type) == true;
        // There is no setter for this, so it follows the type alone: true only for tCancel.
        command.IsCancel = IsCancel(_type) == true;
        command.MinWidth = _minWidth ?? GetMinWidthForImageButton(noImage, customImage, _type);
        command.Padding = GetPaddingForImageButton(noImage, customImage, _type);
        command.Visibility = _visibility ?? Visibility.Visible;
        command.Tag = _tag;
        command.ContextMenu = _contextMenu;
        // A non-empty string title beside an image drops the zero padding chosen for icon buttons;
        // a non-string title never triggers this.
        if (!string.IsNullOrEmpty(command.Title as string) && command.Image != null)
            command.Padding = null;

        return command;
    }
    #endregion

    #region Implementation

    /// <summary>
    /// Null-propagation makes the comparison false when the command, menu or items collection is
    /// null.
    /// </summary>
    private bool ContextMenuDefaultCanExecute(ButtonCommand? command, object parameter) => command?.ContextMenu?.Items?.Count > 0;

    private async Task ContextMenuDefaultExecute(ButtonCommand? command, object parameter)
    {
        // The menu is opened through DispatcherHelper.InvokeUi; Task.Yield only makes the method
        // complete asynchronously.
        if (command?.ContextMenu != null)
            DispatcherHelper.InvokeUi(() => command.ContextMenu.IsOpen = true);
        await Task.Yield();
    }

    /// <summary>
    /// Null for a null type; otherwise true when any mText bit is set. The title argument does not
    /// enter the result.
    /// </summary>
    internal static bool? HasText(ButtonType? type, string title) => type is null ? null : (type & ButtonType.mText) != 0;

    internal static bool? HasIconFlag(ButtonType? type) => type is null ? null : (type & ButtonType.mIcon) != 0;

    /// <summary>
    /// Masking a null type gives null, which the pattern rejects; a type with no text bits gives
    /// zero, which matches no case and returns null.
    /// </summary>
    internal static string? GetDefaultTitle(ButtonType? type) =>
        (type & ButtonType.mText) is { } buttonTypeText ? buttonTypeText switch
        {
            ButtonType.tOk => WPFLocalizations.OkButtonLabel,
            ButtonType.tCancel => WPFLocalizations.CancelButtonLabel,
            ButtonType.tAbort => WPFLocalizations.AbortButtonLabel,
            ButtonType.tYes => WPFLocalizations.BooleanYes,
            ButtonType.tNo => WPFLocalizations.BooleanNo,
            ButtonType.tEdit => WPFLocalizations.EditButtonLabel,
            ButtonType.tSave => WPFLocalizations.SaveButtonLabel,
            ButtonType.tBack => WPFLocalizations.BackButtonLabel,
            ButtonType.tNext => WPFLocalizations.NextButtonLabel,
            _ => null,
        }
        : null;

    /// <summary>
    /// The text part is preferred and the icon part is used only when no text bits are set. For a
    /// null type, comparing null with zero is false, so the text branch runs and yields null.
    /// tRight deliberately maps to no tooltip while iRight has one.
    /// </summary>
    internal static string? GetDefaultToolTip(ButtonType? type) =>
        ((type & ButtonType.mText) == 0 ? type & ButtonType.mIcon : type & ButtonType.mText)
        is { } buttonTypeLocal ? buttonTypeLocal switch
        {
            ButtonType.iAdd or ButtonType.tAdd => WPFLocalizations.AddButtonToolTip,
            ButtonType.iClone or ButtonType.tClone => WPFLocalizations.CloneButtonToolTip,
            ButtonType.iRemove or ButtonType.tRemove => WPFLocalizations.RemoveButtonToolTip,
            ButtonType.iRemoveAndSave or ButtonType.tRemoveAndSave => WPFLocalizations.RemoveAndSaveButtonToolTip,
            ButtonType.iUp or ButtonType.tUp => WPFLocalizations.UpButtonToolTip,
            ButtonType.iDown or ButtonType.tDown => WPFLocalizations.DownButtonToolTip,
            ButtonType.iLeft or ButtonType.tLeft => WPFLocalizations.LeftButtonToolTip,
            ButtonType.iRight => WPFLocalizations.RightButtonToolTip,
            ButtonType.tRight => null,
            ButtonType.iEdit or ButtonType.tEdit => WPFLocalizations.EditButtonToolTip,
            ButtonType.iCheck or ButtonType.tCheck => WPFLocalizations.CheckButtonToolTip,
            ButtonType.iRefresh or ButtonType.tRefresh => WPFLocalizations.RefreshButtonToolTip,
            ButtonType.iRetry or ButtonType.tRetry => WPFLocalizations.RetryButtonToolTip,
            ButtonType.iSave or ButtonType.tSave => WPFLocalizations.SaveButtonToolTip,
            ButtonType.iActions or ButtonType.tActions => WPFLocalizations.ActionsToolTip,
            ButtonType.iSettings or ButtonType.tSettings => WPFLocalizations.SettingsToolTip,
            _ => null,
        }
        : null;

    /// <summary>
    /// Only the icon bits matter; iRefresh and iRetry share one image, as do iActions and
    /// iSettings.
    /// </summary>
    internal static object? GetDefaultImage(ButtonType? type) =>
        (type & ButtonType.mIcon) is { } buttonTypeIcon ? buttonTypeIcon switch
        {
            ButtonType.iAbort => UtilsWpfCommonResources.Instance.abort,
            ButtonType.iAdd => UtilsWpfCommonResources.Instance.add,
            ButtonType.iClone => UtilsWpfCommonResources.Instance.add2,
            ButtonType.iRemove => UtilsWpfCommonResources.Instance.remove,
            ButtonType.iRemoveAndSave => UtilsWpfCommonResources.Instance.removeAndSave,
            ButtonType.iUp => UtilsWpfCommonResources.Instance.up,
            ButtonType.iDown => UtilsWpfCommonResources.Instance.down,
            ButtonType.iFirst => UtilsWpfCommonResources.Instance.first,
            ButtonType.iLeft => UtilsWpfCommonResources.Instance.left,
            ButtonType.iRight => UtilsWpfCommonResources.Instance.right,
            ButtonType.iLast => UtilsWpfCommonResources.Instance.last,
            ButtonType.iEdit => UtilsWpfCommonResources.Instance.edit,
            ButtonType.iCheck => UtilsWpfCommonResources.Instance.check,
            ButtonType.iRefresh or ButtonType.iRetry => UtilsWpfCommonResources.Instance.refresh(false),
            ButtonType.iSave => UtilsWpfCommonResources.Instance.save(false),
            ButtonType.iBack => UtilsWpfCommonResources.Instance.back,
            ButtonType.iNext => UtilsWpfCommonResources.Instance.next,
            ButtonType.iActions => UtilsWpfCommonResources.Instance.settings,
            ButtonType.iSettings => UtilsWpfCommonResources.Instance.settings,
            _ => null,
        }
        : null;

    /// <summary>
    /// Null when the type is null; otherwise true only when the text part is exactly tOk.
    /// </summary>
    internal static bool? IsDefault(ButtonType? type) =>
        (type & ButtonType.mText) is { } buttonType
        ? buttonType is ButtonType.tOk
        : null;

    /// <summary>
    /// Same shape as IsDefault, matching only tCancel.
    /// </summary>
    internal static bool? IsCancel(ButtonType? type) =>
        (type & ButtonType.mText) is { } buttonType
        ? buttonType is ButtonType.tCancel
        : null;

    internal static double? GetMinWidthForImageButton(bool noImage, bool customImage, ButtonType? type)
    {
        // The order of checks matters: without a type even a custom image gets no width, and
        // NoImage is tested before the custom-image case it also satisfies.
        if (type is null) return null;
        if (noImage) return null;
        // The default minimum height is reused as the minimum width, so image buttons are at least
        // as wide as that height.
        if (customImage) return UtilsWpfCommonResources.Instance.defaultButtonMinHeight;

        // Only the listed icon kinds get the width; others such as iFirst, iLast, iSave, iBack,
        // iNext and iAbort return null.
        return (type & ButtonType.mIcon) is { } buttonTypeImage
        ? buttonTypeImage switch
        {
            ButtonType.iAdd or ButtonType.iClone or ButtonType.iRemove or
            ButtonType.iRemoveAndSave or ButtonType.iUp or ButtonType.iDown or
            ButtonType.iLeft or ButtonType.iRight or ButtonType.iEdit or ButtonType.iCheck or
            ButtonType.iRefresh or ButtonType.iRetry
            or ButtonType.iSettings or ButtonType.iActions => UtilsWpfCommonResources.Instance.defaultButtonMinHeight,
            _ => null,
        }
        : null;
    }

    internal static Thickness? GetPaddingForImageButton(bool noImage, bool customImage, ButtonType? type)
    {
        // Mirrors GetMinWidthForImageButton case for case, returning zero padding where that
        // method returns the minimum height.
        if (type is null) return null;
        if (noImage) return null;
        if (customImage) return new Thickness(0);

        return (type & ButtonType.mIcon) is { } buttonTypeImage
        ? buttonTypeImage switch
        {
            ButtonType.iAdd or ButtonType.iClone or ButtonType.iRemove or
            ButtonType.iRemoveAndSave or ButtonType.iUp or ButtonType.iDown or
            ButtonType.iLeft or ButtonType.iRight or ButtonType.iEdit or ButtonType.iCheck or
            ButtonType.iRefresh or ButtonType.iRetry
            or ButtonType.iSettings or ButtonType.iActions => new Thickness(0),
            _ => null,
        }
        : null;
    }

    #endregion
}
