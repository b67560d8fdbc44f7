/*
 * Lets plugin code reach WPF helpers through the plugin interfaces. The UI state service is stored
 * on initialization, and the environment check and error reporting are passed straight to
 * WpfStuff.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;

namespace cyroRel.Plugins.WPF.WpfHelpers;

[OtherPluginWpf(typeof(StuffPlugin), null, null)]
public class StuffPluginWpf : IOtherPluginWpf, IStuffPluginWpf
{
    public void Initialize(IUIStateService uiStateInstance)
    {
        UIStateInstance = uiStateInstance;
    }

    private IUIStateService UIStateInstance { get; set; }


    public bool IsWpf()
    {
        return WpfStuff.IsWpf();
    }

    /// <summary>
    /// Logs the message and shows it in a dialog only when a WPF UI is present.
    /// </summary>
    public void Error(string msg, System.Exception ex)
    {
        WpfStuff.Error(msg, ex);
    }
}
