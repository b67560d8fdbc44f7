/*
 * Builds an export package from the selected hierarchy element and writes it to a file the user
 * picks. Initialize fills the selectable lists for Global-Site settings, folder templates,
 * document templates and search forms, and throws to stop loading when a required lookup fails.
 * Export then reads the checked options into a PackageContents and runs each enabled section in a
 * fixed order, updating the progress bar as it goes. Every section that references an element
 * format pulls it in through AddFormat, which also adds the format's localizations. The package is
 * then saved as binary or XML, and a failed section stops the export and marks the processing text
 * as failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Common.DocTemplates;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Resources;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    public class ExportSettingsViewModel : SettingsViewModelBase
    {
        public override string Button_Action_Text => WPF.Localization.Button_Export;

        /// <summary>
        /// The command can only run while no export is in progress. Export itself turns the
        /// processing view on and off, so this gate blocks a second concurrent run.
        /// </summary>
        public override DelegateCommand Button_Action => new DelegateCommand
            (
                async () => await Export(),
                () => !IsProcessingVisible
            );

        /// <summary>
        /// Caches the child item URIs of each hierarchy id, filled by GetChildren, so that many
        /// search-form fields that point to the same hierarchy trigger only one tree request per
        /// export view model.
        /// </summary>
        private readonly Dictionary<int, ItemURI[]> _folderChildren = new Dictionary<int, ItemURI[]>();
        private static readonly ILogger _log = Log.ForContext<ExportSettingsViewModel>();

        public ExportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance)
            : base(provider, UIStateInstance)
        {
            // The XML option is hidden and turned off, so Export saves in binary unless XmlFormat
            // is set to true elsewhere.
            XmlFormatVisibility = Visibility.Collapsed;
            XmlFormat = false;
        }

        /// <summary>
        /// Loads the option lists in sequence, each one under its own processing text. Global-Site
        /// settings load only for a global site, and folder templates only when the target is not a
        /// flat AU. Document templates and search forms always load. Any of these steps can throw,
        /// which stops the steps after it.
        /// </summary>
        public override async Task Initialize()
        {
            DispatcherHelper.InvokeUi(() => GlobalSite.Enabled = SelectedTarget.IsGlobalSite.GetValueOrDefault());

            if (GlobalSite.Enabled)
            {
                string caption = "Loading Global-Site attributes";
                ProcessingText = $"{caption}...";
                await Initialize_GlobalSite(caption, SelectedTarget.ItemURI).ConfigureAwait(false);
            }

            if (!SelectedTarget.IsFlatAU.GetValueOrDefault())
            {
                string caption = "Loading folder templates";
                ProcessingText = $"{caption}...";
                await Initialize_AvailableFolderTemplates(SelectedTarget).ConfigureAwait(false);
            }

            {
                string caption = "Loading document templates";
                ProcessingText = $"{caption}...";
                await Initialize_DocTemplates(caption, SelectedTarget.ItemURI).ConfigureAwait(false);
            }

            {
                string caption = "Loading search forms";
                ProcessingText = $"{caption}...";
                await Initialize_SearchForms(caption).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Collects the settings that are set explicitly on the site. Each SettingsName enum member
        /// is checked by reflection for a SettingInfoAttribute whose levels include Site. Only
        /// those settings are fetched, and only results whose level is neither Default nor
        /// Inherited are kept.
        /// </summary>
        private async Task Initialize_GlobalSite(string caption, ItemURI itemUri)
        {
            var hierarchyId = itemUri.GetHierarchyIdOriginal();
            var siteId = itemUri.GetSiteIdOriginal();

            var available = new List<Setting>();
            foreach (SettingsName settingsName in Enum.GetValues(typeof(SettingsName)))
            {
                // GetMember on the enum type returns the field for this enum value. Filtering by
                // DeclaringType picks the member declared on the enum itself.
                var enumType = typeof (SettingsName);
                var attrs = enumType.GetMember(settingsName.ToString())
                              .FirstOrDefault(m => m.DeclaringType == enumType)
                              .GetCustomAttributes(typeof (SettingInfoAttribute), false);
                if (attrs?.Any() ?? false)
                {
                    foreach (SettingInfoAttribute attr in attrs.OfType<SettingInfoAttribute>())
                    {
                        // Flag test: the Site bit must be set in SettingsLevels, so an attribute
                        // marked Site together with other levels also qualifies.
                        if ((attr.SettingsLevels & SettingsLevel.Site) == SettingsLevel.Site)
                        {
                            var siteSettingResult = await GetSiteSetting(settingsName, hierarchyId, siteId, itemUri);
                            {
                                // CheckAndShowErrorMessage returns a message only on failure.
                                // Throwing then stops the whole initialization, so a partly loaded
                                // setting list is never shown.
                                string errorMessage = CheckAndShowErrorMessage(siteSettingResult, caption, () => $@"get setting {settingsName}");
                                if (errorMessage != null)
                                    throw new Exception(errorMessage);
                            }
                            // Default and Inherited values come from above the site, so they are
                            // left out and only the site's own overrides can be exported.
                            if (!siteSettingResult.Result.Level.HasAny(SettingsLevel.Default, SettingsLevel.Inherited))
                                available.Add(siteSettingResult.Result);
                        }
                    }
                }
            }
            // The list is set and all items are pre-selected only when something was found. With
            // no site-level overrides, the Global-Site list keeps its previous state.
            if (available.Any())
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    GlobalSite.AvailableVisuals = FormatSetting(available);
                    GlobalSite.SelectAll.Execute(null);
                });
            }
        }

        /// <summary>
        /// Resolves the element's WebDav root path, loads every document template, keeps those
        /// stored at or below the element, and turns them into FullDocTemplate entries for the
        /// list. A missing root path, a failed template query or a null result from
        /// ToFullDocTemplate all throw and end initialization.
        /// </summary>
        private async Task Initialize_DocTemplates(string caption, ItemURI itemUri)
        {
            var rootPath = await GetWebDavPath(itemUri);
            if (rootPath == null)
            {
                Show.Error("Error getting the WebDav-Path of the current element", caption);
                throw new Exception("Error getting the WebDav-Path of the current element");
            }

            var docTemplInfo = await _provider.DocTemplate_FindAllAsync();
            if (docTemplInfo.IsFailure)
            {
                Show.Error("Error fetching document templates", caption);
                throw new Exception("Error fetching document templates");
            }
            var fullDocTemplates = await ToFullDocTemplate(
                docTemplInfo.Result.Where(dt => IsValidPath(dt, itemUri, true)),
                rootPath,
                caption);
            // ToFullDocTemplate has already shown its own error when it returns null, so a plain
            // exception is enough to stop the remaining loading steps.
            if (fullDocTemplates == null)
                throw new Exception();
            if (fullDocTemplates.Any())
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    DocTemplates.AvailableVisuals = FormatDocTemplates(fullDocTemplates);
                    // Enabled follows HasAvailable, and selecting all only happens when the
                    // section is enabled.
                    DocTemplates.Enabled = DocTemplates.HasAvailable;
                    if (DocTemplates.Enabled)
                        DocTemplates.SelectAll.Execute(null);
                });
            }
        }

        /// <summary>
        /// Decides whether a template belongs to the parent element. The template path is parsed
        /// into an ItemURI with its Eid cleared, so the comparison uses the containing location. It
        /// matches when the short URLs are equal, or, when includeChilds is set, when the path is a
        /// child of the parent.
        /// </summary>
        private bool IsValidPath(DocTemplate docTemplate, ItemURI parent, bool includeChilds)
        {
            try
            {
                var path = new ItemURI(docTemplate.TemplatePath) { Eid = null };
                if (path.ShortUrl == parent.ShortUrl)
                    return true;
                if (includeChilds && parent.IsChild(path))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                _log.Information(ex, "Skipping template #{TemplateId} {TemplateName} ({TemplateDescription})", docTemplate.Id, docTemplate.Name, docTemplate.Description);
                return false;
            }
        }

        /// <summary>
        /// For each template, resolves its WebDav path and fetches its document metadata.
        /// RelativePath is the template's WebDav path with the root prefix cut off. For example,
        /// root "/Proj" and template "/Proj/Tmpl/a.docx" give "/Tmpl/a.docx". The filter in
        /// Initialize_DocTemplates keeps only templates at or under the element, so their path is
        /// expected to begin with rootPath.
        /// </summary>
        private async Task<List<FullDocTemplate>> ToFullDocTemplate(IEnumerable<DocTemplate> docTemplates, string rootPath, string caption)
        {
            var result = new List<FullDocTemplate>();
            foreach (DocTemplate docTemplate in docTemplates)
            {
                ItemURI docUri;
                try
                {
                    docUri = new ItemURI(docTemplate.TemplatePath);
                }
                catch (Exception ex)
                {
                    _log.Information(ex, "Skipping template #{TemplateId} {TemplateName} ({TemplateDescription})", docTemplate.Id, docTemplate.Name, docTemplate.Description);
                    continue;
                }

                // The error callback rethrows with the template's id, name and description, so a
                // WebDav lookup exception reaches Initialize as a failure instead of a silent
                // skip.
                var templatePath = await GetWebDavPath(docUri.ShortItemUrl, ex =>
                {
                    _log.Error(ex, "Cannot get WebDav-Path from template #{TemplateId} {TemplateName} ({TemplateDescription})", docTemplate.Id, docTemplate.Name, docTemplate.Description);
                    throw new Exception($"Cannot get WebDav-Path from template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})", ex);
                });
                // A null path without an exception ends the conversion with null, which
                // Initialize_DocTemplates turns into a thrown exception.
                if (templatePath == null)
                    return null;
                var getDocTask = await _provider.Document_GetByItemUriAsync(docUri);
                if (getDocTask.IsFailure)
                {
                    _log.Error(getDocTask.Exception, "Could not fetch document {DocUri}. Error processing template {Template}", docUri, docTemplate.Name);
                    Show.Error($"Could not fetch document {docUri}. Error processing template {docTemplate.Name}", caption);
                    return null;
                }

                result.Add(new FullDocTemplate
                {
                    Metadata = docTemplate,
                    Document = getDocTask.Result,
                    RelativePath = templatePath.Substring(rootPath.Length)
                });
            }
            return result;
        }

        /// <summary>
        /// Runs the checked sections in order: Global-Site, folder structure, folder templates,
        /// document templates, formats, search forms, then save. Each section returns false after
        /// showing its own error, and the method then returns. Progress is reported as a step from
        /// 0 to 8 and mapped to percent as round(step*100/8). For example, step 3 gives 37.5, which
        /// rounds to 38 (.NET rounds halves to even), and step 1.5 gives 18.75, which rounds to 19.
        /// </summary>
        private async Task Export()
        {
            SetProcessingVisibleUI(true);
            // caption is updated before each section so that the catch block and the finally's
            // "FAILED:" text name the section that was running when the export stopped.
            string caption = "Exporting";
            Action<double> processingStep = i => DispatcherHelper.InvokeUi(() => ProgressBarValue = (int) Math.Round(i*100/8));
            try
            {
                // A null or empty name means the save dialog was cancelled. The method returns
                // with the processing view still on, so the finally block reports it like any
                // other early exit.
                string caption2 = await GetPackageFileName().ConfigureAwait(false);
                PackageFileName = caption2;
                if (String.IsNullOrEmpty(PackageFileName))
                    return;

                // The checkbox states are copied once into the package, and each later section
                // tests the package flags, not the UI.
                var package = new PackageContents
                {
                    IncludeGlobalSite = GlobalSite.Checked,
                    IncludeSubfolders = SubFolders.Checked,
                    IncludeFolderAttributes = FolderAttributes.Checked,
                    IncludeFormats = Formats.Checked,
                    IncludeFormatsInSubfolders = FormatsInSubFolders.Checked,
                    IncludeFolderTemplates = FolderTemplates.Checked,
                    IncludeDocTemplates = DocTemplates.Checked,
                    IncludeSearchForms = SearchForms.Checked
                };

                processingStep(1);

                if (package.IncludeGlobalSite)
                {
                    caption = caption2 = "Exporting Global-Site attributes";
                    ProcessingText = $"{caption2}...";
                    if (!await Export_GlobalSiteAttributes(caption, package, _uiStateInstance.SelectedHierarchyElement).ConfigureAwait(false))
                        return;
                    processingStep(1.5);
                    // Settings are appended only after the Global-Site format export succeeded.
                    // They come from the currently selected visuals in the Global-Site list.
                    Export_GlobalSiteSettings(package);
                }

                processingStep(2);

                if (package.IncludeSubfolders)
                {
                    caption = caption2 = "Exporting folder structure";
                    ProcessingText = $"{caption2}...";
                    if (!await Export_FolderStructure(caption, package, _uiStateInstance.SelectedHierarchyElement).ConfigureAwait(false))
                        return;
                }

                processingStep(3);

                if (package.IncludeFolderTemplates)
                {
                    caption = caption2 = "Exporting folder templates";
                    ProcessingText = $"{caption2}...";
                    if (!await Export_FolderTemplates(caption, package).ConfigureAwait(false))
                        return;
                }

                processingStep(4);

                if (package.IncludeDocTemplates)
                {
                    caption = caption2 = "Exporting document templates";
                    ProcessingText = $"{caption2}...";
                    if (!await Export_DocTemplates(caption, package).ConfigureAwait(false))
                        return;
                }

                processingStep(5);

                if (package.IncludeFormats)
                {
                    caption = caption2 = "Exporting element formats";
                    ProcessingText = $"{caption2}...";
                    // The formats section reports a fraction from 0 to 1 that is added to 5, so
                    // per-format progress moves the bar between steps 5 and 6. For example, 0.5
                    // gives 5.5, which maps to 69 percent.
                    if (!await Export_Formats(caption, package, i => processingStep(5+i)).ConfigureAwait(false))
                        return;
                }

                processingStep(6);

                if (package.IncludeSearchForms)
                {
                    caption = caption2 = "Exporting search forms";
                    ProcessingText = $"{caption2}...";
                    if (!await Export_SearchForms(caption, package).ConfigureAwait(false))
                        return;
                }

                processingStep(7);

                // XmlFormat is compared with true, so both false and null choose the binary
                // format.
                caption = XmlFormat == true
                    ? "Saving XML package"
                    : "Saving package";
                ProcessingText = $"{caption}...";
                if (!await SavePackage(PackageFileName, package, caption, XmlFormat == true))
                    return;
                
                processingStep(8);
                // The brief delay lets the full progress bar show before the processing view is
                // hidden.
                await Task.Delay(500);

                // The processing view is hidden only on this success path. This lets the finally
                // block tell success from every early return or exception.
                SetProcessingVisibleUI(false);
                ProcessingText = "Successfully exported";
            }
            catch (Exception ex)
            {
                LogAndShow.Error(() => "Failed to export", caption, ex);
            }
            finally
            {
                if (IsProcessingVisible)
                {
                    ProcessingText = $"FAILED: {caption}";
                    SetProcessingVisibleUI(false);
                }
                else
                {
                    ProgressBarValue = 0;
                }
            }
            // Reached only after success or a caught exception, because the early returns leave
            // the method inside the try. The dialog closes on its own only when no messages were
            // collected.
            if (!(Messages?.Any() ?? false))
                DispatcherHelper.InvokeUi(CloseOK);
        }
        
        /// <summary>
        /// Suggests a file name from the selected element's WebDav name. If no element object is
        /// selected, it uses the last segment of the WebDav path of the selected item URI, and
        /// "export" when that lookup throws. It returns the chosen path, or null when the dialog is
        /// dismissed.
        /// </summary>
        private async Task<string> GetPackageFileName()
        {
            var filename = string.Empty;
            if (_uiStateInstance.SelectedHierarchyElement == null)
            {
                try
                {
                    filename = Path.GetFileName(await GetWebDavPath(_uiStateInstance.SelectedHierarchyElementItemURI));
                }
                catch
                {
                    filename = "export";
                }
            }
            else
            {
                filename = _uiStateInstance.SelectedHierarchyElement.WebDavName;
            }

            var dlg = new SaveFileDialog
            {
                FileName = $"{filename}.iPP",
                Filter = "cyroRelPackage documents|*.iPP"
            };

            bool? diag = dlg.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled, and GetValueOrDefault
            // treats both as cancel.
            if (!diag.GetValueOrDefault()) return null;
            return dlg.FileName;
        }

        /// <summary>
        /// Records the Global-Site name and, when it has a format (id &gt; 0), adds that format and
        /// stores its id and caption. AddFormat returns true on failure, so a true result here ends
        /// the export. After success, the format is looked up in package.Formats by id to copy its
        /// caption.
        /// </summary>
        private async Task<bool> Export_GlobalSiteAttributes(string caption, PackageContents package, HierarchyElement globalSite)
        {
            package.GlobalSiteSettings.Name = globalSite.WebDavName;
            if (globalSite.FormatId > 0)
            {
                if (await AddFormat(package, globalSite.FormatId, caption, $"GlobalSite {globalSite.WebDavName.FormatValue()}"))
                {
                    Show.Error($"Failed to export element format #{globalSite.FormatId} from Global-Site {globalSite.WebDavName}", caption);
                    return false;
                }
                package.GlobalSiteSettings.FormatCaption = package.Formats.Single(a => a.Id == globalSite.FormatId).Caption;
                package.GlobalSiteSettings.FormatId = globalSite.FormatId;
            }
            return true;
        }

        /// <summary>
        /// The settings list is created on the first selected item only, so with nothing selected
        /// Settings stays as it was.
        /// </summary>
        private void Export_GlobalSiteSettings(PackageContents package)
        {
            foreach (SettingsItemSelectionVisual visual in GlobalSite.SelectedVisuals)
            {
                if (package.GlobalSiteSettings.Settings == null)
                {
                    package.GlobalSiteSettings.Settings = new List<KeyValuePair<SettingsName, string>>();
                }
                package.GlobalSiteSettings.Settings.Add(visual.Kvp);
            }
        }

        /// <summary>
        /// Builds a recursive template of the selected element and then adds every element format
        /// it references. Template creation errors are logged, shown and returned as false. A true
        /// result from AddPrerequisiteFormats means a format or localization failed, which also
        /// yields false.
        /// </summary>
        private async Task<bool> Export_FolderStructure(string caption, PackageContents package, HierarchyElement selectedHierarchyElement)
        {
            try
            {
                package.FolderStructure = await _hierarchyElementRecursiveBuilder.CreateTemplateElement(selectedHierarchyElement);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Failed to create a template from folder {ElementUri}", selectedHierarchyElement.ItemUri);
                Show.Error($"Failed to create a template from folder {selectedHierarchyElement.ItemUri}", caption);
                return false;
            }
            if (await AddPrerequisiteFormats(package, package.FolderStructure, caption, "Formats for FolderStructure"))
                return false;
            return true;
        }

        /// <summary>
        /// Downloads the content of each selected document template and stores the bytes on the
        /// FullDocTemplate before adding it to the package. The element's WebDav path is checked
        /// first, and a null result stops the section.
        /// </summary>
        private async Task<bool> Export_DocTemplates(string caption, PackageContents package)
        {
            package.DocTemplates = new List<FullDocTemplate>();
            if (await GetWebDavPath(_uiStateInstance.SelectedHierarchyElementItemURI) == null)
            {
                _log.Error("Could not get path for the current element {ElementUri}", _uiStateInstance.SelectedHierarchyElementItemURI);
                Show.Error($"Could not get path for the current element {_uiStateInstance.SelectedHierarchyElementItemURI}", caption);
                return false;
            }
            foreach (FullDocTemplate dt in DocTemplates.SelectedVisuals.Select(ft => ft.Template))
            {
                var docUri = new ItemURI(dt.Metadata.TemplatePath);
                // On success the download's Result is used as a local file path. The file is read
                // completely into memory and then deleted.
                var docContent = await _provider.Document_DownloadAsync(docUri);
                if (docContent.IsFailure)
                {
                    _log.Error(docContent.Exception, "Could not download content of document {DocUri}. Error processing template {Template}", docUri, dt.Metadata.Name);
                    Show.Error($"Could not download content of document {docUri}. Error processing template {dt.Metadata.Name}", caption);
                    return false;
                }
                try
                {
                    using (var stream = File.Open(docContent.Result, FileMode.Open))
                    {
                        var data = new byte[stream.Length];
                        await stream.ReadAsync(data, 0, (int)stream.Length);
                        dt.Content = data;
                    }
                    try
                    {
                        // Failing to delete the temporary file only logs a warning, because the
                        // content has already been read into the template.
                        File.Delete(docContent.Result);
                    }
                    catch (Exception ex)
                    {
                        _log.Warning(ex, "Could not delete temp-file {Result}", docContent.Result);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Could read downloaded content of document {DocUri}. Error processing template {TemplateName}", docUri, dt.Metadata.Name);
                    Show.Error($"Could read downloaded content of document {docUri}. Error processing template {dt.Metadata.Name}", caption);
                    return false;
                }
                package.DocTemplates.Add(dt);
            }
            return true;
        }

        /// <summary>
        /// Without the subfolder option, only the format of the currently selected element is
        /// added, together with its localizations. With the option, every existing element format
        /// returned by ListExistingElementFormats is added through AddFormat, and progress is
        /// reported as a fraction of the list. For example, item 3 of 4 reports round(100*2/4)/100
        /// = 0.5.
        /// </summary>
        private async Task<bool> Export_Formats(string caption, PackageContents package, Action<double> processingStep)
        {
            if (!package.IncludeFormatsInSubfolders)
            {
                if (_uiStateInstance.SelectedElementFormat.Id != 0)
                {
                    var efi = _uiStateInstance.SelectedElementFormat;
                    if (efi != null && !package.Formats.Exists(pkgef => pkgef.Id == efi.Id))
                    {
                        _log.Debug("Adding current element format: {Format}", efi);
                        package.Formats.Add(efi);
                        if (await AddLocalization(package, efi, caption, "Current ElementFormat"))
                            return false;
                    }
                }
            }
            else
            {
                var allFormats = await ListExistingElementFormats(caption, true);
                if (allFormats == null)
                    return false;

                var currentIndex = 0;
                int totalCount = allFormats.Count;
                for(int i = 0; i < allFormats.Count; i++)
                {
                    var efi = allFormats[i];
                    ProcessingText = $"Exporting element format: {efi.Caption} ({i + 1} of {allFormats.Count})";
                    // currentIndex counts items already processed, so the first item reports 0 and
                    // the last reports (n-1)/n. The Min/Max pair keeps the value between 0 and 100
                    // percent.
                    processingStep(Math.Max(Math.Min((int)Math.Round((double)100 * currentIndex++ / totalCount), 100), 0) / 100d);

                    // A FormatId of 0 means the entry has no format. Formats already in the
                    // package are skipped, so each id is loaded at most once.
                    if (efi.FormatId != 0 && !package.Formats.Exists(pkgef => pkgef.Id.Equals(efi.FormatId)))
                    {
                        if (await AddFormat(package, efi.FormatId, caption, "Existing ElementFormats").ConfigureAwait(false))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the element tree depth-first and adds the format of every element that has one (id
        /// &gt; 0) and is not yet in the package. Errors are OR-ed together and the walk continues,
        /// so all failures are reported before true is returned.
        /// </summary>
        private async Task<bool> AddPrerequisiteFormats(PackageContents pkg, HierarchyElementRecursive element, string caption, string scope)
        {
            bool hasError = false;
            if (element.FormatId > 0 && pkg.Formats.SingleOrDefault(f => f.Id == element.FormatId) == null)
            {
                hasError = await AddFormat(pkg, element.FormatId, caption, $"{scope}, Element {element.WebDavName.FormatValue()}");
            }
            foreach (var child in element.Children)
            {
                // The child's scope string begins with the caller's scope, not the parent's
                // extended scope, so only one element name is appended at each level.
                var result = await AddPrerequisiteFormats(pkg, child, caption, $"{scope}, Element {child.WebDavName.FormatValue()}");
                hasError |= result;
            }
            return hasError;
        }

        /// <summary>
        /// Loads one element format by id into either Formats or AdditionalFormats and then adds
        /// its localizations. Returns true on failure and false on success. An id that is already
        /// in the chosen list is a no-op that returns false, so repeated calls for the same format
        /// are cheap.
        /// </summary>
        private async Task<bool> AddFormat(PackageContents pkg, int formatId, string caption, string scope, bool asAdditionalFormat = false)
        {
            // Only the chosen list is checked for duplicates, so the same id can sit in both lists
            // if the caller does not check the other one.
            var formats = asAdditionalFormat ? pkg.AdditionalFormats : pkg.Formats;
            if (formats.Any(a => a.Id == formatId))
                return false;

            var efiTask = await _provider.ElementFormat_GetByIdAsync(formatId).ConfigureAwait(false);
            if (efiTask.IsSuccess)
            {
                _log.Debug(efiTask.Exception, "{Scope}: Loaded element format #{FormatId}: {Result}", scope, formatId, efiTask.Result);
                formats.Add(efiTask.Result);
                return await AddLocalization(pkg, efiTask.Result, caption, scope);
            }
            _log.Error(efiTask.Exception, "{Scope}: Cannot load element format #{FormatId}", scope, formatId);
            Show.Error($"Cannot load element format #{formatId}{Environment.NewLine}{scope}", caption);
            return true;
        }

        /// <summary>
        /// Fetches the localization values in area "EF-{format id}" for each supported culture. It
        /// keeps only non-empty values whose id belongs to one of the format's fields according to
        /// FieldToLocIdMap, and stores them per language under the format id. A failed language is
        /// logged, and the first failure is also shown. The entry is still added with the languages
        /// that did succeed, and the return value is true if any language failed.
        /// </summary>
        private async Task<bool> AddLocalization(PackageContents pkg, ElementFormat format, string caption, string scope)
        {
            if (pkg == null)
                throw new ArgumentNullException(nameof(pkg));
            if (pkg.Localizations == null)
                throw new ArgumentNullException(nameof(format), $"{nameof(pkg)}.{nameof(pkg.Localizations)} cannot be null");
            if (format == null)
                throw new ArgumentNullException(nameof(format));

            // The same "EF-" prefix is what TryGetFormatId parses when a search form field refers
            // to a format through its localization area.
            var locAreaId = $"EF-{format.Id}";
            var loc = new Dictionary<string, List<LocalizationValue>>();
            var locIdMap = new FieldToLocIdMap(format);
            bool failed = false;
            foreach (string language in SupportedCultures.All)
            {
                var scope0 = scope + ", Localization " + language;
                var getAllTask = await _provider.Localization_GetAllAsync(locAreaId, language, false);
                if (getAllTask.IsSuccess)
                {
                    var locValues = getAllTask.Result
                        .Where(a => !string.IsNullOrEmpty(a.Value))
                        .Where(a => locIdMap.HasLocId(a.Id))
                        .ToList();
                    _log.Debug("{Scope}: Added localizations for {Lanugage} and format #{FormatId}", scope0, language, format.Id);
                    loc.Add(language, locValues);
                }
                else
                {
                    _log.Error(getAllTask.Exception, "{Scope}: Cannot get localizations for {Language} and format #{FormatId}", scope0, language, format.Id);
                    // Only the first failing language opens a dialog during this call. Later
                    // failures are only logged.
                    if (!failed)
                        Show.Error($"Cannot get localizations for {language} and format #{format.Id}{Environment.NewLine}{scope0}", caption);
                    failed = true;
                }
            }
            pkg.Localizations.Add(format.Id, loc);
            return failed;
        }

        /// <summary>
        /// FileMode.Create creates the file or overwrites an existing one. Any exception while
        /// writing is logged and shown, and false is returned so Export stops before reporting
        /// success.
        /// </summary>
        private async Task<bool> SavePackage(string packageFilename, PackageContents package, string caption, bool xmlFormat)
        {
            try
            {
                using (var stream = File.Open(packageFilename, FileMode.Create))
                {
                    if (xmlFormat)
                    {
                        SaveXml(stream, package, packageFilename);
                    }
                    else
                    {
                        await SaveBinary(stream, package, packageFilename);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Cannot serialize export package {PackageFile}", packageFilename);
                Show.Error($"Error while writing export package {packageFilename.FormatValue()}", caption);
                return false;
            }
        }

        /// <summary>
        /// The whole package is serialized into one byte array first, then written to the stream.
        /// </summary>
        private static async Task SaveBinary(Stream stream, PackageContents package, string packageFile)
        {
            _log.Debug("Saving package to {PackageFile} in binary format.", packageFile);
            var data = Storage.SerializeByte(package);
            await stream.WriteAsync(data, 0, data.Length);
            _log.Information("Saved package to {PackageFile} in binary format.", packageFile);
        }

        private static void SaveXml(Stream stream, PackageContents package, string packageFile)
        {
            _log.Debug("Saving package to {PackageFile} in XML format.", packageFile);

            // Writes the package with the DataContract-based serializer as UTF-8, directly into
            // the stream.
            Storage.SerializeDCS(package, stream, Encoding.UTF8, true);

            _log.Information("Saved package to {PackageFile} in XML format.", packageFile);
        }

        #region FolderTemplates

        /// <summary>
        /// Loads all folder templates and the subset available for the current hierarchy into the
        /// base-class fields. Only the available subset is shown and pre-selected.
        /// </summary>
        private async Task Initialize_AvailableFolderTemplates(HierarchyDetails currentHierarchy)
        {
            (_allFolderTemplates, _availableFolderTemplates) = await FolderTemplatesTools.LoadAvailableFolderTemplates(currentHierarchy, includeAll: false);

            if (_availableFolderTemplates.Any())
            {
                DispatcherHelper.InvokeUi(() =>
                {
                    FolderTemplates.AvailableVisuals = FolderTemplatesTools.FormatFolderTemplates(_availableFolderTemplates, currentHierarchy);
                    FolderTemplates.Enabled = FolderTemplates.HasAvailable;
                    if (FolderTemplates.Enabled)
                        FolderTemplates.SelectAll.Execute(null);
                });
            }
        }

        /// <summary>
        /// Exports the selected folder templates, and refuses to when two of them share a name. The
        /// duplicates are then flagged in the list and false is returned. Otherwise any earlier
        /// duplicate flags are cleared, and the formats used in each template's folder tree are
        /// added. The first template whose formats fail stops the section.
        /// </summary>
        private async Task<bool> Export_FolderTemplates(string caption, PackageContents package)
        {
            var selected = FolderTemplates.SelectedVisuals.Select(a => a.Template).ToList();

            var duplicates = FolderTemplatesTools.TemplatesWithDuplicateName(selected).ToArray();
            if (duplicates.Any())
            {
                LogAndShow.Warn(() => "Cannot export Folder Templates with duplicate names: " + duplicates.JoinNotNull(", "), caption);
                UpdateDuplicateFolderTemplateNames(duplicates);
                return false;
            }

            // Calling with no arguments passes an empty array, which clears every DupName flag
            // left over from an earlier failed attempt.
            UpdateDuplicateFolderTemplateNames();

            package.FolderTemplates = selected ?? new List<Common.FolderTemplates.FolderTemplate>();
            foreach (var t in package.FolderTemplates)
            {
                if (await AddPrerequisiteFormats(package, t.Folder, caption, $"FolderTemplate {t.Name.FormatValue()}"))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sets DupName only on items whose Exists is None, so a more specific existing reason is
        /// never overwritten. Items not in the list lose only a DupName flag, and other reasons
        /// stay.
        /// </summary>
        private void UpdateDuplicateFolderTemplateNames(params string[] duplicates)
        {
            foreach (var item in FolderTemplates.AvailableVisuals)
            {
                if (duplicates.Contains(item.Name))
                {
                    if (item.Exists == FolderTemplateExistsReasons.None)
                        item.Exists = FolderTemplateExistsReasons.DupName;
                }
                else if (item.Exists == FolderTemplateExistsReasons.DupName)
                {
                    item.Exists = FolderTemplateExistsReasons.None;
                }
            }
        }

        #endregion

        #region SearchForms

        /// <summary>
        /// Lists all search forms and shows them unselected at first, then selects all when any
        /// exist. A failed listing throws and stops initialization.
        /// </summary>
        private async Task Initialize_SearchForms(string caption)
        {
            var sfTask = await _provider.Search_ListFormsInfoAsync();
            if (sfTask.IsFailure)
            {
                Show.Error("Error loading search forms", caption);
                throw new Exception("Error loading search forms");
            }

            DispatcherHelper.InvokeUi(() =>
            {
                SearchForms.AvailableVisuals = sfTask.Result?.Select(a => SearchFormInfoSelectionVisual.Create(a, false));
                SearchForms.Enabled = SearchForms.HasAvailable;
                if (SearchForms.Enabled)
                    SearchForms.SelectAll.Execute(null);
            });
        }

        /// <summary>
        /// Runs the search-form export and decides whether the section succeeds. A null result
        /// (download failure) fails it. A true result means a form had no path or the user aborted,
        /// and it also fails after the selection is pruned with the NoPath predicate. Localization
        /// or path problems fail it unless AllowInvalidLocalizations is set. Only a false result
        /// without these conditions stores the forms in the package.
        /// </summary>
        private async Task<bool> Export_SearchForms(string caption, PackageContents package)
        {
            var selectedSearchForms = new List<FullSearchForm>();
            (bool? result, bool hasLocErrors) = await ExportSearchForms(package, caption, selectedSearchForms);
            if (hasLocErrors)
            {
                // Once any localization problem occurs, the option to allow invalid localizations
                // is made visible so the user can retry with it checked.
                DispatcherHelper.InvokeUi(() => AllowInvalidLocalizationsVisibility = Visibility.Visible);
            }
            if (result == true)
            {
                RemoveSelectedSearchForm(a => !a.NoPath);
                result = null;
            }
            if (hasLocErrors && !AllowInvalidLocalizations)
            {
                RemoveSelectedSearchForm(a => a.InvalidLocalization?.Any() != true);
                RemoveSelectedSearchForm(a => a.InvalidPath?.Any() != true);
                result = null;
            }
            if (!result.HasValue)
                return false;
            package.SearchForms = selectedSearchForms;
            return true;
        }

        /// <summary>
        /// Downloads each selected search form and checks its references. The form's ItemURI must
        /// resolve to a WebDav path. Each field attribute with a localization id must be covered by
        /// a format label already in the package. If it is not, the format named by the id's
        /// localization area is added as an additional format, and its folder path is recorded. The
        /// result tuple is (null, false) on a download error, (true, …) when the user aborts, and
        /// otherwise (true if any form lacked a path, hasLocErrors).
        /// </summary>
        private async Task<(bool? result, bool hasLocErrors)> ExportSearchForms(PackageContents package, string caption, List<FullSearchForm> selectedSearchForms)
        {
            bool hasErrors = false;
            bool hasLocErrors = false;

            var ignoreNoPath = false;
            var ignoreInvalidLocalizations = false;
            var ignoreInvalidPath = false;
            // Appended to every prompt. Yes aborts the whole export, and No sets the matching
            // ignore flag, which changes the last argument passed to later prompts of that kind.
            string cancelInfo = Environment.NewLine + Environment.NewLine
                                + "Click Yes to abort the export." + Environment.NewLine
                                + "Click No to ignore all further messages.";

            var forms = SearchForms.SelectedVisuals.ToArray();
            for (var i = 0; i < forms.Length; i++)
            {
                SearchFormInfoSelectionVisual formVisual = forms[i];
                ProcessingText = $"Exporting form: {formVisual.Header} ({i + 1} of {forms.Length})";
                var itemResult = await _provider.Search_GetFormAsync(formVisual.FormID);
                if (itemResult.IsFailure)
                {
                    LogAndShow.Error(() => $"Could not download search form '{formVisual.Header}' (#{formVisual.FormID})", caption, itemResult.Exception);
                    return (null, false);
                }
                var form = itemResult.Result;
                var fullSearchForm = new FullSearchForm {SearchForm = itemResult.Result};
                if (form.ItemURI != null)
                {
                    fullSearchForm.ItemUriPath = await GetWebDavPath(form.ItemURI);
                    if (fullSearchForm.ItemUriPath == null)
                    {
                        formVisual.NoPath = true;
                        hasErrors = true;
                        switch (LogAndShow.ErrorYesNoCancel(
                            () => $"Could not get path for search form: {form.Header.FormatValue()}"
                                + $"{Environment.NewLine}{Environment.NewLine}Form ID: #{form.ID}"
                                + $"{Environment.NewLine}Form ItemURI: {form.ItemURI.FormatValue()}"
                                + $"{cancelInfo}",
                            caption, null, !ignoreNoPath).Item1)
                        {
                            case MessageBoxResult.Yes:
                                // Abort
                                return (hasErrors, hasLocErrors);
                            case MessageBoxResult.No:
                                ignoreNoPath = true;
                                break;
                        }
                        // Skip the search form without path
                        continue;
                    }
                }
                // The per-form marks are reset before checking, so marks from an earlier attempt
                // do not carry over into this export.
                formVisual.InvalidLocalization = null;
                formVisual.InvalidPath = null;
                if (form.Attributes?.Any() ?? false)
                {
                    foreach (SearchFormAttribute attr in form.Attributes)
                    {
                        if (attr.SearchFormAttributeType == SearchFormAttributeType.FieldAttribute)
                        {
                            var localizationId = attr.LocalizationID;
                            if (localizationId > 0)
                            {
                                // A label already found in the package's formats needs no more
                                // work. Only field labels that nothing in the package can restore
                                // get the lookup below.
                                var attrInfos = SettingsViewModelBase.FindLabelInfo(package, localizationId);
                                if (!attrInfos.Any())
                                {
                                    var fieldLabel = attr.Caption;
                                    var commonName = attr.FieldCommonName;
                                    var scope = $@"{Environment.NewLine}{Environment.NewLine}It would not be possible to restore the search form field label!"
                                                + $@"{Environment.NewLine}{Environment.NewLine}Form: {form.Header.FormatValue()}"
                                                + $@"{Environment.NewLine}FommID: #{form.ID})"
                                                + $@"{Environment.NewLine}Field: {fieldLabel.FormatValue()}"
                                                + $@"{Environment.NewLine}Field common name: {commonName.FormatValue()}"
                                                + $@"{Environment.NewLine}Field localization ID: #{localizationId}"
                                                + $@"{Environment.NewLine}";
                                    // The area tells which element format owns the label. Its
                                    // "EF-{id}" name is parsed by TryGetFormatId.
                                    var areaTask = await _provider.Localization_GetAreaAsync(localizationId);
                                    if (areaTask.IsFailure)
                                    {
                                        formVisual.AddInvalidLocalization(commonName);
                                        hasLocErrors = true;
                                        LogAndShow.Warn(
                                            () => $@"Cannot find localization area for localizationId #{localizationId}.{scope}",
                                            caption,
                                            areaTask.Exception);
                                    }
                                    else
                                    {
                                        if (!TryGetFormatId(areaTask.Result, out int formatId))
                                        {
                                            AllowInvalidLocalizationsVisibility = Visibility.Visible;
                                            formVisual.AddInvalidLocalization(commonName);
                                            hasLocErrors = true;
                                            // With invalid localizations allowed, the field is
                                            // only marked, and the loop moves to the next
                                            // attribute without prompting.
                                            if (AllowInvalidLocalizations)
                                                continue;
                                            Func<string> msgFor = () =>
                                                areaTask.Result == null
                                                    ? "Cannot load element format: No localization area found for the localization ID specified in the form field."
                                                      + cancelInfo
                                                      + scope
                                                    : $@"Cannot read element format id from area {areaTask.Result.FormatValue()}.{cancelInfo}{scope}";
                                                
                                            switch (LogAndShow.WarnYesNoCancel(msgFor, caption, null, !ignoreInvalidLocalizations).Item1)
                                            {
                                                case MessageBoxResult.Yes:
                                                    // Abort
                                                    return (true, hasLocErrors);
                                                case MessageBoxResult.No:
                                                    ignoreInvalidLocalizations = true;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Both package lists are checked before loading, so a
                                            // format already exported for folders or another form
                                            // field is not fetched again.
                                            if (!package.Formats
                                                .Concat(package.AdditionalFormats)
                                                .Any(a => a.Id == formatId))
                                            {
                                                // The return value is not used. Success is found by
                                                // looking the format up in AdditionalFormats
                                                // afterwards, and only its presence decides whether
                                                // the caption can be named in the scope text.
                                                await AddFormat(package, formatId, caption, scope, true)
                                                    .ConfigureAwait(false);
                                                var format = package.AdditionalFormats.FirstOrDefault(a => a.Id == formatId);
                                                if (format != null)
                                                {
                                                    scope += $"ElementFormat {format.Caption.FormatValue()} (ID #{formatId}){Environment.NewLine}";
                                                }
                                                else
                                                {
                                                    scope += $"ElementFormat ID #{formatId}{Environment.NewLine}";
                                                }
                                                
                                                var folderPathError = (null as string, null as Exception);
                                                // The local tuple captures the message and exception
                                                // that CalculateFolderPath reports through the
                                                // callback, so the prompt can show the specific
                                                // reason.
                                                if (!await SaveFolderPath(package.FolderPaths, format, (m, e) => folderPathError = (m, e)))
                                                {
                                                    AllowInvalidLocalizationsVisibility = Visibility.Visible;
                                                    formVisual.AddInvalidPath(commonName);
                                                    hasLocErrors = true;

                                                    if (!AllowInvalidLocalizations)
                                                    {
                                                        Func<string> msgFor = string.IsNullOrEmpty(folderPathError.Item1)
                                                            ? (() => $@"Cannot get WebDavPath for format.{cancelInfo}{scope}")
                                                            : () => $@"Cannot get WebDavPath for format: {folderPathError.Item1}{cancelInfo}{scope}";

                                                        switch (LogAndShow.WarnYesNoCancel(msgFor, caption, folderPathError.Item2, !ignoreInvalidPath).Item1)
                                                        {
                                                            case MessageBoxResult.Yes:
                                                                // Abort
                                                                return (true, hasLocErrors);
                                                            case MessageBoxResult.No:
                                                                ignoreInvalidPath = true;
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                selectedSearchForms.Add(fullSearchForm);
            }
            return (hasErrors, hasLocErrors);
        }

        /// <summary>
        /// Records where a format's site lives, at most once per site and hierarchy. A null format
        /// (one that could not be loaded) counts as success, because there is nothing to record.
        /// Returns false only when the path cannot be calculated, and the reason is passed to
        /// error.
        /// </summary>
        private async Task<bool> SaveFolderPath(List<FolderPath> folderPaths, ElementFormat format, Action<string, Exception> error = null)
        {
            if (format == null)
                return true;
            
            if (folderPaths.Any(a => a.IsSameSiteAndHierarchy(format)))
                return true;
            var folderPath = await CalculateFolderPath(format, error);
            if (folderPath == null)
                return false;
            folderPaths.Add(folderPath);
            return true;
        }

        /// <summary>
        /// Finds the first child of the format's hierarchy whose hierarchy and original site id
        /// match the format. Its WebDav path then becomes the folder path. For example, a format
        /// with hierarchy 5 and site 12 uses the first child of hierarchy 5 that reports site 12.
        /// It returns null when the children cannot be fetched, none match, or the path is empty.
        /// </summary>
        private async Task<FolderPath> CalculateFolderPath(ElementFormat format, Action<string, Exception> error)
        {
            ItemURI current = new ItemURI(format.HierarchyId);
            ItemURI[] elements = await GetChildren(format.HierarchyId, error).ConfigureAwait(false);
            if (elements == null)
                return null;

            var matchElements = elements.Where(a => a.HierarchyID == format.HierarchyId
                                                    && a.GetSiteIdOriginal() == format.SiteId).ToArray();

            if (matchElements.Length == 0)
            {
                error?.Invoke($"Cannot find child element for hierarchy #{format.HierarchyId} and site #{format.SiteId}.", null);
                return null;
            }
            var myItemUri = matchElements.First().ToString();
            string webDavName = await GetWebDavPath(myItemUri, ex => error?.Invoke("Cannot get WebDavName from " + myItemUri.FormatValue(), ex)).ConfigureAwait(false);
            if (string.IsNullOrEmpty(webDavName))
                return null;
            return FolderPath.FromElementFormat(format, webDavName);
        }

        /// <summary>
        /// Returns the cached children when present. A failed fetch is reported through error and
        /// is not cached, so a later call for the same hierarchy tries again.
        /// </summary>
        private async Task<ItemURI[]> GetChildren(int hierarchyId, Action<string, Exception> error)
        {
            ItemURI[] elements;
            if (_folderChildren.TryGetValue(hierarchyId, out elements))
                return elements;
            var itemUri = new ItemURI(hierarchyId);
            var treeChildsTask = await _provider.TreeItem_GetChildsWithLinksAsync(itemUri).ConfigureAwait(false);
            if (treeChildsTask.IsFailure)
            {
                error?.Invoke($"Cannot fetch elements for hierarchy #{hierarchyId}. ItemURI={itemUri.FormatValue()}",
                              treeChildsTask.Exception);
                return null;
            }
            elements = treeChildsTask.Result.Select(a => new ItemURI(a.ItemURI)).ToArray();
            _folderChildren[hierarchyId] = elements;
            return elements;
        }

        /// <summary>
        /// Reads the format id from an area name such as "EF-42", giving 42. The prefix check
        /// ignores case, so "ef-42" works too. A null area, a different prefix or a non-numeric
        /// rest such as "EF-x" sets formatId to -1 and returns false, and only the parse failure is
        /// logged.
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
                    _log.Error(ex, "Cannot parse format Id from area {Area}", area);
                }
            }
            formatId = -1;
            return false;
        }

        #endregion
    }
}
