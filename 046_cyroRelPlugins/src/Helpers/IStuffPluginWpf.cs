/*
 * Offers the same WPF query and error reporting as IStuffPlugin, plus initialization with UI
 * state, without deriving from IOtherPlugin.
 */
using cyroRel.API;
using System;

namespace cyroRel.Plugins.Helpers
{
    public interface IStuffPluginWpf
    {
        void Initialize(IUIStateService uiStateInstance);
        bool IsWpf();
        void Error(string msg, Exception ex);
    }
}
