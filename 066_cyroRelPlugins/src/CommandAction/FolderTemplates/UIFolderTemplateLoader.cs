/*
 * Runs folder template loading and saving behind a progress window, wrapping an asynchronous
 * loader. Each public method hands ProgressWindow.Start an action that reports 50, runs the loader
 * call on a pool thread, polls it every 250 ms for cancellation, then reports 100. A failed load
 * is logged and yields null; a failed save is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF;
using cyroRel.WPF.ProgressDialog;
using Nornenia.Unify.Common.FolderTemplates;
using Serilog;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    using Localization = cyroRel.Plugins.WPF.Localization;
	[Obsolete("old FolderTemplates!")]
	public class UIFolderTemplateLoader : IUIFolderTemplateLoader
	{
		private readonly IFolderTemplateLoader _loader;
		private static readonly ILogger _log
			= Log.ForContext<UIFolderTemplateLoader>();

		public UIFolderTemplateLoader(IFolderTemplateLoader loader)
		{
			_loader = loader ?? throw new ArgumentNullException(nameof(loader));
		}

		public List<FolderTemplate> GetTemplates(IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, Window? owner = null, string? label = null)
		{
			List<FolderTemplate>? allTemplates = null;

			var result = ProgressWindow.Start(p =>
					allTemplates = getTemplatesAction(p, folderTemplateCurrentElementScope),
				new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Loading, true));

			// The progress action fills allTemplates, which stays null if loading failed or the
			// user cancelled before the task finished.
			return result.Cancelled ? null : allTemplates;
		}

		private List<FolderTemplate> getTemplatesAction(IProgressDialogContext p, IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope)
		{
			p.Report(50);
			var task = Task.Run(async () =>
			{
				_log.Information("Loading templates...");

				try
				{
					var list = await _loader.GetTemplates(folderTemplateCurrentElementScope);
					_log.Information("Loading templates: Loaded {Count} templates", list.Count);
					return list;
				}
				catch (Exception ex)
				{
					_log.Warning(ex, "Loading templates failed.");
					return null!;
				}
			});

			// Each Wait blocks for at most 250 ms, so a cancel request is seen within about a
			// quarter second. Returning early leaves the loader task running, and its result is
			// discarded.
			while (!task.Wait(250))
			{
				if (p.CheckCancellationPending())
					return null!;
			}

			p.Report(100);

			// Result cannot throw here because the lambda catches every exception and returns null
			// instead.
			return task.Result;
		}

		public void SaveTemplates(IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, List<FolderTemplate> templates, Window owner, string? label = null)
		{
			ProgressWindow.Start(p =>
					saveTemplatesAction(p, folderTemplateCurrentElementScope, templates),
				new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Saving, true));
		}

		private void saveTemplatesAction(IProgressDialogContext p, IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, List<FolderTemplate> templates)
		{
			p.Report(50);
			var task = Task.Run(async () =>
			{
				_log.Information("Saving {Count} templates...", templates.Count);

				try
				{
					await _loader.SaveTemplates(folderTemplateCurrentElementScope, templates);
					_log.Information("Saving {Count} templates: Done.", templates.Count);
				}
				catch (Exception ex)
				{
					// Errors are logged and rethrown, so the progress dialog shows them.
					_log.Warning(ex, "Saving {Count} templates failed.", templates.Count);
					throw;
				}
			});

			// If the save failed, Wait throws an AggregateException wrapping the rethrown error,
			// which carries it out of this action. Cancelling only stops the waiting; the save
			// already started keeps running.
			while (!task.Wait(250))
			{
				if (p.CheckCancellationPending())
					return;
			}

			p.Report(100);
		}
	}
}
