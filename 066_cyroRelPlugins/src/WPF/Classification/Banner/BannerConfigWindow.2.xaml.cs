/*
 * Config dialog for the banner plugin. The host assigns PluginConfig, which rebuilds ConfigData
 * from the dictionary. The save command sets DialogResult true and closes the window, and the host
 * then reads the values back through ConvertToPluginConfig.
 */
using System.Windows.Input;

using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Classification.Banner;

namespace cyroRel.Plugins.WPF.Classification.Banner;

public partial class BannerConfigWindow : System.Windows.Window, IPluginConfigWindow
{
    public BannerConfigWindow() => InitializeComponent();

    public Config ConfigData { get; set; }

    public Dictionary<string, string> PluginConfig
    {
        get => ConfigData.ConvertToPluginConfig();
        set => ConfigData = new Config(value);
    }

    /// <summary>
    /// Each read of this property builds a new command, and its CanExecute always returns true.
    /// </summary>
    public ICommand btnSaveConfig => new DelegateCommand(
        () =>
        {
            DialogResult = true;
            Close();
        },
        () => { return true; });

    public ICommand btnCancelConfig => new DelegateCommand(
        () =>
        {
            DialogResult = false;
            Close();
        });
}
