/*
 * Builds the local folder paths for plug-ins under the user's local application data, and the
 * version string tagged with the running framework. It also asks the server for the plug-in list
 * of such a version over gRPC or WCF, and reads a web response body as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using Nornenia.Unify.WCF;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    /// <summary>
    /// Computed on every access: the "cyroRel" folder inside the local application data folder,
    /// shared by both path methods below.
    /// </summary>
    private static string PluginRoot =>
      Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cyroRel");

    /// <summary>The folder that receives the downloaded plug-ins of the environment.</summary>
    public string Plugin_GetCentralPluginFolder()
      => Path.Combine(PluginRoot, "CentralPlugins", Configuration?.CurrentEnvironment?.Name ?? "Default");

    /// <summary>The shadow copy the application loads its plug-ins from ('...\Plugins\{Name}').</summary>
    public string Plugin_GetActivePath()
      => Path.Combine(PluginRoot, "Plugins", System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "Default");

    /// <summary>
    /// Built from the running runtime's version, for example Major 8 and Minor 0 give "-net8.0".
    /// </summary>
    public string Plugin_GetFrameworkSuffix()
      => $"-net{Environment.Version.Major}.{Environment.Version.Minor}";

    /// <summary>
    /// For example, FileVersion "5.1.2" on runtime 8.0 gives "5.1.2-net8.0".
    /// </summary>
    public string Plugin_GetVersionWithSuffix()
      => FileVersion + Plugin_GetFrameworkSuffix();

    public async Task<HierarchyProviderResult<List<PluginInfo>>> GetPluginInfosForVersionAsync(string thisVersionWithSuffix)
    {
      Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => thisVersionWithSuffix);
      using var psw = StartStopWatch(this, nameof(GetPluginInfosForVersionAsync));
      // gRpcActive picks the transport, and a null list from the server becomes an empty one.
      TaskResult<List<PluginInfo>> taskResult = gRpcActive
        ? await GrpcAsync(a => a.GetPluginInfosForVersion(thisVersionWithSuffix, State), parameters, nameof(GetPluginInfosForVersionAsync))
        : await WcfUnifyAsync(a => a.GetPluginInfosForVersionAsync(thisVersionWithSuffix), parameters, nameof(GetPluginInfosForVersionAsync));
      return taskResult.ToHierarchyProviderResultNotNull<List<PluginInfo>, List<PluginInfo>>(a => a ?? new List<PluginInfo>(), parameters());
    }

    /// <summary>
    /// Returns null when the response or its stream is null, or when reading throws; a thrown
    /// exception is logged first.
    /// </summary>
    public string TryGetResponseString(WebResponse webResponse)
    {
      try
      {
        using var stream = webResponse?.GetResponseStream();
        if (stream == null) return null;
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
      }
      catch (Exception ex)
      {
        _log.Exception(ex, nameof(TryGetResponseString));
        return null;
      }
    }
  }
}
