/*
 * Extends IOtherPlugin with a WPF query and error reporting by message and exception.
 */
using cyroRel.API.Plugins;
using System;

namespace cyroRel.Plugins.Helpers
{
    public interface IStuffPlugin : IOtherPlugin
    {
        bool IsWpf();
        void Error(string msg, Exception ex);
    }
}
