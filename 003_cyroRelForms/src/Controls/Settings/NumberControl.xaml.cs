/*
 * A labelled number setting whose Min, Max and ErrorMessage dependency properties are copied into
 * a NumberRangeValidationRule kept in the control's resources under the key "minMaxValidator".
 * Each property's change callback writes the new value into that rule, so the range and message it
 * checks against follow whatever the binding supplies. The resource must exist and be of that
 * type, or the callbacks fail. Callbacks run only on a change, so a property left at its default
 * leaves the rule's own default in place.
 */
using cyroRel.Forms.Controls.Settings;
using Nornenia.Unify.Common;
using System.Windows;

namespace cyroRel.Forms.Controls.Settings;

public partial class NumberControl : SettingUIBaseControl
{
    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register(nameof(SettingsName), typeof(SettingsName), typeof(NumberControl));
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(NumberControl));
    /// <summary>
    /// ErrorMessage is used as a format string in which {0} becomes Min and {1} becomes Max.
    /// </summary>
    public static readonly DependencyProperty ErrorMessageProperty =
        DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(NumberControl), new FrameworkPropertyMetadata()
        {
            PropertyChangedCallback = OnErrorMessageChanged,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
        });
    /// <summary>
    /// Bindings to Min and Max push each change back to their source at once, not on lost focus.
    /// </summary>
    public static readonly DependencyProperty MinProperty =
        DependencyProperty.Register(nameof(Min), typeof(long), typeof(NumberControl), new FrameworkPropertyMetadata()
        {
            PropertyChangedCallback = OnMinChanged,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
        });
    public static readonly DependencyProperty MaxProperty =
        DependencyProperty.Register(nameof(Max), typeof(long), typeof(NumberControl), new FrameworkPropertyMetadata()
        {
            PropertyChangedCallback = OnMaxChanged,
            DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
        });

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    private static void OnErrorMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (((NumberControl)d).Resources["minMaxValidator"] as NumberRangeValidationRule)!.ErrorMessage = (string)e.NewValue;
    }

    public long Min
    {
        get => (long)GetValue(MinProperty);
        set => SetValue(MinProperty, value);
    }

    /// <summary>
    /// Copies the new lower bound into the rule so later validations use it.
    /// </summary>
    private static void OnMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (((NumberControl)d).Resources["minMaxValidator"] as NumberRangeValidationRule)!.Min = (long)e.NewValue;
    }

    public long Max
    {
        get => (long)GetValue(MaxProperty);
        set => SetValue(MaxProperty, value);
    }

    /// <summary>
    /// Copies the new upper bound into the rule; with Min 1 and Max 100, typing 250 fails.
    /// </summary>
    private static void OnMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (((NumberControl)d).Resources["minMaxValidator"] as NumberRangeValidationRule)!.Max = (long)e.NewValue;
    }

    public NumberControl()
    {
        InitializeComponent();
    }
}
