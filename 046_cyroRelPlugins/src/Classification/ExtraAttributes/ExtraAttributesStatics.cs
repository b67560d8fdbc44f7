/*
 * A static access point over a single IExtraAttributesScope stored by InitializeScope. Until that
 * call, every member except ModuleCache throws InvalidOperationException through Scope. Tests can
 * swap in their own ModuleCache with InitializeModuleCacheForTest, and ResetScope clears both the
 * scope and that override.
 */
using System;
using System.Collections.Generic;
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes;


public static partial class ExtraAttributesStatics
{
    private static IExtraAttributesScope? _scope;

    internal static void InitializeScope(IExtraAttributesScope scope) { _scope = scope; }
    /// <summary>
    /// Also drops the test cache override, so later callers fall back to the scope's cache.
    /// </summary>
    internal static void ResetScope() { _scope = null; _moduleCacheForTest = null; _useModuleCacheForTest = false; }

    private static IExtraAttributesScope Scope => _scope ?? throw new InvalidOperationException("Scope is not initialized!");

    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    internal static IHierarchyProvider               Provider             => Scope.Provider;
    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    internal static IUIStateService                  UIStateInstance      => Scope.UiStateInstance;
    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    internal static PluginManager                    PluginManagerInstance           => Scope.UiStateInstance.PluginManagerInstance;

    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    public static Config                             CurrentConfig                   => Scope.CurrentConfig;

    /// <summary>
    /// Goes through Scope.CurrentConfig, so it inherits that property's exceptions when the config
    /// is disabled or null.
    /// </summary>
    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    public static List<ExtraAttributeDefinition>     Attributes                      => Scope.CurrentConfig.Attributes;
    [Obsolete("Ensure that InitializeScope() was called before accessing the Provider.")]
    public static IModuleCache?                      ModuleCache                     => _useModuleCacheForTest ? _moduleCacheForTest : _scope?.ModuleCache;

#region Test Support
    private static bool _useModuleCacheForTest;
    private static IModuleCache? _moduleCacheForTest;

    /// <summary>
    /// Setting the flag makes even a null argument take precedence over the scope's cache.
    /// </summary>
    internal static void InitializeModuleCacheForTest(IModuleCache? moduleCache)
    {
        _moduleCacheForTest = moduleCache;
        _useModuleCacheForTest = true;
    }

    internal static void ResetModuleCacheForTest()
    {
        // Only the flag is cleared. The stored cache stays but is ignored until it is set again.
        _useModuleCacheForTest = false;
    }
#endregion
}
