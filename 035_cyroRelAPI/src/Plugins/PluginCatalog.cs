/*
 * Holds the plugins that MEF composition imports as lazily created values paired with metadata. It
 * answers lookups by name, by metadata predicate or by plugin instance. Queries that go through
 * Plugins return empty results or default metadata when nothing was imported. A plugin's Value is
 * created on first read, and later reads return that same object.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
namespace cyroRel.API.Plugins;


public class PluginCatalog<P, M> : IPluginCatalog<P, M> where M : IPluginMetadata
{
    [ImportMany]
    protected IEnumerable<Lazy<P, M>> plugins;

    /// <summary>
    /// When non-null, this list is used by every query that goes through Plugins, in place of the
    /// imported list.
    /// </summary>
    internal List<Lazy<P, M>> pluginsForTest;

    public IEnumerable<Lazy<P, M>> Plugins =>
        pluginsForTest ?? plugins;

    IEnumerable<Lazy<P, M>> PluginsByMetadata(Func<M, bool> filterByMetadata = null)
    {
        return Plugins?.Where(p => filterByMetadata?.Invoke(p.Metadata) ?? true)
               ?? Array.Empty<Lazy<P, M>>();
    }

    public M GetPluginMetadata(P plugin)
    {
        // This reads the imported field directly, so pluginsForTest is never searched. Reading
        // each entry's Value until one matches creates those plugins.
        if (plugins != null)
        {
            if (plugin != null)
            {
                foreach (var p in plugins)
                {
                    if (Equals(p.Value, plugin))
                    {
                        return p.Metadata;
                    }
                }
            }
        }

        return default(M);
    }

    public IEnumerable<P> GetPluginsBy(Func<M, bool> filterByMetadata)
    {
        return PluginsByMetadata(filterByMetadata)?.Select(CreateValue) ?? Array.Empty<P>();
    }

    public P GetPluginByName(string name)
    {
        return GetPluginsBy(a => string.Equals(a.Name, name)).FirstOrDefault();
    }

    public IEnumerable<string> GetPluginNames()
    {
        foreach (var plugin in PluginsByMetadata())
        {
            yield return plugin.Metadata.Name;
        }
    }

    public M GetPluginMetadata(string name)
    {
        // Unlike GetPluginByName, this ignores case, so "Foo" finds a plugin named "foo".
        var plugin = PluginsByMetadata(a => string.Equals(a.Name, name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        if (plugin != null)
        {
            return plugin.Metadata;
        }

        return default(M);
    }

    public IEnumerable<P> GetAllPlugins()
    {
        foreach (var plugin in PluginsByMetadata())
        {
            yield return CreateValue(plugin);
        }
    }

    P CreateValue(Lazy<P, M> p)
    {
        bool isValueCreated = p.IsValueCreated;
        return p.Value;
    }
}
