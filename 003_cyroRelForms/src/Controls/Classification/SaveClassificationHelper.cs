/*
 * Runs a classification plugin's before-save, save and after-save hooks over a batch of hierarchy
 * items. When a hook returns an item, that result is passed to the original item's Update. Before
 * and after hooks use the awaited IClassificationExAsync methods when the plugin implements that
 * interface, otherwise the obsolete synchronous IClassificationEx methods, and are skipped for
 * plugins that implement neither. SaveClassification runs for every plugin. An exception stops the
 * rest of that hook's batch, is shown in a failure box over the parent window and logged, and
 * never reaches the caller.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Forms.Controls.Classification
{
	public class SaveClassificationHelper : ISaveClassificationHelper
	{
		/// <summary>
		/// Log for this class
		/// </summary>
		private static readonly ILogger __log = Log.ForContext<SaveClassificationHelper>();

		/// <summary>
		/// Logger used by this instance
		/// </summary>
		private readonly ILogger _log;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveClassificationHelper"/> class
		/// </summary>
		public SaveClassificationHelper()
		{
			_log = __log;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveClassificationHelper"/> class
		/// </summary>
		/// <param name="log">Logger instance to use</param>
		public SaveClassificationHelper(ILogger log)
		{
			_log = log;
		}

		/// <inheritdoc/>
		public async Task RunBeforeSaveClassification<T>(Window parent, IClassification plugin, ItemOperation operation, params T[] items) where T : HierarchyItem
		{
			// The async interface wins. The return keeps a plugin that implements both interfaces
			// from also running its obsolete hook.
			if (plugin is IClassificationExAsync pluginEx)
			{
				try
				{
					if (items != null)
					{
						for (int i = 0; i < items.Length; i++)
						{
							// ConfigureAwait(true) resumes on the captured context, so Update and
							// any failure box run there. Items are handled one after another,
							// never concurrently.
							var result = await pluginEx.BeforeSaveClassification(items[i], operation).ConfigureAwait(true);
							if (result != null)
							{
								this.Update(items[i], result);
							}
						}
					}
				}
				catch (Exception ex)
				{
					LogAndShowFailure(parent, ex, plugin?.ToString(), operation);
				}
				return;
			}

			// Support for the obsolete IClassificationEx interface
			this.RunBeforeSaveClassificationObsolete(parent, plugin, operation, items);
		}

		/// <summary>
		/// Support for the obsolete IClassificationEx interface
		/// </summary>
		/// <returns><see langword="true"/> if the plugin supports the interface</returns>
		[Obsolete("Support for the obsolete IClassificationEx interface")]
		private bool RunBeforeSaveClassificationObsolete<T>(Window parent, IClassification plugin, ItemOperation operation, T[] items) where T : HierarchyItem
		{
			if (plugin is IClassificationEx pluginEx)
			{
				try
				{
					if (items != null)
					{
						for (int i = 0; i < items.Length; i++)
						{
							var result = pluginEx.BeforeSaveClassification(items[i], operation);
							if (result != null)
							{
								this.Update(items[i], result);
							}
						}
					}
				}
				catch (Exception ex)
				{
					LogAndShowFailure(parent, ex, plugin?.ToString(), operation);
				}
				return true;
			}
			return false;
		}

		/// <inheritdoc/>
		public void RunSaveClassification<T>(Window parent, IClassification plugin, ItemOperation operation, params T[] items) where T : HierarchyItem
		{
			try
			{
				if (items != null)
				{
					for (int i = 0; i < items.Length; i++)
					{
						// The cast expects the plugin to return the same HierarchyItem subtype;
						// any other type throws InvalidCastException, which the catch reports like
						// any other plugin failure.
						var result = (T)plugin.SaveClassification(items[i]);
						if (result != null)
						{
							this.Update(items[i], result);
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogAndShowFailure(parent, ex, plugin?.ToString(), operation);
			}
		}
		private void Update<T>(T existingItem, T changedItem) where T : HierarchyItem
		{
			// Null entries in the items array are skipped, since Update is called on the existing
			// item.
			if (existingItem == null)
			{
				return;
			}
			existingItem.Update(changedItem);
		}

		/// <inheritdoc/>
		public async Task RunAfterSaveClassification<T>(Window parent, IClassification plugin, ItemOperation operation, params T[] items) where T : HierarchyItem
		{
			if (plugin is IClassificationExAsync pluginEx)
			{
				try
				{
					if (items != null)
					{
						foreach (T item in items)
						{
							// After-save hooks return nothing, so there is nothing to merge back.
							await pluginEx.AfterSaveClassification(item, operation).ConfigureAwait(true);
						}
					}
				}
				catch (Exception ex)
				{
					LogAndShowFailure(parent, ex, plugin?.ToString(), operation);
				}
				return;
			}

			// Support for the obsolete IClassificationEx interface
			this.RunAfterSaveClassificationObsolete(parent, plugin, operation, items);
		}

		/// <summary>
		/// Support for the obsolete IClassificationEx interface
		/// </summary>
		/// <returns><see langword="true"/> if the plugin supports the interface</returns>
		[Obsolete("Support for the obsolete IClassificationEx interface")]
		private bool RunAfterSaveClassificationObsolete<T>(Window parent, IClassification plugin, ItemOperation operation, T[] items) where T : HierarchyItem
		{
			if (plugin is IClassificationEx pluginEx)
			{
				try
				{
					if (items != null)
					{
						foreach (T item in items)
						{
							pluginEx.AfterSaveClassification(item, operation);
						}
					}
				}
				catch (Exception ex)
				{
					LogAndShowFailure(parent, ex, plugin?.ToString(), operation);
				}

				return true;
			}
			return false;
		}

		private void LogAndShowFailure(Window parent, Exception ex, string pluginName, ItemOperation operation, [CallerMemberName] string callerMember = "")
		{
			// The user sees only the plugin name and exception message. The log holds the full
			// exception and the caller filled in by CallerMemberName; a failure in the obsolete
			// path, for example, logs "While RunBeforeSaveClassificationObsolete(...)".
			CommonService.MessageBoxHelper.ShowFailureUI(pluginName + ": " + ex.Message, null, parent);
			_log.Error(ex, "While {CallerMember:l}({Operation}): {PluginName}", callerMember, operation, pluginName);
		}
	}
}
