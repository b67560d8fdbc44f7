// Stand-in for the cyroRel.Core server's document services: the plug-ins handed out to clients (the list of
// GetPluginInfosForVersion and the file download that 035's PluginManager makes with a plain HTTP GET).
using Nornenia.Unify.WCF;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    /// <summary>
    /// The plug-in files for a client version "&lt;file version&gt;-net&lt;major&gt;.&lt;minor&gt;": those built for
    /// that framework, with size and time of the file and an absolute download address on this server.
    /// </summary>
    public List<PluginInfo> GetPluginInfosForVersion(string fileVersion)
    {
        lock (Store.Sync)
            return Store.Plugins
                .Where(p => fileVersion?.EndsWith("-" + p.Framework, StringComparison.OrdinalIgnoreCase) == true)
                .Select(p => (plugin: p, file: new FileInfo(PluginDownloads.FilePath(p))))
                .Where(p => p.file.Exists)
                .Select(p => new PluginInfo
                {
                    PathName = p.plugin.PathName,
                    FileName = p.plugin.FileName,
                    FileSize = p.file.Length,
                    LastWriteTimeUtc = p.file.LastWriteTimeUtc,
                    FileDownloadUrl = new Uri(Caller.ServerAddress, PluginDownloads.Route(p.plugin)).ToString(),
                })
                .ToList();
    }
}

public static class PluginDownloads
{
    public static string FilePath(Store.Plugin plugin) => Path.Combine(AppContext.BaseDirectory, plugin.FileName);

    public static string Route(Store.Plugin plugin) => $"plugins/{Uri.EscapeDataString(plugin.PathName)}/{Uri.EscapeDataString(plugin.FileName)}";

    /// <summary>GET plugins/{pathName}/{fileName}: the file of a listed plug-in (anonymous, as the client downloads it).</summary>
    public static void MapPluginDownloads(this WebApplication app) =>
        app.MapGet("/plugins/{pathName}/{fileName}", (string pathName, string fileName, Store store) =>
        {
            Store.Plugin? plugin;
            lock (store.Sync)
                plugin = store.Plugins.FirstOrDefault(p => string.Equals(p.PathName, pathName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(p.FileName, fileName, StringComparison.OrdinalIgnoreCase));
            return plugin != null && File.Exists(FilePath(plugin))
                ? Results.File(FilePath(plugin), "application/octet-stream", plugin.FileName)
                : Results.NotFound();
        });
}
