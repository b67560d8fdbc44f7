using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common.Templates;
using cyroRel.Forms.Services;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Serilog;
using Exception = System.Exception;

namespace cyroRel.Forms
{
  /// <summary>
  /// The Outlook side of the client (used by 003, 049 and 060, and shaped like its Lotus Notes
  /// counterpart NotesFunctions): selected mails,
  /// .msg files of mails, new mails from the server's mail templates, and reminder tasks and
  /// appointments. Outlook is driven late-bound (IDispatch) through the application the host hands
  /// in (SetOutlook) or the running Outlook; the typed MailItem comes from the NoPIA copies in
  /// cyroRel.Plugins.
  /// </summary>
  public static class OutlookFunctions
  {
    private static readonly ILogger _log = Log.ForContext(typeof(OutlookFunctions));

    // Outlook constants (OlItemType, OlSaveAsType, OlImportance, OlBodyFormat).
    private const int olMailItem = 0;
    private const int olAppointmentItem = 1;
    private const int olTaskItem = 3;
    private const int olMSGUnicode = 9;
    private const int olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2;
    private const int olFormatHTML = 2;

    private static object _outlook;

    /// <summary>The Outlook add-in hands in its Application object.</summary>
    public static void SetOutlook(object outlookApplication) => _outlook = outlookApplication;

    /// <summary>
    /// The application given by SetOutlook, else the running (or a newly started) Outlook through
    /// its ProgID; null when Outlook is not installed.
    /// </summary>
    private static dynamic GetOutlook()
    {
      if (_outlook != null)
        return _outlook;
      var type = Type.GetTypeFromProgID("Outlook.Application");
      if (type == null)
        return null;
      _outlook = Activator.CreateInstance(type);
      return _outlook;
    }

    public static void StartOutlook()
    {
      _log.Debug("StartOutlook");
      Process.Start(new ProcessStartInfo("outlook.exe") { UseShellExecute = true });
    }

    /// <summary>Closes the Outlook processes of this session and starts Outlook again.</summary>
    public static void RestartOutlook()
    {
      int session = Process.GetCurrentProcess().SessionId;
      foreach (var p in Process.GetProcessesByName("OUTLOOK").Where(p => p.SessionId == session))
      {
        try
        {
          p.CloseMainWindow();
          if (!p.WaitForExit(30000))
            p.Kill();
        }
        catch (Exception ex)
        {
          _log.Warning(ex, "RestartOutlook: closing process {Pid} failed", p.Id);
        }
      }
      _outlook = null;
      StartOutlook();
    }

    /// <summary>The mails selected in the active Outlook explorer (other item kinds are skipped).</summary>
    public static List<MailItem> GetSelectedMailItems()
    {
      var result = new List<MailItem>();
      dynamic outlook = GetOutlook();
      dynamic explorer = outlook?.ActiveExplorer();
      if (explorer == null)
        return result;
      dynamic selection = explorer.Selection;
      for (int i = 1; i <= (int)selection.Count; i++)
      {
        object item = selection[i];
        if (item is MailItem mail)
          result.Add(mail);
      }
      return result;
    }

    public static int GetSelectedMailsCount()
    {
      try
      {
        return GetSelectedMailItems().Count;
      }
      catch (Exception ex)
      {
        _log.Debug(ex, "GetSelectedMailsCount: no Outlook selection");
        return 0;
      }
    }

    /// <summary>
    /// The archive ID of an archived (stub) mail: the "ArchiveID" user property of the mail, else
    /// empty. The sync client opens the offline copy under MailIDs\~{archiveID}.lnk.
    /// </summary>
    public static string GetMailArchiveID(MailItem mailItem)
    {
      if (mailItem == null)
        return string.Empty;
      dynamic prop = ((dynamic)mailItem).UserProperties.Find("ArchiveID", Type.Missing);
      return prop == null ? string.Empty : Convert.ToString(prop.Value) ?? string.Empty;
    }

    /// <summary>Saves the mail as a Unicode .msg file in a new temp folder; returns its path.</summary>
    public static string CreateMailItemFile(MailItem mailItem)
    {
      if (mailItem == null)
        return null;
      dynamic mail = mailItem;
      string subject = mail.Subject;
      var name = PathHelper.CreateValidFileName(string.IsNullOrWhiteSpace(subject) ? "mail" : subject, extension: ".msg");
      var folder = Path.Combine(Path.GetTempPath(), "cyroRel", Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var path = Path.Combine(folder, name);
      mail.SaveAs(path, olMSGUnicode);
      return path;
    }

    public static List<string> CreateMailItemFiles(IEnumerable<MailItem> mailItems)
    {
      return (mailItems ?? Enumerable.Empty<MailItem>()).Select(CreateMailItemFile).Where(p => p != null).ToList();
    }

    public static List<string> CreateMailItemFiles(MailItem mailItem) => CreateMailItemFiles(new[] { mailItem });

    /// <summary>Opens a new mail with the rendered "send as email" template and the files attached.</summary>
    public static Task OpenNewMailWithAttachments(List<string> attachments, List<Tuple<string, string>> items = null)
      => OpenTemplatedMail("hs.cyrorel.commandaction.sendasemail", items, attachments);

    /// <summary>Opens a new mail with the rendered "send as email links" template (no files).</summary>
    public static Task OpenNewMailWithLinks(List<Tuple<string, string>> items)
      => OpenTemplatedMail("hs.cyrorel.commandaction.sendasemaillinks", items, null);

    /// <summary>Opens a new mail whose HTML body is an already rendered template (admin preview).</summary>
    public static void OpenNewMailWithMessage(string subject, string htmlMessage) => OpenMail(subject, htmlMessage, null);

    private static async Task OpenTemplatedMail(string templateId, List<Tuple<string, string>> items, List<string> attachments)
    {
      var values = new Dictionary<string, object>();
      if (items != null && items.Any())
        values.Add("items", JsonConvert.SerializeObject(items.ToDictionary(k => k.Item2, v => v.Item1)));

      var provider = HierarchyProviderService.Instance.HierarchyProvider;
      var r = await provider.Template_RenderAsync(new TemplateContext
      {
        Culture = provider.ClientSettings.ClientSettings.Language,
        TemplateId = templateId,
        Values = values
      }).ConfigureAwait(false);
      if (r.IsFailure)
        throw new InvalidOperationException("Error while rendering template " + templateId, r.Exception);

      OpenMail(r.Result.Arguments["subject"], r.Result.Content, attachments);
    }

    private static void OpenMail(string subject, string htmlBody, List<string> attachments)
    {
      dynamic outlook = GetOutlook() ?? throw new InvalidOperationException("Outlook is not available.");
      dynamic mail = outlook.CreateItem(olMailItem);
      mail.Subject = subject;
      mail.BodyFormat = olFormatHTML;
      mail.HTMLBody = htmlBody;
      foreach (var file in attachments ?? new List<string>())
        mail.Attachments.Add(file);
      mail.Display(false);
    }

    /// <summary>Creates (or, with an entry ID, updates) the Outlook appointment of a reminder; returns its EntryID.</summary>
    public static string CreateUpdateReminderCalendarEntry(DateTime start, string subject, byte[] rtfBody, ReminderPriority priority, string entryId = null)
    {
      dynamic outlook = GetOutlook() ?? throw new InvalidOperationException("Outlook is not available.");
      dynamic item = string.IsNullOrEmpty(entryId) ? outlook.CreateItem(olAppointmentItem) : outlook.Session.GetItemFromID(entryId);
      item.Subject = subject;
      item.Start = start;
      item.End = start.AddMinutes(30);
      item.ReminderSet = true;
      item.RTFBody = rtfBody;
      item.Importance = ToImportance(priority);
      item.Save();
      return item.EntryID;
    }

    /// <summary>Creates (or updates) the Outlook task of a reminder; returns its EntryID.</summary>
    public static string CreateUpdateReminderTask(DateTime reminderTime, DateTime dueDate, string subject, byte[] rtfBody, ReminderPriority priority, string entryId = null)
    {
      dynamic outlook = GetOutlook() ?? throw new InvalidOperationException("Outlook is not available.");
      dynamic item = string.IsNullOrEmpty(entryId) ? outlook.CreateItem(olTaskItem) : outlook.Session.GetItemFromID(entryId);
      item.Subject = subject;
      item.ReminderSet = true;
      item.ReminderTime = reminderTime;
      item.DueDate = dueDate;
      item.RTFBody = rtfBody;
      item.Importance = ToImportance(priority);
      item.Save();
      return item.EntryID;
    }

    public static Task DeleteReminderCalendarEntryAsync(string entryId) => Task.Run(() => DeleteItem(entryId));

    public static Task DeleteReminderTaskAsync(string entryId) => Task.Run(() => DeleteItem(entryId));

    private static void DeleteItem(string entryId)
    {
      if (string.IsNullOrEmpty(entryId))
        return;
      dynamic outlook = GetOutlook();
      if (outlook == null)
        return;
      dynamic item = outlook.Session.GetItemFromID(entryId);
      item?.Delete();
    }

    private static int ToImportance(ReminderPriority priority) => priority switch
    {
      ReminderPriority.High => olImportanceHigh,
      ReminderPriority.Low => olImportanceLow,
      _ => olImportanceNormal
    };
  }
}
