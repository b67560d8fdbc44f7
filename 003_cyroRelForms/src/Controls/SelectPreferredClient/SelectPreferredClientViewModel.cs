using System;
using System.Linq;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.SelectPreferredClient;

/// <summary>
/// Lets the user pick a preferred client and, if requested, saves it as an object-level setting.
/// </summary>
public class SelectPreferredClientViewModel : SelectPreferredViewModel
{
    public SelectPreferredClientViewModel(SelectPreferredWindow window, IHierarchyProvider provider) : base(window, provider)
    {
        WindowTitle = Localization.SelectPreferredClient_Title;

        // Leaves out "unknown" as a choice; the first remaining value is preselected so the window
        // never holds an unchosen value.
        EnumToRadioButtonPanel<PreferredClient>
        (
            val => { _window.SelectedPreferredClient = val; },
            nameof(PreferredClient.Undefined)
        );
        var first = _radioButtons.First();
        first.IsChecked = true;
        _window.SelectedPreferredClient = (PreferredClient)Enum.Parse(typeof(PreferredClient), first.Name);
    }

    /// <summary>
    /// Returns the save result; the provider is not disposed if a lookup or the save throws.
    /// </summary>
    public override bool SaveSetting()
    {
        //firstly of all obtain SettingsProvider with object level settings cascade
        var settingsProvider = new SettingsProvider(_provider, SettingsLevel.Object, new[] { SettingsName.UriPreferredClient }, 0, 0, 0, null, null, null, false, true);

        //we need to obtain Setting by name and by settings level
        var settingForPreferredClient = settingsProvider.CascadingSettings
            .First(cs => cs.Key == SettingsName.UriPreferredClient).Value
            .Settings.First();

        //we need to set new value and then pass it to Save() method
        settingForPreferredClient.Value = _window.SelectedPreferredClient.ToString();
        bool save;

        save = AsyncHelpers.RunSync(() => settingsProvider.Save());
        settingsProvider.Dispose();
        return save;
    }
}
