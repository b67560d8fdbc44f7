/*
 * Shows one radio button per value of an enum type and keeps the string setting Value equal to the
 * name of the chosen member. Assigning EnumType builds the buttons into a horizontal panel.
 * Clicking a button writes the member's text into Value, and setting Value from outside checks the
 * button whose Name matches.
 */
namespace cyroRel.Forms.Controls.Settings;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;

public partial class EnumControl : SettingUIBaseControl
{
    /// <summary>
    /// Buttons created by EnumToRadioButtonPanel, searched by Name when Value is set.
    /// </summary>
    private List<RadioButton> _radioButtons;
    private StackPanel _enumsPanel;
    private string? _value;
    private Type? _enumType;

    public EnumControl()
    {
        InitializeComponent();
        _enumsPanel = new StackPanel()
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
        };
        _radioButtons = new List<RadioButton>();
    }

    public StackPanel EnumsPanel
    {
        get => _enumsPanel;
        set
        {
            _enumsPanel = value;
            RaisePropertyChanged("EnumsPanel");
        }
    }

    public new string Value
    {
        get => _value;
        set
        {
            if (_value != value)
            {
                _value = value;
                // Button names hold enum member names. A value with no matching button is still
                // stored and announced, but no button changes its check.
                var radio = _radioButtons.FirstOrDefault(r => r.Name.Equals(value));
                if (radio != null)
                {
                    radio.IsChecked = true;
                }

                RaisePropertyChanged("Value");
            }
        }
    }

    private void EnumToRadioButtonPanel(Type type, Panel panel, Action<object> proc)
    {
        // Values are read as ints and turned back into the enum with Enum.ToObject when a button
        // is clicked.
        Array.ForEach((int[])Enum.GetValues(type),
                      val =>
                      {
                          var radioButton = new RadioButton();
                          radioButton.Margin = new Thickness(0, 0, 4, 0);
                          radioButton.Name = Enum.GetName(type, val);
                          // The resource key has the form TypeName_Member_DisplayName, for example
                          // "Color_Red_DisplayName" for Color.Red. A missing or empty resource
                          // falls back to the member name.
                          var text = type.Name + "_" + Enum.GetName(type, val) + "_DisplayName";
                          var name = Localization.ResourceManager.GetString(
                              text,
                              System.Globalization.CultureInfo.CurrentCulture);
                          radioButton.Content = (name != null && name.Length > 0
                                                    ? name
                                                    : Enum.GetName(type, val));

                          // The proc given by EnumType formats the enum value with its member
                          // name. That equals the button's Name, so the Value setter finds and
                          // checks this button.
                          radioButton.Click += (s, e) => proc(Enum.ToObject(type, val));
                          _radioButtons.Add(radioButton);
                          panel.Children.Add(radioButton);
                      });
    }

    public Type? EnumType
    {
        get => _enumType;
        set
        {
            // The buttons are rebuilt only when a different type is assigned.
            if (_enumType != value)
            {
                _enumType = value;
                EnumToRadioButtonPanel(_enumType!, _enumsPanel, val => { Value = $"{val}"; });
                // The panel reference is assigned again so that PropertyChanged fires and the
                // bound view shows the new buttons.
                EnumsPanel = _enumsPanel;
            }
        }
    }

    public SettingsName SettingsName
    {
        get => (SettingsName)GetValue(SettingsNameProperty);
        set => SetValue(SettingsNameProperty, value);
    }

    public static readonly DependencyProperty SettingsNameProperty =
        DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(EnumControl));

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register("Label", typeof(string), typeof(EnumControl));
}
