/*
 * Enriches the caller's source-property dictionary instead of proposing folders. GetTargets
 * returns null on every path, but when a "SourceFile" entry exists it first replaces the
 * dictionary's contents with properties parsed from that source. A WPF companion plugin, found
 * lazily through the plugin manager, gets the first try through its tryParseMailItem. If that does
 * not return true, FileParser reads the source as a document. Initialize must run before the WPF
 * lookup can succeed, because it supplies the UI state service the lookup goes through.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.FileParsers;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    [Export(typeof(IArchiveSuggestion))]
    [ExportMetadata("Name", "FileParserBridge")]
    [ExportMetadata("Description", "Uses FileParser to fill in file/email properties.")]
    public class FileParserBridge : IArchiveSuggestion
    {
        static readonly ILogger log = Serilog.Log.ForContext<FileParserBridge>();

        // WPF/UI support implementation, you need an IFileParserBridgeWpf interface for your plugin interface
        private IFileParserBridgeWpf _wpf = null;
        private bool _wpfLoaded = false;
        /// <summary>
        /// Resolves the companion once: plugins are matched by a Base equal to this object's
        /// runtime type, and _wpfLoaded is set after the first lookup whether or not a plugin was
        /// found. Without a UI state service holding a PluginManager, nothing is cached and the
        /// lookup is tried again on the next access. A matched plugin that does not implement
        /// IFileParserBridgeWpf leaves the property null.
        /// </summary>
        protected IFileParserBridgeWpf WPF
        {
            get
            {
                if (!_wpfLoaded && UIStateInstance?.PluginManagerInstance is PluginManager pluginManager)
                {
                    IArchiveSuggestionWpf result = null;
                    var tmp = pluginManager.archiveSuggestionWpfPlugins.GetPluginsBy(a => GetType().Equals(a.Base)).ToArray();
                    if (tmp.Length == 1)
                    {
                        result = tmp[0];
                        log.Debug("Using WPF implementations {WpfType} for plugin {Type}", result.GetType(), GetType());
                    }
                    else if (tmp.Length > 1)
                    {
                        // Multiple implementations is an error, as we don't know which one to use
                        result = tmp[0];
                        log.Debug("Found multiple WPF implementations for plugin {Type}: {WpfTypes}. Using {WpfType}", GetType(), string.Join(", ", tmp.Select(a => a.GetType().ToString())), result.GetType());
                    }
                    else
                    {
                        log.Debug("No WPF implementations found for plugin {Type}", GetType());
                    }

                    _wpfLoaded = true;
                    if (result != null)
                    {
                        if (result is IFileParserBridgeWpf myWpf)
                            _wpf = myWpf;
                        else
                            log.Debug("Wrong WPF implementations found for plugin {Type}: {WpfType} but expected implementation of {ExpectedType}", GetType(), result.GetType(), typeof(IFileParserBridgeWpf));
                    }
                }
                return _wpf;
            }
        }

        public double ScoreWeight => 1;

        public FileParserBridge()
        {
        }

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService)
        {
            UIStateInstance = UIStateService;
        }

        IUIStateService UIStateInstance { get; set; }

        public async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
        {
            if (sourceProperties == null) return null;
            if (!sourceProperties.TryGetValue("SourceFile", out var sourceFile)) return null;
            try
            {
                // The source value was already taken above. Clearing empties the dictionary so the
                // parsed values replace all earlier entries, including "SourceFile" itself.
                sourceProperties.Clear();
                if (WPF?.tryParseMailItem(sourceProperties, sourceFile) == true)
                    return null;

                // Yielding lets the caller resume before the synchronous file parse runs;
                // cancellation is checked after that point.
                await Task.Yield();
                cancellationToken.ThrowIfCancellationRequested();

                if (parseFile(sourceProperties, sourceFile as string))
                    return null;
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                log.Error(ex, "While trying to parse source");
            }
            return null;
        }

        /// <summary>
        /// Returns false only when the source value is not a string. If FileParser returns nothing,
        /// only "File.Name" is added, e.g. "docs/a.pdf" gives "a.pdf"; otherwise every parsed pair
        /// is copied in.
        /// </summary>
        private bool parseFile(IDictionary<string, object> sourceProperties, string filename)
        {
            if (filename == null)
                return false;

            log.Debug("Source is a file:{FileName}", filename);
            Dictionary<string, object> result = FileParser.ParseDocument(filename, null);
            if (result == null)
            {
                sourceProperties.Add("File.Name", Path.GetFileName(filename));
            }
            else
            {
                foreach (var kvp in result)
                    sourceProperties.Add(kvp.Key, kvp.Value);
            }

            return true;
        }

        public Dictionary<string, object> GetClassificationValues(ArchiveSuggestionTarget selectedTarget, Nornenia.Unify.Common.ElementFormatInfo elementFormat)
        {
            return null;
        }
    }
}
