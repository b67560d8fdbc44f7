/*
 * Builds an export package from the hierarchy element currently selected in the UI state and
 * writes it to a file the user picks. Initialize fills the selectable lists: Global-Site settings,
 * folder templates, document templates and search forms. Export reads those selections and the
 * check boxes, then collects folder structure, templates, element formats, localizations and
 * search forms into one PackageContents, step by step. It adds each referenced element format with
 * its localizations through the shared AddFormat and AddLocalization helpers. Most failures show a
 * message and return early, and the finally block then marks the run as failed using the caption
 * of the stage it reached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.API.WCF.NETFRAMEWORK;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.Service;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Resources;
using cyroRel.Common.WPF.Services;
using cyroRel.Common.WPF.UI;
using cyroRel.Common.WPF.UI.DynamicForm;
using cyroRel.Common.WPF.UIBase;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Resources;
using cyroRel.Utils;
using log4net;
using Prism.Services.Dialogs;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using ITreeItemProvider = cyroRel.API.ITreeItemProvider;
using MessageBoxResult = System.Windows.MessageBoxResult;
using HierarchyProviderOperationResult = cyroRel.API.HierarchyProviderOperationResult;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    /// <summary>
    /// View model behind the export dialog; the base class supplies the selection groups,
    /// processing state, message helpers and WebDav path lookup used throughout.
    /// </summary>
    public class ExportSettingsViewModel : SettingsViewModelBase
    {
        /// <summary>
        /// Cache of child ItemURIs per hierarchy ID, filled by GetChildren so repeated format
        /// lookups in the same hierarchy query the provider only once. Failed lookups are not
        /// stored.
        /// </summary>
        private readonly Dictionary<int, ItemURI[]> _folderChildren = new Dictionary<int, ItemURI[]>();
        /// <summary>
        /// Both values come from LoadAvailableFolderTemplates in Initialize; only the available
        /// subset is shown for selection.
        /// </summary>
        private List<FolderTemplate> _allFolderTemplates;
        private FolderTemplate[] _availableFolderTemplates;

        public ExportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance)
            : base(provider, UIStateInstance)
        {
            // The XML option is hidden and set to false here, so Export takes the binary save path
            // unless XmlFormat is set elsewhere.
            XmlFormatVisibility = Visibility.Collapsed;
            XmlFormat = false;
        }

        public override string Button_Action_Text
        {
            get {return Localization.Button_Export;}
        }

        /// <summary>
        /// Logger named after the declaring type's full name, shared by the instance and the static
        /// save helpers.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName);

        public override DelegateCommand Button_Action
        {
            // A new command is built on each read; it can run only while no processing is shown,
            // which blocks a second export from starting during a running one.
            get { return new DelegateCommand(async () => {await Export();}, () => !IsProcessingVisible); }
        }

        /// <summary>
        /// Runs the four loading sections in order, updating ProcessingText before each. Any
        /// provider failure shows an error and throws, which ends the loading. Property changes on
        /// the selection groups are sent through DispatcherHelper.InvokeUi, and each group that
        /// ends up with entries gets all of them selected.
        /// </summary>
        public override async Task Initialize()
        {
            var itemUri = new ItemURI((string) _uiStateInstance.SelectedHierarchyElementItemURI);

            // Global-Site settings are offered only for an element of a global site that sits at
            // the first level of its ItemURI.
            bool isGlobalSite = _uiStateInstance.SelectedHierarchySiteType == Nornenia.Unify.Common.HierarchySiteType.GlobalSites
                && itemUri.GetLevelCount() == 1;
            DispatcherHelper.InvokeUi(() => GlobalSite.Enabled = isGlobalSite);

            //  GlobalSite

            if (GlobalSite.Enabled)
            {
                const string section = "Loading Global-Site attributes";
                const string caption = section;
                ProcessingText = caption + "...";

                int hierarchyId = itemUri.GetHierarchyIdOriginal();
                int siteId = itemUri.GetSiteIdOriginal();
                List<Setting> available = new List<Setting>();
                // Walks every SettingsName value and reads its SettingInfoAttribute through
                // reflection. Values without the attribute are skipped.
                foreach (SettingsName settingsName in Enum.GetValues(typeof(SettingsName)))
                {
                    var enumType = typeof(SettingsName);
                    var attributes = enumType.GetMember(settingsName.ToString()).FirstOrDefault(m => m.DeclaringType == enumType)
                        .GetCustomAttributes(typeof(SettingInfoAttribute), false);
                    if (attributes?.Any() != true)
                        continue;

                    foreach (SettingInfoAttribute attribute in attributes.OfType<SettingInfoAttribute>())
                    {
                        // Only settings declared as storable as a hierarchy-site property are
                        // fetched for the site.
                        if (!attribute.SettingsLevels.HasFlag(SettingsLevel.POSTGRE_SQL_TABLE_HIERARCHY_SITE_PROPERTY))
                            continue;

                        var task = await GetSiteSetting(settingsName, hierarchyId, siteId, itemUri);
                        var error = CheckAndShowErrorMessage(task, caption, () => $"get setting {settingsName}");
                        if (error != null)
                            throw new Exception(error);

                        // A fetched setting whose level is NONE or the hierarchy-property level is
                        // left out. The remaining settings in the list are the ones GetSiteSetting
                        // reports at another level.
                        if (task.Result.Level.HasAny(SettingsLevel.NONE, SettingsLevel.POSTGRE_SQL_TABLE_HIERARCHY_PROPERTY))
                            continue;

                        available.Add(task.Result);
                    }
                }

                if (available.Any())
                {
                    DispatcherHelper.InvokeUi(() => {
                        GlobalSite.AvailableVisuals = FormatSetting(available);
                        GlobalSite.SelectAll.Execute(null);
                    });
                }
            }

            //  Folder templates

            {
                const string section = "Loading folder templates";
                const string caption = section;
                ProcessingText = caption + "...";

                if (_uiStateInstance.SelectedHierarchyElement != null)
                {
                    // Folder templates are loaded for the site of the selected element. When no
                    // element object is selected, this section is skipped and both template fields
                    // stay null.
                    var ft = await LoadAvailableFolderTemplates(_uiStateInstance.SelectedHierarchyElement.SiteId);
                    _allFolderTemplates = ft.Item1;
                    _availableFolderTemplates = ft.Item2;
                    if (_availableFolderTemplates.Any())
                    {
                        DispatcherHelper.InvokeUi(() => {
                            FolderTemplates.AvailableVisuals = FormatFolderTemplates(_availableFolderTemplates);
                            FolderTemplates.Enabled = FolderTemplates.HasAvailable;
                            if (FolderTemplates.Enabled)
                                FolderTemplates.SelectAll.Execute(null);
                        });
                    }
                }
            }

            //  Document templates

            {
                const string section = "Loading document templates";
                const string caption = section;
                ProcessingText = caption + "...";

                // The WebDav path of the current element is the root that ToFullDocTemplate cuts
                // from each template path to form its relative path.
                var rootPath = await GetWebDavPath((string) itemUri);
                if (rootPath == null)
                {
                    ShowError("Error getting the WebDav-Path of the current element", caption);
                    throw new Exception("Error getting the WebDav-Path of the current element");
                }

                var taskDt = await _provider.DocTemplate_FindAllAsync();
                if (taskDt.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    ShowError("Error fetching document templates", caption);
                    throw new Exception("Error fetching document templates");
                }

                // Passing true keeps templates stored at the current element and also those below
                // it; templates whose path cannot be parsed are dropped by IsValidPath. A null
                // result means ToFullDocTemplate already reported an error.
                var fullDocTemplates = await ToFullDocTemplate(taskDt.Result.Where(dt => IsValidPath(dt, itemUri, true)), rootPath, caption);
                if (fullDocTemplates == null)
                    throw new Exception();
                if (fullDocTemplates.Any())
                {
                    DispatcherHelper.InvokeUi(() => {
                        DocTemplates.AvailableVisuals = FormatDocTemplates(fullDocTemplates);
                        DocTemplates.Enabled = DocTemplates.HasAvailable;
                        if (DocTemplates.Enabled)
                            DocTemplates.SelectAll.Execute(null);
                    });
                }
            }

            {
                const string section = "Loading search forms";
                const string caption = section;
                ProcessingText = caption + "...";

                var taskSf = await _provider.Search_ListFormsInfoAsync();
                if (taskSf.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    ShowError("Error loading search forms", caption);
                    throw new Exception("Error loading search forms");
                }

                DispatcherHelper.InvokeUi(() => {
                    // A null result leaves AvailableVisuals null; each form starts with its check
                    // flag passed as false to the visual.
                    SearchForms.AvailableVisuals = taskSf.Result?.Select(a => SearchFormInfoSelectionVisual.Create(a, false));
                    SearchForms.Enabled = SearchForms.HasAvailable;
                    if (SearchForms.Enabled)
                        SearchForms.SelectAll.Execute(null);
                });
            }
        }

        /// <summary>
        /// Decides whether a document template belongs to the element given by parent. The template
        /// path is parsed with Eid cleared, then compared by ShortUrl; with includeChilds it also
        /// matches when parent reports the parsed URI as a child. Any exception, for example an
        /// unparsable path, is logged at info level and counts as no match.
        /// </summary>
        private bool IsValidPath(DocTemplate docTemplate, ItemURI parent, bool includeChilds)
        {
            try
            {
                var ut = new ItemURI(docTemplate.TemplatePath) {Eid = null};
                if (ut.ShortUrl == parent.ShortUrl)
                    return true;
                if (includeChilds && parent.IsChild(ut))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                _log.Info($"Skipping template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})", ex);
                return false;
            }
        }

        /// <summary>
        /// Turns template metadata into FullDocTemplate entries holding the document record and a
        /// path relative to rootPath. Templates with unparsable paths are skipped, but a missing
        /// WebDav path or a failed document fetch makes the whole result null, which Initialize
        /// treats as failure.
        /// </summary>
        private async Task<List<FullDocTemplate>> ToFullDocTemplate(IEnumerable<DocTemplate> docTemplates, string rootPath, string caption)
        {
            var result = new List<FullDocTemplate>();
            foreach (var docTemplate in docTemplates)
            {
                ItemURI docUri;
                try
                {
                    docUri = new ItemURI(docTemplate.TemplatePath);
                }
                catch (Exception ex)
                {
                    _log.Info($"Skipping template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})", ex);
                    continue;
                }

                // The callback logs and throws a wrapped exception, so any failure GetWebDavPath
                // reports through it leaves this method as an exception rather than as a null
                // path.
                var templatePath = await GetWebDavPath(docUri.ShortItemUrl, ex =>
                {
                    _log.Error($"Cannot get WebDav-Path from template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})", ex);
                    throw new Exception($"Cannot get WebDav-Path from template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})", ex);
                });
                if (templatePath == null)
                    return null;

                var docTask = await _provider.Document_GetByItemUriAsync((string) docUri);
                if (docTask.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    _log.Error($"Could not fetch document {docUri}. Error processing template {docTemplate.Name}", docTask.Exception);
                    ShowError($"Could not fetch document {docUri}. Error processing template {docTemplate.Name}", caption);
                    return null;
                }

                // RelativePath cuts the root length from the front, so the template path is
                // expected to start with rootPath. For example, root "/a/b" and template
                // "/a/b/t/x.docx" give "/t/x.docx".
                result.Add(new FullDocTemplate
                {
                    Metadata = docTemplate ,
                    Document = docTask.Result,
                    RelativePath = templatePath.Substring(rootPath.Length)
                });
            }
            return result;
        }

        /// <summary>
        /// Runs the export as a fixed series of stages, each guarded by its package flag. The
        /// caption variable follows the current stage so that errors and the final FAILED text name
        /// it. A stage that fails reports the error and returns; only a run that reaches
        /// SavePackage and succeeds hides the processing view itself.
        /// </summary>
        private async Task Export()
        {
            SetProcessingVisibleUI(true);

            string caption = "Exporting";

            // Maps a stage number on a scale of 0 to 8 to a percentage. Because i is a double, the
            // division is not truncated: step 4 gives 50, step 8 gives 100, and step 1.5 gives
            // 18.75, rounded to 19.
            Action<double> ProcessingStep = (i =>
            {
                // 9-stepper
                DispatcherHelper.InvokeUi(() => ProgressBarValue = (int)Math.Round(i * 100 / 8));
            });

            try
            {
                string suggestedFileName;
                // Without a selected element object, the file name is taken from the last segment
                // of the WebDav path of the selected ItemURI. If that lookup throws, the default
                // name "export" is used.
                if (_uiStateInstance.SelectedHierarchyElement == null)
                {
                    try
                    {
                        suggestedFileName = Path.GetFileName(await GetWebDavPath((string)_uiStateInstance.SelectedHierarchyElementItemURI));
                    }
                    catch
                    {
                        suggestedFileName = "export";
                    }
                }
                else
                    suggestedFileName = _uiStateInstance.SelectedHierarchyElement.WebDavName;

                var saveFileDialog = new SaveFileDialog {
                    FileName = suggestedFileName + ".iPP",
                    Filter = "cyroRelPackage documents|*.iPP"
                };
                // Cancelling the dialog returns before any work; the finally block still runs.
                if (saveFileDialog.ShowDialog() != true)
                    return;
                PackageFileName = saveFileDialog.FileName;

                ProcessingText = caption + "...";

                // Each Include flag is copied from its check box at this moment, so later stages
                // read the package and not the UI.
                var package = new PackageContents
                {
                    IncludeGlobalSite           = GlobalSite.Checked,
                    IncludeSubfolders           = SubFolders.Checked,
                    IncludeFolderAttributes     = FolderAttributes.Checked,
                    IncludeFormats              = Formats.Checked,
                    IncludeFormatsInSubfolders  = FormatsInSubFolders.Checked,
                    IncludeFolderTemplates      = FolderTemplates.Checked,
                    IncludeDocTemplates         = DocTemplates.Checked,
                    IncludeSearchForms          = SearchForms.Checked,
                };

                ProcessingStep(1);

                caption = "Exporting Global-Site attributes";
                if (package.IncludeGlobalSite)
                {
                    ProcessingText = caption + "...";
                    // The selected element object supplies the Global-Site name and format. This
                    // path reads it without checking for null.
                    var task = _uiStateInstance.SelectedHierarchyElement;
                    package.GlobalSiteSettings.Name = task.WebDavName;
                    if (task.FormatId > 0)
                    {
                        // AddFormat returns true on failure, so a true result ends the export
                        // here.
                        if (await AddFormat(package, task.FormatId, caption, "GlobalSite " + task.WebDavName.FormatValue(), false))
                        {
                            ShowError($"Failed to export element format #{task.FormatId} from Global-Site {task.WebDavName}", caption);
                            return;
                        }
                        package.GlobalSiteSettings.FormatCaption = package.Formats.Single(a => a.Id == task.FormatId).Caption;
                        package.GlobalSiteSettings.FormatId = task.FormatId;
                    }

                    ProcessingStep(1.5);

                    foreach (var setting in GlobalSite.SelectedVisuals)
                    {
                        // The settings list is created on the first selected setting, so with
                        // nothing selected it keeps whatever value the package gave it.
                        if (package.GlobalSiteSettings.Settings == null)
                            package.GlobalSiteSettings.Settings = new List<KeyValuePair<SettingsName, string>>();
                        package.GlobalSiteSettings.Settings.Add(setting.Kvp);
                    }
                }

                ProcessingStep(2);

                caption = "Exporting folder structure";
                if (package.IncludeSubfolders)
                {
                    ProcessingText = caption + "...";
                    try
                    {
                        package.FolderStructure = await _folderTemplateBuilder.CreateTemplateElement(_uiStateInstance.SelectedHierarchyElement);
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Failed to create a template from folder {_uiStateInstance.SelectedHierarchyElement.ItemUri}", ex);
                        ShowError($"Failed to create a template from folder " + _uiStateInstance.SelectedHierarchyElement.ItemUri, caption);
                        return;
                    }

                    // Every element in the built tree may reference a format.
                    // AddPrerequisiteFormats adds all missing ones and returns true if any failed,
                    // which stops the export.
                    if (await AddPrerequisiteFormats(package, package.FolderStructure, caption, "Formats for FolderStructure"))
                        return;
                }

                ProcessingStep(3);

                caption = "Exporting folder templates";
                if (package.IncludeFolderTemplates)
                {
                    ProcessingText = caption + "...";

                    var selectedFolderTemplates = FolderTemplates.SelectedVisuals.Select(a => a.Template).ToList();
                    // If any two selected templates share a name, the export stops with a warning
                    // that lists the names reported by TemplatesWithDuplicateName.
                    var duplicates = TemplatesWithDuplicateName(selectedFolderTemplates).ToArray();
                    if (duplicates.Any())
                    {
                        ShowWarning(
                            "Cannot export folder template with duplicate names." + Environment.NewLine + Environment.NewLine +
                            "Duplicates: " + duplicates.JoinNotNull(", "),
                            caption);
                        return;
                    }

                    package.FolderTemplates = selectedFolderTemplates ?? new List<FolderTemplate>();

                    // As with the folder structure, the formats used by each template's folder
                    // tree must be packaged, and the first template whose formats fail stops the
                    // export.
                    foreach (FolderTemplate template in package.FolderTemplates)
                        if (await AddPrerequisiteFormats(package, template.Folder, caption, "FolderTemplate " + template.Name.FormatValue()))
                            return;
                }

                ProcessingStep(4);

                caption = "Exporting document templates";
                if (package.IncludeDocTemplates)
                {
                    ProcessingText = caption + "...";

                    package.DocTemplates = new List<FullDocTemplate>();

                    // The current element must have a WebDav path before any template content is
                    // downloaded; otherwise the stage fails.
                    if (await GetWebDavPath((string) _uiStateInstance.SelectedHierarchyElementItemURI) == null)
                    {
                        _log.Error($"Could not get path for the current element {_uiStateInstance.SelectedHierarchyElementItemURI}");
                        ShowError($"Could not get path for the current element {_uiStateInstance.SelectedHierarchyElementItemURI}", caption);
                        return;
                    }

                    // The selected visuals carry the FullDocTemplate built in Initialize. Its
                    // Content is filled here from the downloaded document before it is added to
                    // the package.
                    foreach (var docTemplate in DocTemplates.SelectedVisuals.Select(ft => ft.Template))
                    {
                        var docUri = new ItemURI(docTemplate.Metadata.TemplatePath);
                        // The download result is used as a local file path: the bytes are read
                        // from that file into Content and the file is then deleted.
                        var docContent = await _provider.Document_DownloadAsync((string)docUri);
                        if (docContent.OperationResult != HierarchyProviderOperationResult.Success)
                        {
                            _log.Error($"Could not download content of document {docUri}. Error processing template {docTemplate.Metadata.Name}", docContent.Exception);
                            ShowError($"Could not download content of document {docUri}. Error processing template {docTemplate.Metadata.Name}", caption);
                            return;
                        }

                        try
                        {
                            using (var stream = File.Open(docContent.Result, FileMode.Open))
                            {
                                var data = new byte[stream.Length];
                                await stream.ReadAsync(data, 0, (int) stream.Length);
                                docTemplate.Content = data;
                            }

                            // A failed delete is only logged as a warning, since the content was
                            // already read; a read failure, by contrast, stops the export.
                            try {File.Delete(docContent.Result);}
                            catch (Exception ex) {_log.Warn("Could not delete temp-file "+docContent.Result, ex);}
                        }
                        catch (Exception ex)
                        {
                            _log.Error($"Could read downloaded content of document {docUri}. Error processing template {docTemplate.Metadata.Name}", ex);
                            ShowError($"Could read downloaded content of document {docUri}. Error processing template {docTemplate.Metadata.Name}", caption);
                            return;
                        }

                        package.DocTemplates.Add(docTemplate);
                    }
                }

                ProcessingStep(5);

                caption = "Exporting element formats";
                if (package.IncludeFormats)
                {
                    ProcessingText = caption + "...";

                    // Without the subfolder option, only the current element's format is added,
                    // and only when its ID is not zero and it is not already in the package. Its
                    // localizations are added right after it.
                    if (package.IncludeFormatsInSubfolders == false)
                    {
                        //  export only the current element format

                        if (_uiStateInstance.SelectedElementFormat.Id != 0)
                        {
                            var ef = _uiStateInstance.SelectedElementFormat;
                            if (ef != null && !package.Formats.Exists(pkgef => pkgef.Id == ef.Id))
                            {
                                _log.Debug($"Adding current element format: {ef}");
                                package.Formats.Add(ef);

                                if (await AddLocalization(package, ef, caption, "Current ElementFormat"))
                                    return;
                            }
                        }
                    }
                    else
                    {
                        // With the subfolder option, every existing format that
                        // ListExistingElementFormats reports is added. A null list means that call
                        // failed, and the export stops.
                        var elementFormatInfos = await ListExistingElementFormats(caption, true);
                        if (elementFormatInfos == null)
                            return;

                        var currentIndex = 0;
                        int totalCount = elementFormatInfos.Count;

                        foreach (var elementFormatInfo in elementFormatInfos)
                        {
                            // The loop position is turned into a clamped percentage that feeds a
                            // fractional stage. For example, index 3 of 10 gives 30, so
                            // ProcessingStep(7.3) sets the bar to 91. With an empty list the loop
                            // does not run, so there is no division by zero.
                            int progress = (int)Math.Round((double)(100 * currentIndex++) / totalCount);
                            progress = Math.Max(0, Math.Min(100, progress));

                            ProcessingStep(7 + (progress / 100d));

                            // Format ID zero is skipped, and formats already in the package are
                            // not loaded twice.
                            if (elementFormatInfo.FormatId != 0 && !package.Formats.Exists(pkgef => pkgef.Id.Equals(elementFormatInfo.FormatId)))
                            {
                                if (await AddFormat(package, elementFormatInfo.FormatId, caption, "Existing ElementFormats", false)) return;
                            }
                        }
                    }
                }

                ProcessingStep(6);

                caption = "Exporting search forms";
                if (package.IncludeSearchForms)
                {
                    ProcessingText = caption + "...";

                    var selectedSearchForms = new List<FullSearchForm>();
                    // ExportSearchForms fills selectedSearchForms and returns a nullable error
                    // flag plus a flag for localization problems. Only a false error flag,
                    // together with either no localization problems or permission to ignore them,
                    // lets the stage store the forms.
                    var (hasErrors, searchLocErrors) = await ExportSearchForms(package, caption, selectedSearchForms);

                    // Showing the allow option gives the user a way to accept forms with
                    // unreadable labels on the next run.
                    if (searchLocErrors)
                        DispatcherHelper.InvokeUi(() =>
                            AllowInvalidLocalizationsVisibility = Visibility.Visible);

                    // A true flag means a form had no path. The forms are pruned from the
                    // selection and the flag is set to null, so the stage returns below without
                    // saving.
                    if (hasErrors == true)
                    {
                        RemoveSelectedSearchForm(a => !a.NoPath);
                        hasErrors = null;
                    }

                    // Localization or folder-path problems that are not allowed prune the affected
                    // forms and also stop the export before saving.
                    if (searchLocErrors && !AllowInvalidLocalizations)
                    {
                        RemoveSelectedSearchForm(a => a.InvalidLocalization?.Any() != true);
                        RemoveSelectedSearchForm(a => a.InvalidPath?.Any() != true);
                        hasErrors = null;
                    }

                    if (hasErrors == null)
                        return;

                    package.SearchForms = selectedSearchForms;
                }

                ProcessingStep(7);

                // XmlFormat is compared with true, so a null value counts as binary.
                caption = (XmlFormat == true ? "Saving XML package" : "Saving package");
                ProcessingText = caption + "...";
                if (!await SavePackage(PackageFileName, package, caption, XmlFormat == true))
                    return;

                ProcessingStep(8);
                // The short pause keeps the full progress bar visible before the processing view
                // is hidden.
                await Task.Delay(500);
                SetProcessingVisibleUI(false);

                ProcessingText = "Successfully exported";
            }
            catch (Exception ex)
            {
                LogAndShowError(() => "Failed to export", caption, ex);
            }
            finally
            {
                // The processing view is still visible here only when a stage returned early or an
                // exception was caught. The text then names the stage caption that was reached;
                // after success, only the bar is reset.
                if (IsProcessingVisible)
                {
                    ProcessingText = "FAILED: " + caption;
                    SetProcessingVisibleUI(false);
                }
                else
                    ProgressBarValue = 0;
            }

            // The dialog closes by itself only when Messages is null or empty; otherwise it stays
            // open so the collected messages can be read.
            if (Messages?.Any() != true)
                CloseOK();
        }

        /// <summary>
        /// Downloads each selected search form, resolves its WebDav path and packages the element
        /// formats behind its localized text fields. It returns null as the first value when a form
        /// download fails, and true when a form has no path or the user aborts on a prompt. The
        /// second value reports label or folder-path problems. Forms that hit a skipped problem in
        /// the path or localization checks are not added to selectedSearchForms.
        /// </summary>
        private async Task<(bool? hasErrors, bool hasLocErrors)> ExportSearchForms(PackageContents package, string caption, List<FullSearchForm> selectedSearchForms)
        {
            bool? hasErrors = false;
            bool hasLocErrors = false;

            // Once the user answers No to a kind of prompt, its flag is set and later prompts of
            // that kind are called with false as their last argument. Any answer other than Yes
            // then continues with the next form or field.
            bool ignoreNoPath = false;
            bool ignoreInvalidLocalizations = false;
            bool ignoreInvalidPath = false;

            var cancelInfo = Environment.NewLine + Environment.NewLine +
                             "Click Yes to abort the export." + Environment.NewLine +
                             "Click No to ignore all further messages.";

            var forms = SearchForms.SelectedVisuals.ToArray();
            for (int i = 0, formsLength = forms.Length; i < formsLength; i++)
            {
                SearchFormInfoSelectionVisual formVisual = forms[i];
                ProcessingText = $"Exporting form: {formVisual.Header} ({i + 1} of {forms.Length})";

                var taskForm = await _provider.Search_GetFormAsync(formVisual.FormID);
                if (taskForm.OperationResult != HierarchyProviderOperationResult.Success)
                {
                    LogAndShowError(() => $"Could not download search form '{formVisual.Header}' (#{formVisual.FormID})", caption, taskForm.Exception);
                    return (null, false);
                }

                var form = taskForm.Result;
                var fullSearchForm = new FullSearchForm { SearchForm = taskForm.Result };

                // Get search form path

                if (form.ItemURI != null)
                {
                    // A form linked to an element needs that element's path; when it cannot be
                    // found, the form is flagged with NoPath and the run is marked as having
                    // errors.
                    fullSearchForm.ItemUriPath = await GetWebDavPath(form.ItemURI);
                    if (fullSearchForm.ItemUriPath == null)
                    {
                        formVisual.NoPath = true;
                        hasErrors = true;

                        switch (LogAndShowErrorYesNoCancel(() =>
                                    "Could not get path for search form: " + form.Header.FormatValue() + Environment.NewLine + Environment.NewLine +
                                    $"Form ID: #{form.ID}{Environment.NewLine}" +
                                    "Form ItemURI: " + form.ItemURI.FormatValue() +
                                    cancelInfo,
                                caption, null, !ignoreNoPath).Item1)
                        {
                            case MessageBoxResult.None:
                            case MessageBoxResult.Cancel:
                                continue;
                            case MessageBoxResult.Yes:
                                return (hasErrors, hasLocErrors);
                            case MessageBoxResult.No:
                                ignoreNoPath = true;
                                continue;
                            default:
                                continue;
                        }
                    }
                }

                // The invalid markers are cleared first, so a form visual reused across export
                // attempts shows only the problems found in this run.
                formVisual.InvalidLocalization = null;
                formVisual.InvalidPath = null;

                // Search form localizations and element formats

                if (form.Attributes?.Any() == true)
                {
                    foreach (var field in form.Attributes)
                    {
                        // Only text fields with a positive localization ID whose label is not yet
                        // in the package need their owning format packaged.
                        if (field.SearchFormAttributeType != SearchFormAttributeType.TEXTFIELD)
                            continue;

                        var localizationId = field.LocalizationID;
                        if (localizationId <= 0)
                            continue;

                        if (FindLabelInfo(package, localizationId).Any())
                            continue;

                        var name = field.FieldName;
                        var commonName = field.FieldCommonName;
                        var scope = Environment.NewLine + Environment.NewLine +
                                    "It would not be possible to restore the search form field label!" + Environment.NewLine + Environment.NewLine +
                                    "Form: " + form.Header.FormatValue() + Environment.NewLine +
                                    $"FommID: #{form.ID}){Environment.NewLine}" +
                                    "Field: " + name.FormatValue() + Environment.NewLine +
                                    "Field common name: " + commonName.FormatValue() + Environment.NewLine +
                                    $"Field localization ID: #{localizationId}{Environment.NewLine}";

                        // The localization area names the element format that owns the label; a
                        // failed lookup marks the field as an invalid localization and moves on to
                        // the next field.
                        var areaTask = await _provider.Localization_GetAreaAsync(localizationId);
                        if (areaTask.OperationResult != HierarchyProviderOperationResult.Success)
                        {
                            formVisual.AddInvalidLocalization(commonName);
                            hasLocErrors = true;
                            LogAndShowWarn(() => $"Cannot find localization area for localizationId #{localizationId}.{scope}", caption, areaTask.Exception);
                            continue;
                        }

                        // An area that does not yield a format ID marks the form. When invalid
                        // localizations are allowed, the field is skipped without a prompt;
                        // otherwise the user is asked, and Yes aborts the export.
                        if (!TryGetFormatId(areaTask.Result, out int formatId))
                        {
                            AllowInvalidLocalizationsVisibility = System.Windows.Visibility.Visible;
                            formVisual.AddInvalidLocalization(commonName);
                            hasLocErrors = true;
                            if (AllowInvalidLocalizations)
                                continue;
                            Func<string> errorMessageFactory;
                            if (areaTask.Result == null)
                                errorMessageFactory = () =>
                                    "Cannot load element format: No localization area found for the localization ID specified in the form field." + cancelInfo + scope;
                            else
                                errorMessageFactory = () =>
                                    "Cannot read element format id from area " + areaTask.Result.FormatValue() + "." + cancelInfo + scope;

                            switch (LogAndShowWarnYesNoCancel(errorMessageFactory, caption, null, !ignoreInvalidLocalizations).Item1)
                            {
                                case MessageBoxResult.None:
                                case MessageBoxResult.Cancel:
                                    continue;
                                case MessageBoxResult.Yes:
                                    return (true, hasLocErrors);
                                case MessageBoxResult.No:
                                    ignoreInvalidLocalizations = true;
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        // The format is needed once, whether it is a main format or an additional
                        // one.
                        if (package.Formats.Concat(package.AdditionalFormats).Any(a => a.Id == formatId))
                            continue;

                        // The format goes into AdditionalFormats together with its localizations.
                        // The failure flag returned here is not checked, and a missing format only
                        // changes the wording of the scope text.
                        await AddFormat(package, formatId, caption, scope, true).ConfigureAwait(false);
                        var format = package.AdditionalFormats.FirstOrDefault(a => a.Id == formatId);
                        scope += format != null
                            ? $"ElementFormat {format.Caption.FormatValue()} (ID #{formatId}){Environment.NewLine}"
                            : $"ElementFormat ID #{formatId}{Environment.NewLine}";
                        var folderPathError = (path: (string)null, exception: (Exception)null);
                        // Records the WebDav folder of the format's hierarchy and site so that it
                        // can be mapped again on import. The callback keeps the last message and
                        // exception for the prompt below.
                        if (!await SaveFolderPath(package.FolderPaths, format, (m, e) => folderPathError = (m, e)))
                        {
                            AllowInvalidLocalizationsVisibility = System.Windows.Visibility.Visible;
                            formVisual.AddInvalidPath(commonName);
                            hasLocErrors = true;
                            if (AllowInvalidLocalizations)
                                continue;
                            Func<string> errorMessageFactory = () => string.IsNullOrEmpty(folderPathError.path) ?
                                $"Cannot get WebDavPath for format."+cancelInfo + scope :
                                $"Cannot get WebDavPath for format: " + folderPathError.path + cancelInfo + scope;

                            switch (LogAndShowWarnYesNoCancel(errorMessageFactory, caption, folderPathError.exception, !ignoreInvalidPath).Item1)
                            {
                                case MessageBoxResult.None:
                                case MessageBoxResult.Cancel:
                                    continue;
                                case MessageBoxResult.Yes:
                                    return (true, hasLocErrors);
                                case MessageBoxResult.No:
                                    ignoreInvalidPath = true;
                                    continue;
                                default:
                                    continue;
                            }
                        }
                    }
                }

                selectedSearchForms.Add(fullSearchForm);
            }

            return (hasErrors, hasLocErrors);
        }

        /// <summary>
        /// Adds a folder path entry for the format's site and hierarchy pair, at most once per
        /// pair. A null format or an existing pair counts as success; false means
        /// CalculateFolderPath could not find the path.
        /// </summary>
        private async Task<bool> SaveFolderPath(List<FolderPath> folderPaths, ElementFormat format, Action<string, Exception> error = null)
        {
            if (format == null)
            {
                return true;
            }

            if (folderPaths.Any(a => a.SiteId == format.SiteId && a.HieraryhId == format.HierarchyId))
            {
                return true;
            }
            var path = await CalculateFolderPath(format, error);
            if (path == null)
            {
                return false;
            }
            folderPaths.Add(path);
            return true;
        }

        /// <summary>
        /// Finds the first child of the format's hierarchy whose hierarchy and site IDs match the
        /// format, then returns that element's WebDav path. It returns null when the children
        /// cannot be fetched, no child matches, or the path is null or empty; each of these is
        /// reported through the error callback.
        /// </summary>
        private async Task<FolderPath> CalculateFolderPath(ElementFormat format, Action<string, Exception> error)
        {
            var formatHierarchyUri = new ItemURI(format.HierarchyId);
            var allElements = await GetChildren(format.HierarchyId, error).ConfigureAwait(false);
            if (allElements == null)
            {
                return null;
            }

            var matching = allElements.Where(a => a.HierarchyID == format.HierarchyId && a.GetSiteIdOriginal() == format.SiteId).ToArray();
            if (matching.Length == 0)
            {
                error?.Invoke($"Cannot find child element for hierarchy #{format.HierarchyId} and site #{format.SiteId}.", null);
                return null;
            }

            var myItemUri =  matching.First().ToString();
            var path = await GetWebDavPath(myItemUri, ex => {
                error?.Invoke("Cannot get WebDavName from " + myItemUri.FormatValue(), ex);
            }).ConfigureAwait(false);
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var result = new FolderPath{SiteId = format.SiteId, HieraryhId = format.HierarchyId, WebDavPath = path};

            return result;
        }

        /// <summary>
        /// Returns the cached children of a hierarchy, or fetches its children with links and
        /// caches the ItemURIs. On a provider failure it reports through the callback and returns
        /// null without caching.
        /// </summary>
        private async Task<ItemURI[]> GetChildren(int hierarchyId, Action<string, Exception> error)
        {
            if (_folderChildren.TryGetValue(hierarchyId, out var c))
                return c;

            var itemUri = new ItemURI(hierarchyId);
            var tbTask = await _provider.TreeItem_GetChildsWithLinksAsync((string) itemUri).ConfigureAwait(false);
            if (tbTask.OperationResult != HierarchyProviderOperationResult.Success)
            {
                error?.Invoke($"Cannot fetch elements for hierarchy #{hierarchyId}. ItemURI={itemUri.FormatValue()}", tbTask.Exception);
                return null;
            }

            c = tbTask.Result.Select(a => new ItemURI(a.ItemURI)).ToArray();

            _folderChildren[hierarchyId] = c;

            return c;
        }

        /// <summary>
        /// Reads a format ID from an area named "EF-" plus a number, matching the area name built
        /// in AddLocalization. The prefix test ignores case, so "ef-7" gives 7 and "EF-42" gives
        /// 42. A null area, a missing prefix or a failed parse sets the ID to -1 and returns false;
        /// a parse failure is also logged.
        /// </summary>
        private bool TryGetFormatId(string area, out int formatId)
        {
            if ((area ?? "").StartsWith("EF-", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    formatId = Int32.Parse(area.Substring(3));
                    return true;
                }
                catch (Exception ex)
                {
                    _log.Error($"Cannot parse format Id from area {area.FormatValue()}", ex);
                }
            }

            formatId = -1;
            return false;
        }

        /// <summary>
        /// Walks an element tree depth-first and adds every referenced format that is missing from
        /// pkg.Formats. It keeps visiting all children after a failure, so each missing format is
        /// tried and reported, and it returns true if any addition failed.
        /// </summary>
        private async Task<bool> AddPrerequisiteFormats(PackageContents pkg, HierarchyElementRecursive element, string caption, string scope)
        {
            bool failed = false;

            if (element.FormatId > 0)
            {
                // Only pkg.Formats is checked here; a format held only in AdditionalFormats is
                // still loaded again as a main format.
                var format = pkg.Formats.SingleOrDefault(f => f.Id == element.FormatId);
                if (format == null)
                    failed = await AddFormat(pkg, element.FormatId, caption, scope + ", Element " + element.WebDavName.FormatValue());
            }

            foreach (var child in element.Children)
            {
                var failedHere = await AddPrerequisiteFormats(pkg, child, caption, scope + ", Element " + child.WebDavName.FormatValue());
                failed = failed || failedHere;
            }

            return failed;
        }

        /// <summary>
        /// Loads a format into either the main or the additional list, then adds its localizations.
        /// The return value is true on failure: a format already in the target list returns false
        /// without a call, and a failed load shows an error and returns true.
        /// </summary>
        private async Task<bool> AddFormat(PackageContents pkg, int formatId, string caption, string scope, bool asAdditionalFormat = false)
        {
            var formats = asAdditionalFormat ? pkg.AdditionalFormats : pkg.Formats;
            if (formats.Any(a => a.Id == formatId))
                return false;

            var task = await _provider.ElementFormat_GetByIdAsync(formatId).ConfigureAwait(false);
            if (task.OperationResult == HierarchyProviderOperationResult.Success)
            {
                _log.Debug($"{scope}: Loaded element format #{formatId}: {task.Result}", task.Exception);
                formats.Add(task.Result);
                return await AddLocalization(pkg, task.Result, caption, scope);
            }

            _log.Error($"{scope}: Cannot load element format #{formatId}", task.Exception);
            ShowError($"Cannot load element format #{formatId}{Environment.NewLine}{scope}", caption);
            return true;
        }

        /// <summary>
        /// Collects, for every supported culture, the non-empty localization values of the format's
        /// "EF-" area whose IDs the format's field map knows, and stores them under the format ID.
        /// A culture that fails to load is left out of the map and marks the result as failed, but
        /// only the first such failure is shown to the user.
        /// </summary>
        private async Task<bool> AddLocalization(PackageContents pkg, ElementFormat format, string caption, string scope)
        {
            if (pkg == null) throw new ArgumentNullException(nameof(pkg));
            // The localization map must exist before any format is added, since every loaded
            // format writes its labels into it.
            if (pkg.Localizations == null) throw new ArgumentNullException(nameof(format), $"{nameof(pkg)}.{nameof(pkg.Localizations)} cannot be null");
            if (format == null) throw new ArgumentNullException(nameof(format));

            var locAreaId = $"EF-{format.Id}";
            var loc = new Dictionary<string, List<LocalizationValue>>();
            var locIdMap = new FieldToLocIdMap(format);

            bool failed = false;
            foreach (var language in SupportedCultures.All)
            {
                var scope0 = scope + ", Localization " + language;
                var currentTask = await _provider.Localization_GetAllAsync(locAreaId, language, false);
                if (currentTask.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    var check = currentTask.Result.Where(a => !string.IsNullOrEmpty(a.Value)).Where(a => locIdMap.HasLocId(a.Id)).ToList();
                    _log.Debug($"{scope0}: Added localizations for {language} and format #{format.Id}");
                    loc.Add(language, check);
                    continue;
                }

                _log.Error($"{scope0}: Cannot get localizations for {language} and format #{format.Id}", currentTask.Exception);
                if (!failed)
                    ShowError($"Cannot get localizations for {language} and format #{format.Id}{Environment.NewLine}{scope0}", caption);
                failed = true;
            }

            pkg.Localizations.Add(format.Id, loc);

            return failed;
        }

        /// <summary>
        /// Opens the target with FileMode.Create, so an existing file is replaced. Any exception
        /// during opening or serializing is logged and shown, and false tells Export to stop before
        /// reporting success.
        /// </summary>
        private async Task<bool> SavePackage(string packageFilename, PackageContents package, string caption, bool xmlFormat)
        {
            try
            {
                using (var stream = File.Open(packageFilename, FileMode.Create))
                {
                    if (xmlFormat)
                        SaveXml(stream, package, packageFilename);
                    else
                        await SaveBinary(stream, package, packageFilename);
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot serialize export package {packageFilename.FormatValue()}", ex);
                ShowError($"Error while writing export package {packageFilename.FormatValue()}", caption);
                return false;
            }
        }

        /// <summary>
        /// Serializes the whole package into one byte array and writes it to the open stream in a
        /// single call.
        /// </summary>
        private static async Task SaveBinary(Stream stream, PackageContents package, string packageFile)
        {
            _log.Debug($"Saving package to {packageFile.FormatValue()} in binary format.");
            var xml = Storage.SerializeByte(package);
            await stream.WriteAsync(xml, 0, xml.Length);
            _log.Info($"Saved package to {packageFile.FormatValue()} in binary format.");
        }

        /// <summary>
        /// Serializes the package into the open stream as UTF-8 text through the storage helper.
        /// </summary>
        private static void SaveXml(Stream stream, PackageContents package, string packageFile)
        {
            _log.Debug($"Saving package to {packageFile.FormatValue()} in XML format.");
            Storage.SerializeDCS(package, stream, Encoding.UTF8, true);
            _log.Info($"Saved package to {packageFile.FormatValue()} in XML format.");
        }
    }
}
