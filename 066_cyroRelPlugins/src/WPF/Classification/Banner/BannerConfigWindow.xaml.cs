/*
 * Dialog for editing the banner plugin's settings. The stored string dictionary becomes a typed
 * Config on set and is converted back on get. The save and cancel commands set DialogResult to
 * true or false and then close.
 */
using System.Windows;
using System.Windows.Input;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;

namespace cyroRel.Plugins.WPF.Classification.Banner;

public partial class BannerConfigWindow : Window, IPluginConfigWindow
{
    public BannerConfigWindow()
    {
        InitializeComponent();
    }

    public Plugins.Classification.Banner.Config ConfigData { get; set; }
    #region Implementation of IPluginConfigWindow

    public System.Collections.Generic.Dictionary<string, string> PluginConfig
    {
        get => ConfigData.ConvertToPluginConfig();
        set => ConfigData = new Plugins.Classification.Banner.Config(value);
    }

    #endregion


    /// <summary>
    /// A new command is built on every read, and its can-execute check always allows saving.
    /// </summary>
    public ICommand btnSaveConfig => new DelegateCommand(
        () =>
        {
            DialogResult = true;
            Close();
        }, () => true);

    public ICommand btnCancelConfig => new DelegateCommand(() =>
    {
        DialogResult = false;
        Close();
    });
}
