/*
 * Wraps an asynchronous folder template loader so that loading and saving run behind a progress
 * window. Each public method starts the window with a worker action. The worker reports 50
 * percent, runs the loader call on the thread pool, polls it every 250 ms so the user can cancel,
 * and then reports 100 percent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API.FolderTemplates;
using cyroRel.WPF.ProgressDialog;
using log4net;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
	public class UIFolderTemplateLoader : IUIFolderTemplateLoader
	{
		public UIFolderTemplateLoader(IFolderTemplateLoader loader)
		{
			// A null loader is rejected at construction, so the workers never need to check it.
			_loader = loader ?? throw new ArgumentNullException(nameof(loader));
		}
		/// <summary>
		/// Returns null both when the user cancels and when the loader throws; allTemplates is only
		/// set once the worker returns.
		/// </summary>
		public List<Common.FolderTemplates.FolderTemplate> GetTemplates(IUriInfos uriInfos, Window owner = null, string label = null)
		{
			List<Common.FolderTemplates.FolderTemplate> allTemplates = null;
			var progressResult = ProgressWindow.Start(p => { allTemplates = getTemplatesAction(p, uriInfos); },
				new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Loading));
			if (progressResult.Cancelled)
				return null;
			return allTemplates;
		}

		private List<Common.FolderTemplates.FolderTemplate> getTemplatesAction(IProgressDialogContext p,
			IUriInfos uriInfos)
		{
			p.Report(50);
			var getTemplatesTask = Task.Run(async () =>
			{
				if (_log.IsInfoEnabled) _log.Info("Loading templates...");
				try
				{
					var templates = await _loader.GetTemplates(uriInfos);
					if (_log.IsInfoEnabled) _log.Info($"Loading templates: Loaded {templates.Count} templates");
					return templates;
				}
				catch (Exception e)
				{
					if (_log.IsWarnEnabled) _log.Warn($"Loading templates failed.", e);
					return null;
				}
			});
			// Waits in 250 ms slices so a cancel is noticed within about a quarter second; a
			// cancel returns null without waiting for the task to finish.
			while (!getTemplatesTask.Wait(250))
				if (p.CheckCancellationPending())
					return null;
			p.Report(100);
			// Result cannot throw here, because the task body catches every exception and turns it
			// into null.
			return getTemplatesTask.Result;
		}

		private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.FolderTemplates.UIFolderTemplateLoader");

		public void SaveTemplates(IUriInfos uriInfos, List<Common.FolderTemplates.FolderTemplate> templates, Window owner, string label = null)
		{
			ProgressWindow.Start(p => { saveTemplatesAction(p, uriInfos, templates); },
				new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Saving));
		}

		private void saveTemplatesAction(IProgressDialogContext p, IUriInfos uriInfos,
			List<Common.FolderTemplates.FolderTemplate> templates)
		{
			p.Report(50);
			var saveTemplatesTask = Task.Run(async () =>
			{
				if (_log.IsInfoEnabled) _log.Info($"Saving {templates.Count} templates...");
				try
				{
					await _loader.SaveTemplates(uriInfos, templates);
					if (_log.IsInfoEnabled) _log.Info($"Saving {templates.Count} templates: Done.");
				}
				catch (Exception e)
				{
					// A save failure is logged and rethrown, so the progress dialog shows it.
					if (_log.IsWarnEnabled) _log.Warn($"Saving {templates.Count} templates failed.", e);
					throw;
				}
			});
			// If the save task faults, Wait throws an AggregateException wrapping the rethrown
			// error, and it leaves this action. A cancel returns before 100 percent is reported.
			while (!saveTemplatesTask.Wait(250))
				if (p.CheckCancellationPending())
					return;
			p.Report(100);
		}

		private readonly IFolderTemplateLoader _loader;
	}
}
