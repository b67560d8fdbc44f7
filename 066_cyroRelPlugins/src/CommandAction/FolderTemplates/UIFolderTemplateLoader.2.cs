/*
 * Wraps an asynchronous folder template loader so that loading and saving run behind a progress
 * window. Each public method starts the window with a worker action. That action runs the loader
 * call on a thread-pool task and polls it every 250 ms, checking for cancellation between polls.
 * Loading yields null on cancellation or loader failure, while a save failure rethrows through the
 * wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

using cyroRel.API.FolderTemplates;
using cyroRel.Plugins.WPF;

using cyroRel.WPF.ProgressDialog;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
  [Obsolete("old FolderTemplates!")]
  public class UIFolderTemplateLoader : IUIFolderTemplateLoader
  {
    public UIFolderTemplateLoader(IFolderTemplateLoader loader)
    {
      _loader = loader ?? throw new ArgumentNullException("loader");
    }

    public List<FolderTemplate> GetTemplates(Nornenia.Unify.Common.FolderTemplates.IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, Window owner = null, string label = null)
    {
      List<FolderTemplate> allTemplates = null;

      // The list is captured by the worker lambda, because the value returned by Start is only
      // checked for Cancelled here.
      var result = ProgressWindow.Start(p => allTemplates = getTemplatesAction(p, folderTemplateCurrentElementScope), new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Loading));

      // Null also comes back when loading failed, so callers cannot tell a cancel from an error.
      if (result.Cancelled)
        return null;

      return allTemplates;
    }

    private List<FolderTemplate> getTemplatesAction(IProgressDialogContext p, Nornenia.Unify.Common.FolderTemplates.IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope)
    {
      // The loader reports no finer progress, so the bar jumps from 50 before the call to 100
      // after it.
      p.Report(50);

      var task = Task.Run(async () =>
      {
        if (_log.IsInfoEnabled)
          _log.Info("Loading templates...");

        try
        {
          List<FolderTemplate> templates = await _loader.GetTemplates(folderTemplateCurrentElementScope);

          if (_log.IsInfoEnabled)
            _log.Info($"Loading templates: Loaded {templates.Count} templates");

          return templates;
        }
        catch (Exception ex)
        {
          if (_log.IsWarnEnabled)
            _log.Warn("Loading templates failed.", ex);

          // The exception is logged and swallowed, so the caller only sees null.
          return null;
        }
      });

      // Wait returns false after 250 ms without completion, so the loop keeps polling. On cancel
      // the task keeps running and its result is dropped.
      while (!task.Wait(250))
      {
        if (p.CheckCancellationPending())
          return null;
      }

      p.Report(100);

      // Result does not block here, since Wait already returned true.
      return task.Result;
    }

    public void SaveTemplates(Nornenia.Unify.Common.FolderTemplates.IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, List<FolderTemplate> templates, Window owner, string label = null)
    {
      ProgressWindow.Start(p => saveTemplatesAction(p, folderTemplateCurrentElementScope, templates), new ProgressDialogSettings(false, true, false, owner, label ?? Localization.FolderTemplates_Saving));
    }

    private void saveTemplatesAction(IProgressDialogContext p, Nornenia.Unify.Common.FolderTemplates.IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, List<FolderTemplate> templates)
    {
      p.Report(50);

      var task = Task.Run(async () =>
      {
        if (_log.IsInfoEnabled)
          _log.Info($"Saving {templates.Count} templates...");

        try
        {
          await _loader.SaveTemplates(folderTemplateCurrentElementScope, templates);

          if (_log.IsInfoEnabled)
            _log.Info($"Saving {templates.Count} templates: Done.");
        }
        catch (Exception ex)
        {
          if (_log.IsWarnEnabled)
            _log.Warn($"Saving {templates.Count} templates failed.", ex);
          // Rethrowing faults the task, so task.Wait below throws an AggregateException in the
          // worker action and 100 is never reported.
          throw;
        }
      });

      // Cancelling only stops the waiting. The save may still finish later.
      while (!task.Wait(250))
      {
        if (p.CheckCancellationPending())
          return;
      }

      p.Report(100);
    }

    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(UIFolderTemplateLoader));

    private readonly IFolderTemplateLoader _loader;
  }
}
