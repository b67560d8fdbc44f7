/*
 * Base view model for a dialog where the user picks one enum value from radio buttons and can
 * choose to keep it. A derived constructor calls EnumToRadioButtonPanel after this constructor has
 * built the panel and the list, then checks a button. Each click sends the chosen value to the
 * window through the callback. OK calls the abstract SaveSetting only when RememberSetting is
 * true. Both buttons finish through CloseWindow or CloseWindowOK, so the window must assign those
 * delegates first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.SelectPreferredClient;

using System.Globalization;

public abstract class SelectPreferredViewModel : ViewModelBase
{
    protected List<RadioButton> _radioButtons;
    private StackPanel _enumsPanel;
    protected SelectPreferredWindow _window;
    protected IHierarchyProvider _provider;
    public abstract bool SaveSetting();
    public Action CloseWindow { get; set; }
    public Action CloseWindowOK { get; set; }

    public DelegateCommand Button_OK { get; set; }

    public DelegateCommand Button_Cancel { get; set; }

    public void EnumToRadioButtonPanel<TEnum>(Action<TEnum> proc, string excludeEnumName)
    {
        var values = Enum.GetValues(typeof(TEnum));
        // The cast to int[] requires TEnum to have int as its underlying type. Each value is
        // handled as its int and turned back into TEnum when its button is clicked.
        Array.ForEach((int[])values, val =>
        {
            var enumName = Enum.GetName(typeof(TEnum), val);
            if (string.Equals(enumName, excludeEnumName))
            {
                return;
            }

            // The button Name holds the enum member name, which derived view models turn back into
            // the enum with Enum.Parse.
            var radioButton = new RadioButton
            {
                Margin = new Thickness(0, 0, 4, 0),
                Name = enumName
            };

            // Display text comes from a resource keyed by enum type and member. For example,
            // member X of EmailPreferredClient looks up EmailPreferredClient_X_DisplayName. A
            // missing or empty resource falls back to the member name.
            var keyString = $"{typeof(TEnum).Name}_{enumName}_DisplayName";
            var locString = Localization.ResourceManager.GetString(keyString, CultureInfo.CurrentCulture);
            if (!string.IsNullOrEmpty(locString))
            {
                radioButton.Content = locString;
            }
            else
            {
                radioButton.Content = enumName;
            }

            radioButton.Click += (s, e) => { proc((TEnum)Enum.ToObject(typeof(TEnum), val)); };
            _radioButtons.Add(radioButton);
            _enumsPanel.Children.Add(radioButton);
        });
    }

    private string _windowTitle = string.Empty;

    public SelectPreferredViewModel(SelectPreferredWindow window, IHierarchyProvider provider)
    {
        _window = window;
        _provider = provider;
        Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
        Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);

        _enumsPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center
        };
        _radioButtons = [];
    }

    public void Button_OK_Execute()
    {
        // Without RememberSetting the dialog still closes with a positive result and nothing is
        // saved. A failed save closes with a negative result.
        if (!RememberSetting)
        {
            CloseWindowOK();
            return;
        }

        if (!SaveSetting())
        {
            CloseWindow();
            return;
        }

        CloseWindowOK();
    }

    public bool Button_OK_CanExecute() => true;

    public void Button_Cancel_Execute()
    {
        CloseWindow();
    }

    public bool Button_Cancel_CanExecute() => true;

    public bool RememberSetting { get; set; }

    public StackPanel EnumsPanel
    {
        get => _enumsPanel;
        set
        {
            _enumsPanel = value;
            Notify(nameof(EnumsPanel));
        }
    }

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetProperty(ref _windowTitle, value);
    }
}
