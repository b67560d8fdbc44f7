/*
 * Creates a hierarchy provider for use from PowerShell. Each CreateProvider call first runs
 * InitializeForPowershell, which adds one more AssemblyResolve handler. That handler serves
 * assemblies from the folder holding HierarchyProvider's assembly. When a legacy URL is preferred
 * and the registry holds one, the configuration loaded from file is pointed at that URL. Otherwise
 * creation is left to HierarchyProvider.CreateFromPowershell.
 */
namespace cyroRel.API;

using System;
using System.IO;
using System.Linq;
using cyroRel.Registry;
using cyroRel.Registry.Win32;
using Microsoft.Extensions.Logging;
using System.Reflection;
using System.Runtime.Versioning;

public class PowerShellHelper
{
    [SupportedOSPlatform("windows7.0")]
    public static IHierarchyProvider CreateProvider(bool preferLegacyWcf = true)
    {
        InitializeForPowershell(false);
        if (preferLegacyWcf)
        {
            string legacyWcfUrl = ReadLegacyWcfUrl();
            // A missing or empty registry value falls through to the default provider even when
            // preferLegacyWcf is true.
            if (!string.IsNullOrEmpty(legacyWcfUrl))
            {
                return CreateProviderForLegacyUrl(legacyWcfUrl);
            }
        }
        return CreateHierarchyProvider();
    }

    [SupportedOSPlatform("windows7.0")]
    static string ReadLegacyWcfUrl()
    {
        // Reads the 32-bit registry view, so a 64-bit process looks at the same key a 32-bit
        // process would see.
        return new RegistryUtil().GetStringValue((ILogger)null, new RegistryPath(RegistryHive.LocalMachine, @"SOFTWARE\ZenneBex\Config\Urls"), "legacyWcf", RegistryView.Registry32);
    }

    [SupportedOSPlatform("windows7.0")]
    static IHierarchyProvider CreateProviderForLegacyUrl(string legacyWcfUrl)
    {
        HierarchyProvider.InitializeForPowershell(false);
        var config = UnifyConfiguration.LoadFromFile();
        // Only the loaded configuration object is changed: the identity URL is cleared and the
        // service URL replaced before the provider is built.
        config.CurrentEnvironment.IdentityUrl = null;
        config.CurrentEnvironment.ServiceUrl = legacyWcfUrl;
        return new HierarchyProvider(config, initializeWcf: true, legacyHs4WServer: false);
    }

    [SupportedOSPlatform("windows7.0")]
    static IHierarchyProvider CreateHierarchyProvider()
    {
        return HierarchyProvider.CreateFromPowershell();
    }


    public static void InitializeForPowershell(bool enableDebugLog)
    {
        try
        {
            // LocalPath turns the assembly location into a file system path, and "." is used when
            // no directory can be taken from it.
            string homeDirectory = Path.GetDirectoryName(new Uri(typeof(HierarchyProvider).Assembly.Location).LocalPath) ?? ".";
            AppDomain.CurrentDomain.AssemblyResolve += (object? sender, ResolveEventArgs args) =>
            {
                if (enableDebugLog)
                {
                    Console.WriteLine($"PS-RESOLVE2: resolving {args.Name}...");
                }

                var an = new AssemblyName(args.Name);
                if (enableDebugLog)
                {
                    Console.WriteLine($"PS-RESOLVE2:      name {an}...");
                }

                // Matches on simple name only, so any loaded version is returned; a request for
                // version 2.0 is answered with an already loaded 1.0.
                Assembly? al = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == an.Name);
                if (al != null)
                {
                    if (enableDebugLog)
                    {
                        Console.WriteLine($"PS-RESOLVE2: using already loaded {al.GetName()}");
                    }

                    return al;
                }

                string dllName = Path.Combine(homeDirectory, an.Name + ".dll");
                if (File.Exists(dllName))
                {
                    if (enableDebugLog)
                    {
                        Console.WriteLine($"PS-RESOLVE2:   loading {dllName}");
                    }

                    return Assembly.LoadFile(dllName);
                }

                // Returning null tells the runtime that this handler could not find the assembly.
                return null;
            };
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
