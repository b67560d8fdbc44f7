/*
 * Builds a composition catalog from the executing assembly plus plugin DLLs found under the
 * provider's active plugin path, then composes this loader so StepActions is filled with factories
 * for ICommandAction exports. Loading runs once, from the constructor. Each GetCommandAction call
 * creates a new command from the matching factory and initializes it with the three services
 * captured at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;


namespace cyroRel.Plugins.Helpers
{
    public class CommandActionLoader
    {
        private readonly IHierarchyProvider _provider;
        private readonly IUIStateService _uiStateInstance;
        private readonly IEventAggregator _eventAggregator;

        [ImportMany(AllowRecomposition = true)]
        public List<ExportFactory<ICommandAction, ICommandActionMetadata>> StepActions { get; set; }

        public CommandActionLoader(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator eventAggregator)
        {
            _provider = provider;
            _uiStateInstance = uiStateInstance;
            _eventAggregator = eventAggregator;

            loadCommandPlugins();
        }

        protected void loadCommandPlugins()
        {
            var catalog = new AggregateCatalog();

            // Main
            catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));


            // Add plugin support
            var pluginPath = _provider.Plugin_GetActivePath();

            // When the plugin path does not exist, only the executing assembly's exports are
            // available.
            if (Directory.Exists(pluginPath))
            {

                // Add all catalogs in the path
                var pluginfolders = Directory.EnumerateDirectories(pluginPath, "*", SearchOption.AllDirectories);
                // AllDirectories yields every nested subfolder, but not pluginPath itself, so DLLs
                // sitting directly in that root folder are not scanned.
                foreach (var folder in pluginfolders)
                {
                    // Only files in this folder whose name matches "*plugin*.dll" are catalogued.
                    catalog.Catalogs.Add(new DirectoryCatalog(folder, "*plugin*.dll"));
                }
            }

            // The true argument creates the container in thread-safe mode.
            var container = new CompositionContainer(catalog, true);
            container.ComposeParts(this);
        }

        public ICommandAction GetCommandAction(string name)
        {
            // The name match is ordinal and case-sensitive, and the first match wins when names
            // repeat. The result is null when StepActions was never filled or nothing matches.
            var commandFactory = StepActions?.FirstOrDefault(c => string.Equals(c.Metadata.Name, name));

            if (commandFactory != null)
            {
                // CreateExport produces a new instance on every call, so callers never share a
                // command object.
                var command = commandFactory.CreateExport().Value;
                command.Initialize(_provider, _uiStateInstance, _eventAggregator);

                return command;
            }

            return null;
        }
    }
}
