/*
 * Looks up message strings that begin with "$" in embedded .resources for the current UI culture,
 * returning other messages unchanged. Every outcome and log entry is written into a
 * LocalizerResult supplied by the caller rather than returned. TryLocalizeByType scans the
 * resources of the type's assembly. For cyroRel.Plugins.WPF and cyroRel.Plugins it then falls back
 * to the counterpart assembly, which is found among loaded assemblies and cached by name.
 * TryLocalize uses a ResourceManager the caller already has.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using Serilog;
using Serilog.Events;

namespace cyroRel.Common.WPF.Services.ContextMenuManager
{
	public class Localizer
	{
		private static Localizer _instance;
		/// <summary>
		/// Shared fallback logger, created on the first construction without a logger and reused by
		/// later ones.
		/// </summary>
		private static ILogger __log;
		
		public static Localizer Instance
		{
			get { return _instance ?? (_instance = new Localizer(Log.ForContext<Localizer>())); }
		}
		
		/// <summary>
		/// Maps assembly name to the assembly found, storing null when none is loaded so a failed
		/// search is not repeated.
		/// </summary>
		private readonly Dictionary<string, Assembly> _foundDLLs = new Dictionary<string, Assembly>();
		private ILogger _log { get; }

		public Localizer(ILogger log = null) { _log = log ?? (__log ?? (__log = Log.ForContext<Localizer>())); }
		
		public void
		TryLocalizeByType(
			string message,
			Type type,
			string logMessagePrefix,
			LocalizerResult result)
		{
			// The type is only checked after the pass-through case, so a null type is accepted for
			// messages without "$".
			if (result == null)
				throw new ArgumentNullException("result");
			if (!NeedsLocalization(message))
			{
				result.Result = message;
				return;
			}

			if (type == null)
				throw new ArgumentNullException("type");
			
			// A message such as "$Save" gives the key "Save".
			var resourceKey = GetResourceKey(message);
			var logPrefix = logMessagePrefix + message;
			var callerAssembly = type.Assembly;
            
			if (FindResource(callerAssembly, resourceKey, result, nameof(TryLocalizeByType), logPrefix))
				return;

			// Plugins.WPF is no runtime dependency of Plugins...
			// ...so we use reflection/discovery to find and use it under plugin context
			// this is a solution for plugins and the meta-plugin only
			if (string.Equals(callerAssembly.GetName().Name, "cyroRel.Plugins.WPF",
				    StringComparison.InvariantCultureIgnoreCase))
			{
				// On a missing counterpart the method returns without the final warning;
				// FindDllCached logs an error only on the call that first searched.
				var plugins = FindDllCached("cyroRel.Plugins", nameof(TryLocalizeByType), result);
				if (plugins == null)
					return;
				// A hit in the counterpart assembly is logged at Warning, with a suffix naming the
				// assembly expected to hold it.
				if (FindResource(plugins, resourceKey, result, nameof(TryLocalizeByType), logPrefix,
					    " but the resource should be in " + callerAssembly, LogEventLevel.Warning))
					return;
			}
			
			// Plugins is a runtime dependency of WPF
			if (string.Equals(callerAssembly.GetName().Name, "cyroRel.Plugins",
				    StringComparison.InvariantCultureIgnoreCase))
			{
				var pluginsWPF = FindDllCached("cyroRel.Plugins.WPF", nameof(TryLocalizeByType), result);
				if (pluginsWPF == null)
					return;
				if (FindResource(pluginsWPF, resourceKey, result, nameof(TryLocalizeByType), logPrefix,
					    " but the resource should be in " + callerAssembly, LogEventLevel.Warning))
					return;
			}

			// Reached when no resource matched; the warning is added and Result holds whatever the
			// last lookup left, which is null if any .resources was tried.
			result
				.Add(_log.WithWarning("TryLocalizeByType " + logMessagePrefix +
				                      "{Message} has no localization in satellite assembly {Assembly}")
					.Args(message, callerAssembly));
		}

		private bool FindResource(Assembly assembly, string resourceKey, LocalizerResult result, string publicMethod,
			string logPrefix, string logSuffix = null, LogEventLevel found = LogEventLevel.Debug)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			
			// The first .resources whose manager returns a string wins, in the order the assembly
			// lists its manifest resources.
			foreach (var baseResourceName in assembly.GetManifestResourceNames())
			{
				var resourceName = baseResourceName;
				// Names ending in ".g.resources" are skipped silently, while other non-.resources
				// entries get a debug entry.
				if (resourceName.EndsWith(".g.resources"))
					continue;
				if (!resourceName.EndsWith(".resources"))
				{
					result.Add(_log.WithDebug(null)
						.Message(publicMethod + " " + logPrefix + ": ignoring satellite resource {ResourceName} of assembly {Assembly}" + logSuffix)
						.Args(() => new object[] {resourceName, assembly}));
					continue;
				}
				// The base name drops the suffix, e.g. "X.Properties.Resources.resources" becomes
				// "X.Properties.Resources".
				var manager = new ResourceManager(resourceName.Substring(0, resourceName.Length - ".resources".Length), assembly);
				LocalizeInternal(manager, resourceKey, result, publicMethod);
				if (result.HasResult)
				{
					result.Add(_log.With(found, null)
						.Message(publicMethod + " " + logPrefix + ": localized as {Localized} by satellite resource {ResourceName} of assembly {Assembly}" + logSuffix)
						.Args(() => new object[] {result.Result, resourceName, assembly}));
					return true;
				}
			}
			return false;
		}

		private Assembly FindDllCached(string dllName, string publicMethod, LocalizerResult result)
		{
			// The cache is locked only for reading and writing; the scan of loaded assemblies runs
			// outside the lock.
			lock (_foundDLLs)
				if (_foundDLLs.TryGetValue(dllName, out var cachedAssembly))
					return cachedAssembly;
			// The name match ignores case, and when several assemblies match, the first is used
			// and the duplicates are reported.
			var assemblies = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => string.Equals(a.GetName().Name, dllName, StringComparison.InvariantCultureIgnoreCase))
				.ToArray();
			var assembly = assemblies.FirstOrDefault();
			lock (_foundDLLs)
				_foundDLLs[dllName] = assembly;

			if (assemblies.Length == 0)
			{
				result.Add(_log.WithError(publicMethod + " Could not find the {Assembly}")
					.Args(dllName + ".dll"));
			}
			if (assemblies.Length > 1)
			{
				result.Add(_log.WithError(publicMethod + " Found multiple: {Assemblies} - using {Assembly}")
					.Args(() => new object[]
					{
						String.Join(", ", assemblies.Select(a => a.FullName)),
						assembly
					}));
			}
			return assembly;
		}

		public void
		TryLocalize(ResourceManager resourceManager, string message, LocalizerResult result)
		{
			if (result == null)
				throw new ArgumentNullException("result");
			
			if (!NeedsLocalization(message))
			{
                                result.Result = message;
                                return;
                        }

			// A manager is required only when the message actually needs lookup.
			if (resourceManager == null)
				throw new ArgumentNullException("resourceManager");

			LocalizeInternal(resourceManager, GetResourceKey(message), result);
		}

		private void LocalizeInternal(ResourceManager resourceManager, string resourceKey,
			LocalizerResult result, [CallerMemberName] string publicMethod = null)
		{
			// A missing key returns null, after the ResourceManager's usual culture fallback.
			var localized = resourceManager.GetString(resourceKey, CultureInfo.CurrentUICulture);

			if (localized == null)
			{
				// The "$" in the template is literal text before the key; the padding to 50 and 78
				// characters lines up columns in the log.
				result.Add(_log.WithWarning(publicMethod + " Failed ${ResourceKey} from {ResourceManagerBaseName}")
					.Args(() => new object[] {string.Format("{0,-50}", resourceKey), string.Format("{0,-78}", resourceManager.BaseName)}));
				// Clears any earlier result, so a failed lookup never leaves a value from a
				// previous resource.
				result.Result = null;
				return;
			}

			if (_log.IsEnabled(LogEventLevel.Debug))
			{
				result.Add(_log.WithDebug(publicMethod + " Loaded ${ResourceKey} from {ResourceManagerBaseName} as {Localized}")
					.Args(() => new object[] {string.Format("{0,-50}", resourceKey), string.Format("{0,-78}", resourceManager.BaseName), localized}));
			}

			result.Result = localized;
		}

		/// <summary>
		/// The "is true" test makes a null message count as not needing localization, so null
		/// passes through as the result.
		/// </summary>
		public bool NeedsLocalization(string message) { return message?.StartsWith("$") is true; }

		private string GetResourceKey(string message)
		{
			// Only one leading "$" is removed, so "$$x" becomes the key "$x".
			return (message.Length > 0 && message[0] == '$') ? message.Substring(1) : message;
		}
	}
}
