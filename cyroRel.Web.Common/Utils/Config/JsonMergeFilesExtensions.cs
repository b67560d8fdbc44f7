using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;

namespace cyroRel.Web.Common.Utils.Config
{
  /// <summary>
  /// <c>AddJsonMergeFiles(prefix)</c> as 031 calls it after appsettings.json: every
  /// "&lt;prefix&gt;*.json" file beside the other settings files (the builder's base path) is added,
  /// in ordinal name order, so add-on files can extend or override the main settings.
  /// </summary>
  public static class JsonMergeFilesExtensions
  {
    public static IConfigurationBuilder AddJsonMergeFiles(this IConfigurationBuilder builder, string prefix, bool reloadOnChange = true)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof(builder));
      if (string.IsNullOrEmpty(prefix))
        throw new ArgumentException("A file name prefix is required", nameof(prefix));

      var basePath = (builder.GetFileProvider() as PhysicalFileProvider)?.Root ?? AppContext.BaseDirectory;
      if (!Directory.Exists(basePath))
        return builder;

      foreach (var file in Directory.EnumerateFiles(basePath, prefix + "*.json")
                                    .Select(Path.GetFileName)
                                    .OrderBy(name => name, StringComparer.Ordinal))
      {
        builder.AddJsonFile(file, optional: true, reloadOnChange: reloadOnChange);
      }
      return builder;
    }
  }
}
