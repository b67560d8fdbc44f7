/*
 * Fills in the caller's source properties from a "SourceFile" entry rather than producing
 * suggestions, so GetTargets returns null on every path. It clears the dictionary and first offers
 * the source to an optional WPF companion plugin that can parse a mail item. If that plugin does
 * not report success, the source is handed to FileParser as a file name. The WPF companion is
 * looked up lazily through the plugin manager set in Initialize, so Initialize has to run first
 * for the WPF path to be used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.FileParsers;

using log4net;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
  {
  [Export(typeof(IArchiveSuggestion))]
  [ExportMetadata("Name", "FileParserBridge")]
  [ExportMetadata("Description", "Uses FileParser to fill in file/email properties.")]
  public class FileParserBridge : IArchiveSuggestion
    {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private        IFileParserBridgeWpf _wpf;
    private        bool?                _wpfLoaded;
    protected      IFileParserBridgeWpf WPF
      {
      get
        {
        // The lookup is repeated while the plugin manager is still unavailable. Once a lookup has
        // run, _wpfLoaded is true and the result, even a null one, is kept.
        if((! _wpfLoaded.HasValue || ! _wpfLoaded.Value) && (UIStateInstance?.PluginManagerInstance != null))
          {
          IArchiveSuggestionWpf  _wpf0 = null;
          // Candidates are the WPF plugins whose Base is exactly this runtime type. When several
          // match, the first one is used.
          var archiveSuggestionWpfs = UIStateInstance.PluginManagerInstance.archiveSuggestionWpfPlugins.GetPluginsBy(a => GetType().Equals(a.Base)).ToArray();
          if(archiveSuggestionWpfs.Length == 1)
            {
            _wpf0 = archiveSuggestionWpfs[0];
            log.DebugFunc(() => $"Using WPF implementations {_wpf0.GetType()} for plugin {GetType()}");
            }
          else if(archiveSuggestionWpfs.Length > 1)
            {
            _wpf0 = archiveSuggestionWpfs[0];
            log.DebugFunc(() => $"Found multiple WPF implementations for plugin {GetType()}: {string.Join(", ", archiveSuggestionWpfs.Select(a => a.GetType().ToString()))}. Using {_wpf0.GetType()}");
            }
          else
            log.DebugFunc(() => $"No WPF implementations found for plugin {GetType()}");

          _wpfLoaded = true;
          // A matched plugin that does not implement IFileParserBridgeWpf is only logged, and _wpf
          // stays null.
          if(_wpf0 != null)
            if(_wpf0 is IFileParserBridgeWpf wpf)
              _wpf = wpf;
            else
              log.DebugFunc(() => $"Wrong WPF implementations found for plugin {GetType()}: {_wpf0.GetType()} but expected implementatino of {typeof(IFileParserBridgeWpf)}");
          }

        return _wpf;
        }
      }


    public FileParserBridge() { }


    public double ScoreWeight => 1;

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService) { UIStateInstance = UIStateService; }

    /// <summary>
    /// Set only by Initialize. WPF stays null while this is unset.
    /// </summary>
    private IUIStateService UIStateInstance { get; set; }


    public async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
      {
      if(sourceProperties == null)
        return null;

      // The value is copied into a local before the dictionary is cleared, so it stays usable
      // after the Clear below.
      if(! sourceProperties.TryGetValue("SourceFile", out object sourceFile))
        return null;

      try
        {
        // Every incoming entry, including "SourceFile", is removed. The caller ends up seeing only
        // the properties the parsers add.
        sourceProperties.Clear();

        // When the WPF companion parses the source as a mail item, file parsing is skipped.
        if(WPF?.tryParseMailItem(sourceProperties, sourceFile) == true)
          return null;

        // Makes the rest of the method run as a continuation, so the caller gets control back
        // before the synchronous file parse.
        await Task.Yield();
        cancellationToken.ThrowIfCancellationRequested();

        // A source value that is not a string becomes null here, and parseFile then adds nothing.
        if(parseFile(sourceProperties, sourceFile as string))
          return null;
        }
      catch(OperationCanceledException)
        {
        throw;
        }
      catch(Exception ex)
        {
        // Parse errors are logged and swallowed. The dictionary may be left empty or only partly
        // filled.
        log.Error("While trying to parse source", ex);
        }

      return null;
      }

    /// <summary>
    /// Returns false only for a null name. Otherwise it returns true, even when FileParser yields
    /// no properties and only "File.Name" is added.
    /// </summary>
    private bool parseFile(IDictionary<string, object> sourceProperties, string filename)
      {
      if(filename == null)
        return false;

      log.Debug(@"Source is a file: " + filename);
      // Dictionary.Add throws on a key that is already present. Such an exception ends up in the
      // caller's catch.
      Dictionary<string, object> properties = FileParser.ParseDocument(filename);
      if(properties == null)
        sourceProperties.Add("File.Name", Path.GetFileName(filename));
      else
        foreach(KeyValuePair<string, object> property in properties)
          sourceProperties.Add(property.Key, property.Value);

      return true;
      }

    public Dictionary<string, object> GetClassificationValues(ArchiveSuggestionTarget selectedTarget, ElementFormatInfo elementFormat) => null;


    }
  }
