/*
 * Builds a submenu of workflow cases for the single selected document, read from a text field of
 * its document format whose common name is "WFCases". ShouldBeVisible checks the selection and
 * format, CanExecute also requires a non-empty field value, and GetItems then parses that value
 * into menu items. Each item opens its case in the workflow portal whose address comes from the
 * main settings. Execute does nothing, so all work happens in the item callbacks.
 */
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Services;
using cyroRel.API;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentOpenWFCasesCommandAction")]
    [ExportMetadata("Description", "Shows in an submenu all available workflow cases for a document.")]
    public class DocumentOpenWFCases : BaseCommand
    {
        /// <summary>
        /// Left empty because the command acts only through the items returned by GetItems.
        /// </summary>
        public override void Execute()
        {
        }

        public override bool CanExecute()
        {
            if (ShouldBeVisible() && !string.IsNullOrEmpty(GetFieldValue()))
                return true;
            return false;
        }

        private string GetFieldValue()
        {
            var docFormat = this.UIStateInstance.SelectedDocumentFormat;
            // Uses the same predicate as ShouldBeVisible: the field name must start with "Text"
            // and the common name must equal "WFCases" exactly. Keep the two in step.
            var field = docFormat?.DocumentFieldViewSettings?.FirstOrDefault(x => x.Field.ToString().StartsWith("Text") && string.Equals(x.CommonName, "WFCases"));

            if (field == null)
            {
                return null;
            }

            // Reads the field from the first selected document. A value that is not a string
            // becomes null through the as cast.
            return this.UIStateInstance.SelectedDocuments?.FirstOrDefault()?[field.Field] as string;
        }

        public override bool ShouldBeVisible()
        {
            var docFormat = this.UIStateInstance.SelectedDocumentFormat;
            // A null selection list yields a null count, which is not equal to 1, so the command
            // stays hidden.
            if ((this.UIStateInstance.SelectedDocuments?.Count == 1) && (docFormat != null) && (docFormat.Id != 0) && docFormat.DocumentFieldViewSettings != null)
            {
                if (docFormat.DocumentFieldViewSettings.Any(x => x.Field.ToString().StartsWith("Text") && string.Equals(x.CommonName, "WFCases")))
                {
                    return true;
                }
            }

            return false;
        }

        public override List<CommandActionItem> GetItems()
        {
            // Returns null when the command is hidden or the field value is empty.
            if (CanExecute())
                return GetWFCases();
            return null;
        }

        private List<CommandActionItem> GetWFCases()
        {
            try
            {
                var wfcases = GetFieldValue();
                if (!string.IsNullOrEmpty(wfcases))
                {
                    Dictionary<int, string> targets = new Dictionary<int, string>();

                    // Entries are separated by semicolons with the id before the first comma. For
                    // example, "12,Review;7,Approval" maps 12 to "Review" and 7 to "Approval".
                    foreach (var oneCase in wfcases?.Split(';') ?? [])
                    {
                        // Splits only at the first comma, so a case name may itself contain
                        // commas. An entry with no comma or a non-numeric id throws, and the catch
                        // below then returns null for the whole menu.
                        var splitAt = oneCase.IndexOf(',');
                        var caseId = oneCase.Substring(0, splitAt);
                        var caseName = oneCase.Substring(splitAt + 1);
                        // Indexer assignment means a repeated id keeps the last name.
                        targets[Convert.ToInt32(caseId)] = caseName;
                    }

                    if (targets.Count > 0)
                    {
                        List<CommandActionItem> items = new List<CommandActionItem>();
                        foreach (var oneCase in targets)
                        {
                            // A C# foreach gives each iteration a fresh oneCase, so every item's
                            // lambda opens its own case id.
                            CommandActionItem item = new CommandActionItem() { IsEnabled = true, Header = oneCase.Value, CanExecute = () => { return true; }, Execute = () => { OpenBrowser(oneCase.Key); } };
                            items.Add(item);
                        }
                        return items;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error in GetWFCases()");
            }

            return null;
        }

        private void OpenBrowser(int caseId)
        {
            var wfPortaladdress = MainViewModel.MainSettingsProvider[Nornenia.Unify.Common.SettingsName.WFPortal];
            // The ws path is switched to the pro path before the trailing slash that may close it is removed.
            wfPortaladdress = wfPortaladdress?.Replace("/ws/", "/pro/");
            // Drops one trailing slash so the path appended below does not begin with a doubled
            // slash.
            wfPortaladdress = wfPortaladdress?.EndsWith("/") == true ? (wfPortaladdress.Substring(0, wfPortaladdress.Length - 1)) : wfPortaladdress;
            var urlToOpen = wfPortaladdress + "/15886BA3641F5369/" + "OpenCaseDetails.ivp" + "?" + "caseId" + "=" + caseId;

            // Setting Port to -1 makes UriBuilder leave any explicit port out of the resulting URL
            // string.
            var localUrl = new UriBuilder(urlToOpen) { Port = -1 };
            MainViewModel.OpenUrlInWFPortalOrExternal(localUrl.ToString());
        }


    }
}
