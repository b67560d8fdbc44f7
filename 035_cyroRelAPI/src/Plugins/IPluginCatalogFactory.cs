/*
 * Declares a plugin catalog built on MEF ExportFactory entries, exposing them directly and
 * offering name, filter and metadata lookups plus a metadata-to-plugin dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace cyroRel.API.Plugins
{
    public interface IPluginCatalogFactory<P, M> where M : IPluginMetadata
    {
        List<ExportFactory<P, M>> Plugins { get; }

        IEnumerable<P> GetAllPlugins();

        IEnumerable<P> GetPluginsBy(Func<M, bool> filterByMetadata);

        P GetPluginByName(string name);

        M GetPluginMetadata(string name);

        IEnumerable<string> GetPluginNames();

        Dictionary<M, P> GetPluginsAndMetadata();
    }
}
