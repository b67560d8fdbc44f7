/*
 * Exposes MEF-imported export factories together with their metadata. Each request for a plugin
 * builds a fresh export from its factory rather than sharing one created value. The import allows
 * recomposition, so the list can change after composition. Lookups go through Plugins, where
 * pluginsForTest overrides the imported list, and a missing list yields empty results.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.API.Plugins;


public class PluginCatalogFactory<P, M> : IPluginCatalogFactory<P, M> where M : IPluginMetadata
{
    [ImportMany(AllowRecomposition = true)]
    protected List<ExportFactory<P, M>> plugins;

    internal List<ExportFactory<P, M>> pluginsForTest;

    public List<ExportFactory<P, M>> Plugins =>
        pluginsForTest ?? plugins;

    IEnumerable<ExportFactory<P, M>> PluginsByMetadata(Func<M, bool> filterByMetadata = null)
    {
        return Plugins?.Where(p => filterByMetadata?.Invoke(p.Metadata) ?? true)
               ?? Array.Empty<ExportFactory<P, M>>();
    }

    public IEnumerable<P> GetPluginsBy(Func<M, bool> filterByMetadata)
    {
        // This is deferred, so no export is created until the sequence is enumerated, and each
        // enumeration creates new exports.
        return PluginsByMetadata(filterByMetadata).Select(CreateExport);
    }

    public P GetPluginByName(string name)
    {
        // The name must match exactly and is case-sensitive.
        return GetPluginsBy(a => string.Equals(a.Name, name)).FirstOrDefault();
    }

    public IEnumerable<string> GetPluginNames()
    {
        foreach (var plugin in PluginsByMetadata())
        {
            yield return plugin.Metadata.Name;
        }
    }

    public IEnumerable<P> GetAllPlugins()
    {
        foreach (var plugin in PluginsByMetadata())
        {
            yield return CreateExport(plugin);
        }
    }

    public M GetPluginMetadata(string name)
    {
        var plugin = PluginsByMetadata(a => string.Equals(a.Name, name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        if (plugin != null)
        {
            return plugin.Metadata;
        }

        return default(M);
    }

    public Dictionary<M, P> GetPluginsAndMetadata()
    {
        var values = new Dictionary<M, P>();
        if (Plugins != null)
        {
            foreach (var p in Plugins)
            {
                // Add throws when two factories carry metadata that are equal under M's equality.
                // One export is created per factory.
                values.Add(p.Metadata, CreateExport(p));
            }
        }

        return values;
    }

    P CreateExport(ExportFactory<P, M> p)
    {
        return p.CreateExport().Value;
    }
}
