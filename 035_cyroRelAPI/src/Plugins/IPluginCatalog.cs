/*
 * Declares a catalog of plugins of type P with metadata M, looked up by name, by metadata filter,
 * or all together.
 */
using System;
using System.Collections.Generic;
namespace cyroRel.API.Plugins
{
    public interface IPluginCatalog<P, M> where M : IPluginMetadata
    {
        M GetPluginMetadata(P plugin);

        IEnumerable<P> GetAllPlugins();

        IEnumerable<P> GetPluginsBy(Func<M, bool> filterByMetadata);

        P GetPluginByName(string name);

        M GetPluginMetadata(string name);

        IEnumerable<string> GetPluginNames();
    }
}
