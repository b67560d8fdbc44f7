/*
 * Resolves the classification plugins that an element format has enabled and initializes them
 * lazily as the caller enumerates. Enabled entries are looked up by name in the shared plugin
 * manager, and names that cannot be resolved are dropped. Each plugin is initialized with the
 * stored hierarchy provider, the given UI state and the shared event aggregator. Initialization
 * failures are shown to the user and logged.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification
{
	public class ClassificationHelper : IClassificationHelper
	{
		internal ClassificationHelper(IHierarchyProvider hierarchyProvider, Window window, ILogger log)
		{
			HierarchyProvider = hierarchyProvider;
			Window = window;
			Log = log;
		}

		private IHierarchyProvider HierarchyProvider { get; }
		private Window Window { get; }
		private ILogger Log { get; }

		/// <summary>
		/// This is an iterator, so nothing runs until it is enumerated. A failing plugin is
		/// skipped, or it ends the enumeration when breakOnFirstError is true. The caller's name
		/// becomes the log scope.
		/// </summary>
		public IEnumerable<IClassification> GetInitializedPlugins(ElementFormat elementFormat, IUIStateService uiState, bool breakOnFirstError, [CallerMemberName] string methodName = null)
		{
			foreach (var plugin in GetEnabledPlugins(elementFormat))
			{
				try
				{
					plugin.Initialize(HierarchyProvider, uiState, EventAggregatorService.Instance.EventAggregator);
				}
				catch (Exception pluginException)
				{
					LogAndShowPluginFailureUI(plugin, pluginException, methodName);
					if (breakOnFirstError)
						break;

					continue;
				}

				yield return plugin;
			}
		}

		private static IEnumerable<IClassification> GetEnabledPlugins(ElementFormat elementFormat)
		{
			// A null format or null Plugins list yields no plugins, and a missing plugin manager
			// makes every lookup null, so none pass.
			var plugins = elementFormat?.Plugins ?? new List<ElementFormatPluginInfo>();
			return plugins
				.Where(a => a.IsEnabled)
				.Select(pluginInfo => MainViewModel.pluginManager?.classificationPlugins?.GetPluginByName(pluginInfo.PluginName))
				.Where(plugin => plugin != null);
		}

		private void LogAndShowPluginFailureUI(IClassification plugin, Exception error, string scope)
		{
			// A null error is shown as "<null>".
			CommonService.MessageBoxHelper.ShowFailureUI($"{plugin}: {error?.Message ?? "<null>"}", null, Window);
			Log.Error(error, $"In {scope} initializing plugin {{Plugin}}", plugin);
		}
	}
}
