/*
 * A labelled password setting whose bound Value holds only the encrypted form of the text. When
 * the PasswordBox loads, Value is decrypted into it; every change to the box encrypts the whole
 * password again and writes it to Value, which raises a change even when the result is the same.
 */
using cyroRel.Forms.Controls.Settings;
using Nornenia.Unify.Common;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Settings;

public partial class PasswordControl : SettingUIBaseControl
{
    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register(nameof(SettingsName), typeof(SettingsName), typeof(PasswordControl));
    public static readonly DependencyProperty LabelProperty = 
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(PasswordControl));
    public static readonly DependencyProperty TrimEndProperty = 
        DependencyProperty.Register(nameof(TrimEnd), typeof(string), typeof(PasswordControl));

    /// <summary>
    /// Decrypts on load and encrypts on every edit; created before InitializeComponent so it exists
    /// when the box's events fire.
    /// </summary>
    private iPCrypter _crypter;
    private string _value;

    public string Value
    {
        get => _value;
        set
        {
            _value = value;
            RaisePropertyChanged(nameof(Value));
        }
    }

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

    public string TrimEnd
    {
        get => (string)GetValue(TrimEndProperty);
        set => SetValue(TrimEndProperty, value);
    }

    public PasswordControl()
    {
        _crypter = new();
        InitializeComponent();
    }

    private void PasswordBox_Loaded(object sender, RoutedEventArgs e)
    {
        (sender as PasswordBox)!.Password = _crypter.Decrypt(this.Value);
    }

    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        // Runs on every keystroke, so Value changes once per character typed.
        this.Value = _crypter.Encrypt((sender as PasswordBox)!.Password);
    }
}
