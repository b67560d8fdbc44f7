/*
 * Builds a context-menu command that lists workflow cases for the selected folder element, reading
 * them from a text field whose common name is "WFCases". ShouldBeVisible checks that the element's
 * format has such a field, and CanExecute also requires the field's value to be non-empty.
 * GetItems parses that value only when CanExecute passes. Each parsed case becomes a menu item
 * that opens its case-details page in the workflow portal.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "FolderOpenWFCases")]
	[ExportMetadata("Description", "Shows in an submenu all available workflow cases for an folder.")]
	public class FolderOpenWFCases : BaseCommandWithArgument
	{
		public override void Execute(object argument)
		{
		}

		public override bool CanExecute(object argument)
		{
			if (ShouldBeVisible(argument) && !string.IsNullOrEmpty(GetFieldValue(argument)))
			{
				return true;
			}
			return false;
		}

		private string GetFieldValue(object argument)
		{
			LazyHierarchyElement selectedElement = SelectedHierarchyElement(argument);
			// Takes the first field matching the same test as ShouldBeVisible, with CommonName
			// compared case-sensitively; returns null when no field matches or the item's value is
			// not a string.
			ElementFieldViewSettings elementFieldViewSettings = selectedElement?.ElementFormat?.ElementFieldViewSettings?.FirstOrDefault((ElementFieldViewSettings x) => x.Field.ToString().StartsWith("Text") && string.Equals(x.CommonName, "WFCases"));
			if (elementFieldViewSettings == null)
			{
				return null;
			}
			return selectedElement?.Item?[elementFieldViewSettings.Field] as string;
		}

		public override bool ShouldBeVisible(object argument)
		{
			ElementFormat elementFormat = SelectedHierarchyElement(argument)?.ElementFormat;
			// Needs a valid folder item URI, a format with a nonzero Id and at least one matching
			// field.
			if (IsValidFolderItemUri(argument) && elementFormat != null && elementFormat.Id != 0 && elementFormat.ElementFieldViewSettings != null && elementFormat.ElementFieldViewSettings.Any((ElementFieldViewSettings x) => x.Field.ToString().StartsWith("Text") && string.Equals(x.CommonName, "WFCases")))
			{
				return true;
			}
			return false;
		}

		public override List<CommandActionItem> GetItems(object argument)
		{
			if (CanExecute(argument))
			{
				return GetWFCases(argument);
			}
			return null;
		}

		private List<CommandActionItem> GetWFCases(object argument)
		{
			try
			{
				string fieldValue = GetFieldValue(argument);
				if (string.IsNullOrEmpty(fieldValue))
				{
					return null;
				}
				// The value reads as "id,label" entries split by ';', e.g. "12,Review;7,Approve"
				// gives 12→Review and 7→Approve. Only the first comma splits, so labels may
				// contain commas.
				Dictionary<int, string> items = new Dictionary<int, string>();
				string[] entries = fieldValue?.Split(';');
				foreach (string entry in entries ?? Array.Empty<string>())
				{
					if (!string.IsNullOrEmpty(entry))
					{
						int commaIndex = entry.IndexOf(',');
						// An entry with no comma, or one starting with a comma, is skipped.
						if (commaIndex > 0)
						{
							string idText = entry.Substring(0, commaIndex);
							string value = entry.Substring(commaIndex + 1);
							// A repeated id keeps the later label. A non-numeric id throws here,
							// and the catch below then returns no items at all.
							items[Convert.ToInt32(idText)] = value;
						}
					}
				}
				if (items.Count > 0)
				{
					List<CommandActionItem> list = new List<CommandActionItem>();
					foreach (KeyValuePair<int, string> oneCase in items)
					{
						list.Add(new CommandActionItem
						{
							IsEnabled = true,
							Header = oneCase.Value,
							CanExecute = () => true,
							Execute = delegate
							{
								OpenBrowser(oneCase.Key);
							}
						});
					}
					return list;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Error in GetWFCases({Argument})", new object[1] { argument });
			}
			return null;
		}

		private void OpenBrowser(int caseId)
		{
			string url = MainViewModel.MainSettingsProvider[SettingsName.WFPortal];
			// The portal URL is switched from the ws path to the pro path, before the trailing
			// slash that may close the ws segment is removed.
			url = url?.Replace("/ws/", "/pro/");
			// The trailing slash is removed so the appended path, which starts with '/', does not
			// produce a double slash.
			if (url?.EndsWith("/") ?? false)
			{
				url = url.Substring(0, url.Length - 1);
			}
			url = $"{url}{"/15886BA3641F5369/OpenCaseDetails.ivp?caseId="}{caseId}";
			// Port -1 makes UriBuilder leave the port out of the string it builds.
			UriBuilder openUrl = new UriBuilder(url)
			{
				Port = -1
			};
			MainViewModel.OpenUrlInWFPortalOrExternal(openUrl.ToString());
		}
	}
}
