/*
 * Lets the user save one selected document, or one document version, to a file path chosen in a
 * save dialog. Execute checks the read right and takes the file name from WebDavName. For a
 * version URI it adds a version suffix. It then downloads through HierarchyProvider with
 * forceDownload set, and shows a message if the download fails. Visibility follows CanExecute
 * exactly.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents the DocumentSaveAsCommandAction
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentSaveAsCommandAction")]
    [ExportMetadata("Description", "Saves one document or one document version to an folder, which the user can decide.")]
    public class DocumentSaveAs : BaseCommand
    {
        #region Constants

        /// <summary>
        /// This is the same string as the export Name metadata, so other code can refer to the
        /// command without a literal.
        /// </summary>
        public const string CommandName = "DocumentSaveAsCommandAction";

        #endregion // Constants

        #region Overridden methods

        /// <summary>
        /// Saves the selected Document to a selected folder
        /// </summary>
        public override void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            // Even after CanExecute, a null or empty selection gives doc == null, which shows the
            // no-right message.
            HierarchyDocument doc = UIStateInstance.SelectedDocuments?.FirstOrDefault();
            if (doc == null || !HierarchyProvider.Security_IsAllowed(doc.ItemUri, Nornenia.Security.DocumentRights.IsReadOnly))
            {
                Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.IsReadOnly);
                return;
            }

            string fileName = doc.WebDavName;
            ItemURI itemUri = new ItemURI(doc.ItemUri);
            // EidVersion above zero marks a specific version. For WebDavName "Report.docx",
            // Version 3 and Extension ".docx", the name becomes "Report_v3.docx".
            if (itemUri.EidVersion > 0)
            {
                // user wants to download a document version
                fileName = $"{System.IO.Path.GetFileNameWithoutExtension(fileName)}" +
                           $"_v{doc.Version}" +
                           $"{doc.Extension}";
            }

            // With Extension ".pdf" the filter reads "(.pdf)|*.pdf|All(*.*)|*". ValidateNames
            // makes the dialog reject invalid file names.
            SaveFileDialog dlg = new SaveFileDialog()
            {
                FileName = fileName,
                DefaultExt = doc.Extension,
                Filter = $"({doc.Extension})|*{doc.Extension}|All(*.*)|*",
                ValidateNames = true
            };

            // ShowDialog returns a nullable bool. Only true, meaning the user confirmed, starts
            // the download; cancel does nothing.
            if (dlg.ShowDialog() == true)
            {
                // RunSync blocks the calling thread until the download to the chosen path has
                // finished or failed.
                var downloadResult = AsyncHelpers.RunSync(() => HierarchyProvider.Document_DownloadAsync(doc.ItemUri, dlg.FileName, forceDownload: true));
                if (downloadResult.IsFailure)
                {
                    CommonService.MessageBoxHelper.ShowFailure(Localization.Failure_DownloadDocument);
                }
            }
        }

        /// <summary>
        /// Returns true if it can execute, or false if not
        /// </summary>
        public override bool CanExecute()
        {
            // Exactly one selected document is required, and database sites are excluded.
            return HasUIStateInstance
                && UIStateInstance.SelectedHierarchySiteType != HierarchySiteType.Database
                && UIStateInstance.SelectedDocuments != null 
                && UIStateInstance.SelectedDocuments.Count == 1;
        }

        /// <summary>
        /// Determines whether this command should be visible.
        /// </summary>
        [SuppressMessage("Style", "IDE0022:Use expression body for methods", Justification = "Architecture view generation")]
        public override bool ShouldBeVisible()
        {
            return CanExecute();
        }
        
        #endregion // Overridden methods
    }
}
