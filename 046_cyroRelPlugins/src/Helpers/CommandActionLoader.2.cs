/*
 * Builds a MEF container from the executing assembly plus plugin DLLs under the provider's active
 * plugin path. Composition fills StepActions with factories for command actions. GetCommandAction
 * then picks a factory by its metadata name and returns a new instance, initialized with the three
 * services from the constructor. Composition runs once, in the constructor, so later lookups see
 * only the plugins found at that time.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;

namespace cyroRel.Plugins.Helpers
{
    public class CommandActionLoader
    {
        private readonly IHierarchyProvider _provider;
        private readonly IUIStateService _uiStateInstance;
        private readonly IEventAggregator _eventAggregator;

#pragma warning disable CS0169
        /// <summary>
        /// Stays null until ComposeParts runs in loadCommandPlugins.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        public List<ExportFactory<ICommandAction, ICommandActionMetadata>> StepActions { get; set; }
#pragma warning restore CS0169
        /// <summary>
        /// The fields must be assigned before loadCommandPlugins, because loading reads _provider
        /// to find the plugin path.
        /// </summary>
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
            catalog.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            var plugin_path = _provider.Plugin_GetActivePath();
            if (Directory.Exists(plugin_path))
            {
                // Only subdirectories, at any depth, get a DirectoryCatalog, so DLLs placed
                // directly in plugin_path are not scanned, and only files matching *plugin*.dll
                // are loaded.
                var dirs = Directory.EnumerateDirectories(plugin_path, "*", SearchOption.AllDirectories);
                foreach (var dir in dirs)
                {
                    catalog.Catalogs.Add(new DirectoryCatalog(dir, "*plugin*.dll"));
                }
            }
            // The true argument makes the container thread-safe.
            CompositionContainer container = new CompositionContainer(catalog, true);
            container.ComposeParts(this);
        }
        public ICommandAction GetCommandAction(string name)
        {
            // The name match is exact and case-sensitive, and the first of several equally named
            // factories wins.
            ExportFactory<ICommandAction, ICommandActionMetadata> factory = StepActions.FirstOrDefault(c => c.Metadata.Name.Equals(name));
            if (factory != null)
            {
                // Each call creates a separate export, so callers never share an action instance.
                ICommandAction instance = factory.CreateExport().Value;
                instance.Initialize(_provider, _uiStateInstance, _eventAggregator);
                return instance;
            }
            return null;
        }
    }
}
