/*
 * Finds the mail client's notes.ini file and reads the MailServer and MailFile settings from it.
 * It then renders an email template and opens a new memo in the client through COM automation. The
 * two public async methods differ only in the template they render and whether file attachments
 * are passed on. Both call OpenMail, which reads the configuration on every call and then drives
 * the client's session and workspace objects.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using cyroRel.Common.Templates;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using Newtonsoft.Json;
using Serilog;

namespace cyroRel.Forms
{
	/// <summary>
	/// Static helpers only; no state is kept between calls apart from the shared logger.
	/// </summary>
	public class NotesFunctions
	{
		/// <summary>
		/// Logger tagged with this class as its source context, shared by all the static methods.
		/// </summary>
		private static readonly ILogger _log = Log.ForContext<NotesFunctions>();

		/// <summary>
		/// Returns (server, file) and leaves either null when notes.ini or the matching line is
		/// missing; OpenMail treats null or empty as an unusable configuration.
		/// </summary>
		static (string, string) ReadRegistry()
		{
			string mailServer = null;
			string mailFile = null;
			string notesIni = FindNotesIni();
			_log.Debug("Found notes.ini Path {NotesIni}", notesIni);
			if (System.IO.File.Exists(notesIni))
			{
				_log.Debug("notesIni Path exists");
				var lines = File.ReadAllLines(notesIni);

				// The match is case-sensitive and the first line wins, so duplicate keys later in
				// the file are ignored.
				var mailServerLine = lines.FirstOrDefault(l => l.StartsWith("MailServer="));
				var mailFileLine = lines.FirstOrDefault(l => l.StartsWith("MailFile="));

				_log.Debug("mailServerLine={MailServerLine}", mailServerLine);
				_log.Debug("mailFileLine={MailFileLine}", mailFileLine);

				// Keeps everything after the first '=', so "MailServer=a=b" yields "a=b".
				if (mailServerLine != null) mailServer = mailServerLine.Substring(mailServerLine.IndexOf('=') + 1);
				if (mailFileLine != null) mailFile = mailFileLine.Substring(mailFileLine.IndexOf('=') + 1);
			}


			_log.Debug("mailServer={MailServer}", mailServer);
			_log.Debug("mailFile={MailFile}", mailFile);

			return (mailServer, mailFile);
		}

		/// <summary>
		/// Tries the per-user registry value first, then a fixed list of folders plus the machine
		/// install path, and returns the first notes.ini that exists, or null.
		/// </summary>
		static string FindNotesIni()
		{
			RegistryKey reg = null;
			try
			{
				_log.Debug("Try to find the notes.ini path in the CurrentUser Registry");
				// Reads the 32-bit registry view, so the same key is found whatever the process
				// bitness.
				reg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
				var key = reg.OpenSubKey("Software" + "\\" + "Lotus" + "\\" + "Notes");
				var notesIni = key?.GetValue("NotesIniPath") as string;

				_log.Debug("From Registry notesIni={NotesIni}", notesIni);

				// Cuts anything after the file name, so "C:\Data\notes.ini -x" becomes
				// "C:\Data\notes.ini"; 9 is the length of "notes.ini".
				notesIni = !string.IsNullOrEmpty(notesIni) && notesIni.Contains("notes.ini")
					? notesIni.Substring(0, notesIni.IndexOf("notes.ini", StringComparison.Ordinal) + 9)
					: notesIni;

				_log.Debug("Only the Path notesIni={NotesIni}", notesIni);
				if (System.IO.File.Exists(notesIni))
				{
					return notesIni;
				}
			}
			catch (Exception e)
			{
				_log.Error(e, "Error in FindNotesIni");
			}
			finally
			{
				reg?.Dispose();
			}

			// Folders are checked in list order. A path found under LocalMachine is appended and
			// so is checked last.
			List<string> candidates = new List<string>
			{
				@"C:\Program Files\IBM\Lotus\Notes",
				@"C:\Program Files (x86)\IBM\Lotus\Notes",
				@"C:\ProgramData\Lotus\Notes\data\",
				Path.Combine(Environment.ExpandEnvironmentVariables("%localappdata%") ?? "",
					@"Lotus\Notes\data"),
				Path.Combine(Environment.ExpandEnvironmentVariables("%localappdata%") ?? "",
					@"Lotus\Notes\data\workspace"),
				@"C:\Program Files\IBM\Lotus\Notes\framework",
				@"C:\Program Files (x86)\IBM\Lotus\Notes\framework"
			};

			RegistryKey registryKey = null;
			try
			{
				_log.Debug("Try to find the Notes install path in the LocalMachine Registry");
				// A 64-bit process sees the 32-bit keys only under Wow6432Node, so the subkey
				// depends on pointer size.
				if (IntPtr.Size == 4)
					// 32-bit process
					registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software" + @"\Lotus\Notes");
				else
					// 64-bit process
					registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Lotus\Notes");

				string install = registryKey?.GetValue("Path") as string;
				_log.Debug("notesInstallPath={NotesInstallPath}", install);
				if (!string.IsNullOrEmpty(install))
				{
					candidates.Add(install);
				}
			}
			catch (Exception e)
			{
				_log.Error(e, "Error in FindNotesIni");
			}
			finally
			{
				registryKey?.Dispose();
			}

			foreach (var mainFolder in candidates)
			{
				// A bad candidate path is logged and skipped instead of ending the search.
				try
				{
					string path = System.IO.Path.Combine(mainFolder, "notes.ini");
					_log.Debug("notesIni={NotesIni}", path);
					if (System.IO.File.Exists(path))
					{
						return path;
					}
				}
				catch (Exception e)
				{
					_log.Error(e, "Error in FindNotesIni");
				}
			}


			return null;
		}

		/// <summary>
		/// Attachments are full file paths handed to OpenMail. Items become a JSON object that the
		/// template uses as "items".
		/// </summary>
		public static async Task OpenNewMailWithAttachments(List<string> attachments, List<Tuple<string, string>> items = null)
		{
			_log.Debug("OpenNewMailWithAttachments attachments={Attachments}, items={Items}", attachments, items);
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (items != null && items.Any())
			{
				// Maps Item2 to Item1, so Item2 must be unique; ToDictionary throws
				// ArgumentException on a duplicate key.
				values.Add("items", JsonConvert.SerializeObject(items.ToDictionary(k => k.Item2, v => v.Item1)));
			}

			var r = await HierarchyProviderService.Instance.HierarchyProvider.Template_RenderAsync(new TemplateContext
			{
				Culture = HierarchyProviderService.Instance.HierarchyProvider.ClientSettings.ClientSettings.Language,
				TemplateId = "hs.cyrorel.commandaction.sendasemail",
				Values = values
			}).ConfigureAwait(false);

			// Rendering failures stop the method before any mail window is opened.
			if (r.IsFailure)
			{
				throw new InvalidOperationException("Error while rendering template hs.cyrorel.commandaction.sendasemail", r.Exception);
			}

			_log.Debug("message={Message}, subject={Subject}", r.Result.Content, r.Result.Arguments["subject"]);
			// The rendered template supplies the subject through its "subject" argument and the
			// HTML body through Content.
			OpenMail(r.Result.Arguments["subject"], r.Result.Content, attachments);
			_log.Debug("OpenNewMailWithAttachments finished");
		}

		/// <summary>
		/// Same flow as OpenNewMailWithAttachments, but renders the links template and opens the
		/// memo without attachments.
		/// </summary>
		public static async Task OpenNewMailWithLinks(List<Tuple<string, string>> items)
		{
			_log.Debug("OpenNewMailWithLinks items={Items}", items);
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (items != null && items.Any())
			{
				values.Add("items", JsonConvert.SerializeObject(items.ToDictionary(k => k.Item2, v => v.Item1)));
			}

			var r = await HierarchyProviderService.Instance.HierarchyProvider.Template_RenderAsync(new TemplateContext
			{
				Culture = HierarchyProviderService.Instance.HierarchyProvider.ClientSettings.ClientSettings.Language,
				TemplateId = "hs.cyrorel.commandaction.sendasemaillinks",
				Values = values
			}).ConfigureAwait(false);

			if (r.IsFailure)
			{
				throw new InvalidOperationException("Error while rendering template hs.cyrorel.commandaction.sendasemaillinks", r.Exception);
			}

			_log.Debug("message={Message}, subject={Subject}", r.Result.Content, r.Result.Arguments["subject"]);
			OpenMail(r.Result.Arguments["subject"], r.Result.Content);
			_log.Debug("OpenNewMailWithLinks finished");
		}


		/// <summary>
		/// Appends the names, joined by ", ", directly after the localized prefix, with no
		/// separator added.
		/// </summary>
		static string BuildSubject(IEnumerable<string> names)
		{
			var builder = new StringBuilder();
			builder.Append(Localization.Outlook_Emailing);
			builder.Append(string.Join(", ", names));
			return builder.ToString();
		}

		/// <summary>
		/// Wraps the header and newline-joined links in a minimal html/body envelope.
		/// </summary>
		static string BuildMessage(string header, IEnumerable<string> links)
		{
			var builder = new StringBuilder();
			builder.AppendLine("<html><body>");
			builder.AppendLine(header);
			builder.AppendLine();
			builder.Append(string.Join(Environment.NewLine, links));
			builder.AppendLine("</body></html>");
			return builder.ToString();
		}

		static void OpenMail(string subject, string message, List<string> attachments = null)
		{
			var (mailServer, mailFile) = ReadRegistry();
			// Without both settings the user only sees a warning, and no COM objects are created.
			if (string.IsNullOrEmpty(mailServer) || string.IsNullOrEmpty(mailFile))
			{
				Helper.ShowMessageBoxWarningOK(Localization.Notes_FailedFindConfig);
				return;
			}

			// Late-bound COM objects are created from ProgIDs, so every member call below is
			// resolved at runtime.
			dynamic sessionType = Type.GetTypeFromProgID("Notes.NotesSession");
			dynamic session = Activator.CreateInstance(sessionType);

			dynamic workspaceType = Type.GetTypeFromProgID("Notes.NotesUIWorkspace");
			dynamic workspace = Activator.CreateInstance(workspaceType);

			workspace.OPENDATABASE(mailServer, mailFile);

			// Create a memo document and set its form, subject, and body.
			dynamic doc = session.CREATESTREAM();
			// The stream from CREATESTREAM holds the HTML text. MIME conversion is switched off
			// while the body is built and set back to 1 after the memo is opened for editing.
			session.CONVERTMIME = 0;
			dynamic message1 = workspace.COMPOSEDOCUMENT("", "", "Memo");
			dynamic messageDoc = message1.DOCUMENT;

			messageDoc.REPLACEITEMVALUE("Form", "Memo");
			messageDoc.REPLACEITEMVALUE("Subject", subject);

			// A null or empty list skips the Attachments rich-text item entirely.
			if (attachments?.Count > 0)
			{
				dynamic item = messageDoc.CREATERICHTEXTITEM("Attachments");
				foreach (var attachment in attachments)
				{
					item.EMBEDOBJECT(1454, "", attachment);
				}
			}

			dynamic body = messageDoc.CREATEMIMEENTITY();
			doc.WRITETEXT(message);
			// The body is filled from the stream as UTF-8 HTML, so message is expected to be HTML
			// markup.
			body.SETCONTENTFROMTEXT(doc, "text/HTML;charset=UTF-8", 1731);

			// The memo is saved before EDITDOCUMENT shows it to the user.
			messageDoc.SAVE(1, 1);

			workspace.EDITDOCUMENT(true, messageDoc);
			session.CONVERTMIME = 1;

			message1.CLOSE();
		}
	}
}
