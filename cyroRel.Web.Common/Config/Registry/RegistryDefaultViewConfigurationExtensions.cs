using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;

namespace cyroRel.Web.Common.Config.Registry
{
  /// <summary>
  /// <c>AddRegistry(subKey, rootName)</c> as 008 and 031 call it: HKEY_LOCAL_MACHINE in the
  /// process's own view (the callers name Wow6432Node in the path themselves). Uses the provider of
  /// RegistryConfigurationExtensions.cs; outside Windows it adds no values.
  /// </summary>
  public static class RegistryDefaultViewConfigurationExtensions
  {
    public static IConfigurationBuilder AddRegistry(this IConfigurationBuilder builder, string registrySubKey, string rootName)
    {
      if (builder == null)
        throw new ArgumentNullException(nameof(builder));
      return builder.Add(new RegistryConfigurationSource(registrySubKey, rootName, RegistryView.Default));
    }
  }
}
