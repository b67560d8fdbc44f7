using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace cyroRel.Web.Common.Config.Registry
{
  /// <summary>
  /// Configuration from the 32-bit view of HKEY_LOCAL_MACHINE (the callers pass a subkey such as
  /// <c>Software\HS Europe\Config\Urls</c> and the section name "Urls"). Its callers
  /// (057, 006, 008, 031) add it as the first, lowest-priority source.
  /// </summary>
  public static class RegistryConfigurationExtensions
  {
    public static IConfigurationBuilder AddRegistry32Bit(this IConfigurationBuilder builder, string registrySubKey, string rootName)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof(builder));
      return builder.Add(new RegistryConfigurationSource(registrySubKey, rootName, RegistryView.Registry32));
    }
  }

  public class RegistryConfigurationSource : IConfigurationSource
  {
    public RegistryConfigurationSource(string registrySubKey, string rootName, RegistryView view)
    {
      RegistrySubKey = registrySubKey;
      RootName = rootName;
      View = view;
    }

    public string RegistrySubKey { get; }
    public string RootName { get; }
    public RegistryView View { get; }

    public IConfigurationProvider Build(IConfigurationBuilder builder) => new RegistryConfigurationProvider(this);
  }

  /// <summary>
  /// Values of the key become "RootName:ValueName", values of subkeys "RootName:SubKey:ValueName".
  /// Outside Windows, or when the key does not exist, the provider holds no values.
  /// </summary>
  public class RegistryConfigurationProvider : ConfigurationProvider
  {
    private readonly RegistryConfigurationSource source;

    public RegistryConfigurationProvider(RegistryConfigurationSource source)
    {
      this.source = source;
    }

    public override void Load()
    {
      var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
      {
        using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, source.View);
        using var key = baseKey.OpenSubKey(source.RegistrySubKey, false);
        if (key != null)
          ReadKey(key, source.RootName, data);
      }

      Data = data;
    }

    private static void ReadKey(RegistryKey key, string prefix, IDictionary<string, string> data)
    {
      foreach (var name in key.GetValueNames())
      {
        var value = key.GetValue(name);
        data[string.IsNullOrEmpty(name) ? prefix : ConfigurationPath.Combine(prefix, name)] = value switch
        {
          string[] lines => string.Join(Environment.NewLine, lines),
          _ => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture),
        };
      }

      foreach (var subName in key.GetSubKeyNames())
      {
        using var sub = key.OpenSubKey(subName, false);
        if (sub != null)
          ReadKey(sub, ConfigurationPath.Combine(prefix, subName), data);
      }
    }
  }
}
