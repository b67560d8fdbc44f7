/*
 * Keeps a nullable checkbox state and a string setting in step: setting Checked writes "True" or
 * "False" into Value, and setting Value parses the text back into the checkbox state. Each setter
 * raises change notifications for both properties, so bindings on either side refresh.
 */
namespace cyroRel.Forms.Controls.Settings;

using System;
using System.Windows;
using Nornenia.Unify.Common;
using Serilog;

public partial class CheckBoxControl : SettingUIBaseControl
{
    private static readonly ILogger _log = Log.ForContext(typeof(CheckBoxControl));

    public CheckBoxControl()
    {
        InitializeComponent();
    }

    public bool? Checked
    {
        get => _ischecked;
        set
        {
            _ischecked = value;
            RaisePropertyChanged("Checked");
            SetValue();
        }
    }

    public string Value
    {
        get => _value;
        set
        {
            _value = value;
            RaisePropertyChanged("Value");

            // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false for
            // a null string. Other text throws FormatException, which is logged below, and the box
            // falls back to unchecked.
            try
            {
                _ischecked = Convert.ToBoolean(_value);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Could not convert value={Value} to Boolean", value);
                _ischecked = false;
            }

            RaisePropertyChanged("Checked");
        }
    }

    private void SetValue()
    {
        string? result = null;

        // An indeterminate (null) state is stored as "False", so the setting text is always a
        // boolean string.
        if (_ischecked.HasValue)
        {
            result = _ischecked.ToString();
        }
        else
        {
            result = false.ToString();
        }

        // The Value setter writes the backing field _ischecked rather than Checked, so this call
        // does not loop back here. Skipping equal text avoids a redundant notification.
        if (!string.Equals(Value, result))
        {
            Value = result;
        }
    }

    private bool? _ischecked;
    private string? _value;

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(CheckBoxControl));

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(CheckBoxControl));
}
