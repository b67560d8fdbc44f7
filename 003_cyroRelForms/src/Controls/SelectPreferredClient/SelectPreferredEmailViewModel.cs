using System;
using System.Linq;
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.Controls.SelectPreferredClient;

/// <summary>
/// Counterpart of the preferred-client dialog for the e-mail program setting.
/// </summary>
public class SelectPreferredEmailViewModel : SelectPreferredViewModel
{
    public SelectPreferredEmailViewModel(SelectPreferredWindow window, IHierarchyProvider provider) : base(window, provider)
    {
        WindowTitle = Localization.SelectPreferredEmail_Title;

        // Excludes "unknown" and preselects the first real value so OK always carries a concrete
        // choice.
        EnumToRadioButtonPanel<EmailPreferredClient>
        (
            val => { _window.SelectedEmailPreferredClient = val; },
            nameof(EmailPreferredClient.NotSet)
        );
        var first = _radioButtons.First();
        first.IsChecked = true;
        _window.SelectedEmailPreferredClient = (EmailPreferredClient)Enum.Parse(typeof(EmailPreferredClient), first.Name);
    }

    /// <summary>
    /// Blocks on the asynchronous save; the provider is not disposed if anything before that
    /// throws.
    /// </summary>
    public override bool SaveSetting()
    {
        //firstly of all obtain SettingsProvider with object level settings cascade
        var settingsProvider = new SettingsProvider(_provider, SettingsLevel.Object, new[] { SettingsName.EmailPreferredClient }, 0, 0, 0, null, null, null, false, true);

        //we need to obtain Setting by name and by settings level
        var settingForPreferredClient = settingsProvider.CascadingSettings
            .First(cs => cs.Key == SettingsName.EmailPreferredClient).Value
            .Settings.First();

        //we need to set new value and then pass it to Save() method
        settingForPreferredClient.Value = _window.SelectedEmailPreferredClient.ToString();
        bool save;

        save = AsyncHelpers.RunSync(() => settingsProvider.Save());
        settingsProvider.Dispose();
        return save;
    }
}
