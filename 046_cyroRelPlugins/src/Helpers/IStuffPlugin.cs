/*
 * Declares a plugin and its WPF counterpart; both report whether they run under WPF and accept
 * error reports, and only the counterpart takes the UI state.
 */
using System;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Helpers
{
    public interface IStuffPlugin : IOtherPlugin
    {
        bool IsWpf();
        void Error(string msg, Exception ex);
    }

    public interface IStuffPluginWpf
    {
        void Initialize(IUIStateService uiStateInstance);
        bool IsWpf();
        void Error(string msg, Exception ex);
    }
}
