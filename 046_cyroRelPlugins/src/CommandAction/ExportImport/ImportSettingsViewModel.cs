/*
 * Imports a previously exported package into the hierarchy, targeting the selected element or a
 * newly created global site. Initialize loads the package and the target's folder templates and
 * search forms, then shows each section on the UI thread. A section starts checked only when the
 * package contains it, so the user can only untick sections. Import then runs a fixed sequence:
 * global site and its settings, element formats, folder structure, folder templates, document
 * templates and search forms, returning at most failures. Package element format ids are mapped
 * once to target format ids in _formatMapping, and every later step reuses that mapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    public class ImportSettingsViewModel : SettingsViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImportSettingsViewModel));
        /// <summary>
        /// Element formats that already exist at the target, matched by element type and caption in
        /// CreateOrUpdateFormat. Each Import call resets this list, and it is filled only when no
        /// new global site is created, so formats for a fresh global site are always created.
        /// </summary>
        private List<ElementFormatInfo> _exitingTargetFormats;
        /// <summary>
        /// Records, for each package folder element carrying a format, the target format id
        /// assigned by VerifyFormats. MapToNew uses it to copy folder structures and templates with
        /// target ids. Each Import call resets it.
        /// </summary>
        private FormatMapper _formatMap;
        private PackageContents Package;
        /// <summary>
        /// The complete template list that SaveTemplates writes back, while
        /// _availableFolderTemplates is the subset used to test by name whether a template already
        /// exists. Both are replaced together by UpdateAvailableFolderTemplates.
        /// </summary>
        private List<FolderTemplate> _allFolderTemplates;
        /// <summary>
        /// Caches, per package folder path, the target folder path resolved through its WebDAV
        /// path, so MapFolderPath asks the provider only once for each source site and hierarchy
        /// pair.
        /// </summary>
        private readonly List<(FolderPath pkgFolderPath, FolderPath targetFolderPath)> _folderPathMap = new List<(FolderPath pkgFolderPath, FolderPath targetFolderPath)>();
        private FolderTemplate[] _availableFolderTemplates;
        private List<SearchFormInfo> _availableSearchForms;
        /// <summary>
        /// Maps package element format id to target element format id. Import does not reset it, so
        /// mappings from an earlier Import on the same view model are reused. Entries are only
        /// added after a TryGetValue miss, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<int, int> _formatMapping = new Dictionary<int, int>();

        public override string Button_Action_Text => Localization.Button_Import;

        /// <summary>
        /// Each read of the property builds a new command, and executing it awaits the full Import
        /// sequence.
        /// </summary>
        public override DelegateCommand Button_Action => new DelegateCommand(async () => { await Import(); });

        /// <summary>
        /// XmlFormat is null and its selector is hidden, so LoadPackage tries the binary format
        /// first and then falls back to XML.
        /// </summary>
        public ImportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance, string packageFilename)
            : base(provider, UIStateInstance)
        {
            PackageFileName = packageFilename;
            this.XmlFormatVisibility = Visibility.Collapsed;
            this.XmlFormat = null;
        }

        /// <summary>
        /// The provider calls happen before the UI block at the end, so the visuals are filled only
        /// after the package, templates and search forms are all loaded. A failure to load search
        /// forms shows an error and then throws.
        /// </summary>
        public override async Task Initialize()
        {
            string caption = "Loading package";
            ProcessingText = caption + "...";
            Package = await LoadPackage(PackageFileName, this.XmlFormat);
            // LoadPackage has already logged and shown the error, so the dialog just closes.
            if (Package == null)
            {
                DispatcherHelper.InvokeUi(CloseOK);
                return;
            }
            ProcessingText = null;

            if (_uiStateInstance.SelectedHierarchyElement != null)
            {
                caption = "Loading folder templates";
                ProcessingText = caption + "...";
                // When the package brings its own global site, the templates are loaded with a
                // null site id because the target site does not exist yet. ImportFolderTemplates
                // reloads them later for the real site.
                int? targetSiteId = Package.IncludeGlobalSite ? default(int?) : _uiStateInstance.SelectedHierarchyElement.SiteId;
                await UpdateAvailableFolderTemplates(targetSiteId);
            }

            caption = "Loading search forms";
            ProcessingText = caption + "...";

            var allSearchForms = await _provider.Search_ListFormsInfoAsync();
            if (allSearchForms.OperationResult != HierarchyProviderOperationResult.OK)
            {
                ShowError("Error loading search forms", caption);
                throw new Exception("Error loading search forms");
            }
            _availableSearchForms = allSearchForms.Result;

            // Widgets must be changed on the UI thread. Each section's Enabled follows its Checked
            // state, so a section missing from the package cannot be turned on. Template and form
            // sections are enabled only when there is at least one visual to choose.
            DispatcherHelper.InvokeUi(() =>
            {

                GlobalSite.Checked = Package.IncludeGlobalSite;
                GlobalSite.Enabled = GlobalSite.Checked;
                if (GlobalSite.Checked)
                {
                    GlobalSite.AvailableVisuals = FormatSetting(Package.GlobalSiteSettings.Settings);
                    GlobalSite.SelectAll.Execute(null);
                }

                // Folder attributes only make sense together with the folder structure, so they
                // stay disabled when subfolders are not in the package.
                SubFolders.Checked = Package.IncludeSubfolders;
                SubFolders.Enabled = SubFolders.Checked;
                if (SubFolders.Checked)
                {
                    FolderAttributes.Checked = Package.IncludeFolderAttributes;
                    FolderAttributes.Enabled = FolderAttributes.Checked;
                }
                else
                {
                    FolderAttributes.Enabled = false;
                }

                Formats.Checked = Package.IncludeFormats;
                Formats.Enabled = Formats.Checked;

                FormatsInSubFolders.Checked = Package.IncludeFormatsInSubfolders;
                FormatsInSubFolders.Enabled = FormatsInSubFolders.Checked;

                FolderTemplates.Checked = Package.IncludeFolderTemplates;
                if (FolderTemplates.Checked)
                {
                    FolderTemplates.AvailableVisuals = FormatFolderTemplates(Package.FolderTemplates, _availableFolderTemplates);
                    FolderTemplates.SelectAll.Execute(null);
                }
                FolderTemplates.Enabled = FolderTemplates.HasAvailable;

                DocTemplates.Checked = Package.IncludeDocTemplates;
                if (DocTemplates.Checked)
                {
                    DocTemplates.AvailableVisuals = FormatDocTemplates(Package.DocTemplates);
                    DocTemplates.SelectAll.Execute(null);
                }
                DocTemplates.Enabled = DocTemplates.HasAvailable;

                SearchForms.Checked = Package.IncludeSearchForms;
                if (SearchForms.Checked)
                {
                    SearchForms.AvailableVisuals = FormatSearchForms(Package.SearchForms, _availableSearchForms);
                    SearchForms.SelectAll.Execute(null);
                }
                SearchForms.Enabled = SearchForms.HasAvailable;
            });
        }

        private async Task Import()
        {
            SetProcessingVisibleUI(true);

            // Converts a step on a 0 to 8 scale into a percentage. For example, step 1.5 gives
            // Math.Round(1.5 * 100 / 8) = Math.Round(18.75) = 19, and step 8 gives 100.
            Action<double> ProcessingStep = i => DispatcherHelper.InvokeUi(() => ProgressBarValue = (int)Math.Round(i * 100 / (double)8));

            bool failed = false;

            // Both collections are rebuilt for every run, but _formatMapping keeps its entries
            // across runs.
            _exitingTargetFormats = new List<ElementFormatInfo>();

            _formatMap = new FormatMapper();

            String caption;
            try
            {
                // By default everything goes under the selected element. The root name comes from
                // the package folder structure so the imported tree keeps its exported name.
                Target target = new Target(_uiStateInstance);
                if (Package.FolderStructure != null)
                {
                    target.ElementName = Package.FolderStructure.WebDavName;
                }
                ProcessingStep(1);

                // A new global site replaces the target, so every later step writes into that site
                // and its hierarchy. A null result means CreateGlobalSite has already reported the
                // error.
                if (GlobalSite.Checked)
                {
                    caption = "Creating Global Site";
                    ProcessingText = caption + "...";
                    target = await CreateGlobalSite(caption);
                    if (target == null)
                        return;

                    ProcessingStep(1.5);

                    // Settings are only written when the created site has a valid positive site
                    // id.
                    if (target.SiteId > 0)
                    {
                        caption = "Importing Global Site Settings";
                        ProcessingText = caption + "...";
                        failed = await UpdateSettings(failed, caption, target);
                    }

                    if (failed)
                        return;
                }

                ProcessingStep(2);

                // Only an existing target can already hold formats that should be updated in
                // place. A freshly created global site starts with an empty list.
                if (!GlobalSite.Checked)
                {
                    caption = "Fetching existing element formats";
                    ProcessingText = caption + "...";
                    _exitingTargetFormats.AddRange(await ListExistingElementFormats(caption, false));
                }

                ProcessingStep(3);

                // Either format option imports every format in the package. CreateOrUpdateFormat
                // returns -1 only when creating a format failed, and that aborts the import.
                if (Formats.Checked || FormatsInSubFolders.Checked)
                {
                    caption = "Importing element formats";
                    ProcessingText = caption + "...";
                    foreach (ElementFormat pkgFormat in Package.Formats)
                    {
                        int result = await CreateOrUpdateFormat(target.SiteId, target.HierarchyId, pkgFormat, caption);
                        if (result == -1)
                            return;
                    }
                }

                ProcessingStep(4);

                if (SubFolders.Checked && Package.FolderStructure != null)
                {
                    caption = "Importing folder structure";
                    ProcessingText = caption + "...";
                    // Maps the folder structure progress p (0 to 100) to steps 6 to 7. For
                    // example, p = 50 gives step 6.5, which is Math.Round(6.5 * 100 / 8) = 81
                    // percent.
                    Progress<int> progressIndicator = new Progress<int>(p => ProcessingStep(6 + p / (double)100 * 1));
                    // ImportFolderStructure and the other Import* helpers return true on failure,
                    // after they have shown their own message.
                    if (await ImportFolderStructure(target.ElementName, target.Element, target.HierarchyId, caption, progressIndicator))
                        return;
                }

                ProcessingStep(5);

                if (FolderTemplates.Checked && FolderTemplates.HasSelected)
                {
                    caption = "Importing folder templates";
                    ProcessingText = caption + "...";
                    if (await ImportFolderTemplates(target.SiteId, target.HierarchyId, caption))
                        return;
                }

                ProcessingStep(6);

                if (DocTemplates.Checked && DocTemplates.HasSelected)
                {
                    caption = "Importing document templates";
                    ProcessingText = caption + "...";
                    if (await ImportDocTemplates(target.ItemURI, caption))
                        return;
                }

                ProcessingStep(7);

                if (SearchForms.Checked && SearchForms.HasSelected)
                {
                    caption = "Importing search forms";
                    ProcessingText = caption + "...";
                    // Because of ConfigureAwait(false), the code after this may run off the UI
                    // thread, so UI properties are set through DispatcherHelper. A null first
                    // value means a hard failure. A true second value means a field label or
                    // ItemURI could not be mapped.
                    var (withLocalizationError, localizationError) = await ImportSearchForms(Package, caption, AllowInvalidLocalizations).ConfigureAwait(false);
                    if (localizationError)
                    {
                        // Shows the option that lets the user retry the import while accepting
                        // labels that cannot be mapped.
                        DispatcherHelper.InvokeUi(() => AllowInvalidLocalizationsVisibility = Visibility.Visible);
                    }

                    if (localizationError && !AllowInvalidLocalizations)
                    {
                        // Without that option, a label error is treated as a failure. The
                        // selection is narrowed by whether each form recorded invalid
                        // localizations, and the flag is set to null so the next check takes the
                        // failure path.
                        RemoveSelectedSearchForm(a => a.InvalidLocalization?.Any() != true);
                        withLocalizationError = null;
                    }

                    if (withLocalizationError == null)
                    {
                        failed = true;
                        return;
                    }
                }

                ProcessingStep(8);

                // Gives the UI time to render the final progress value before the dialog may
                // close.
                await Task.Delay(500); // ensure that the progress bar approaches 100%
            }
            catch
            {
                failed = true;
                throw;
            }
            finally
            {
                // Runs on every exit path, including the early returns above, and always hides the
                // processing UI again.
                ProcessingText = failed ? "FAILED: " + ProcessingText : "Import OK";
                SetProcessingVisibleUI(false);
            }

            // The dialog closes automatically only on success and when Messages is null or empty.
            // Otherwise it stays open so the user can read the messages shown.
            if (!failed && !(Messages?.Any() == true))
            {
                DispatcherHelper.InvokeUi(CloseOK);
            }
        }

        /// <summary>
        /// Reloads the template lists for the given site, then updates each displayed template's
        /// Exists flag by a case-insensitive name comparison. Only flags that actually change are
        /// written, each on the UI thread.
        /// </summary>
        private async Task UpdateAvailableFolderTemplates(int? targetSiteId)
        {
            (_allFolderTemplates, _availableFolderTemplates) = await LoadAvailableFolderTemplates(targetSiteId);

            foreach (FolderTemplateSelectionVisual template in FolderTemplates.AvailableVisuals)
            {
                bool exists = _availableFolderTemplates.Any(a => string.Equals(a.Name, template.Template.Name, StringComparison.InvariantCultureIgnoreCase));
                if (exists != template.Exists)
                {
                    DispatcherHelper.InvokeUi(() => template.Exists = exists);
                }
            }
        }

        /// <summary>
        /// Returns true on failure. The template lists are refreshed for the real target site
        /// first, because Initialize may have loaded them before a global site existed. If any
        /// selected template already exists, or two share a name, nothing is imported.
        /// </summary>
        private async Task<bool> ImportFolderTemplates(int targetSiteId, int targetHierarchyId, String caption)
        {
            await UpdateAvailableFolderTemplates(targetSiteId);
            var selectedTemplates = FolderTemplates.SelectedVisuals.ToArray();
            var existingTemplates = TemplatesWithExists(selectedTemplates).ToArray();
            if (existingTemplates.Any())
            {
                ShowWarning("Cannot import folder templates which already exists." + Environment.NewLine + Environment.NewLine + "Existing: " + existingTemplates.JoinNotNull(", "), caption);
                return true;
            }
            var duplicates = TemplatesWithDuplicateName(selectedTemplates).ToArray();
            if (duplicates.Any())
            {
                ShowWarning("Cannot import folder template with duplicate names." + Environment.NewLine + Environment.NewLine + "Duplicates: " + duplicates.JoinNotNull(", "), caption);
                return true;
            }

            // For each template, VerifyFormats first creates the formats its folder tree needs and
            // records them in _formatMap. Only then can the folder be copied with target format
            // ids.
            foreach (var folderTemplate in selectedTemplates.Select(a => a.Template))
            {
                if (await VerifyFormats(Package, folderTemplate.Folder, targetSiteId, targetHierarchyId, caption))
                    return true;

                // A template with the same name, ignoring case, is overwritten in place. Otherwise
                // a mapped copy is appended, so the saved list keeps all templates that were there
                // before.
                var existingTemplate = _availableFolderTemplates.FirstOrDefault(aft => aft.Name.Equals(folderTemplate.Name, StringComparison.InvariantCultureIgnoreCase));
                if (existingTemplate != null)
                {
                    existingTemplate.Description = folderTemplate.Description;
                    existingTemplate.Icon = folderTemplate.Icon;
                    existingTemplate.Folder = _formatMap.MapToNew(folderTemplate.Folder);
                    existingTemplate.Name = folderTemplate.Name;
                }
                else
                {
                    _allFolderTemplates.Add(MapFolderTemplate(_formatMap, folderTemplate));
                }
            }

            // The whole list is saved in one call. The lists are then reloaded so the Exists flags
            // reflect the saved state.
            await _folderTemplateLoader.SaveTemplates(_uriInfos, _allFolderTemplates);
            await UpdateAvailableFolderTemplates(targetSiteId);

            return false;
        }

        /// <summary>
        /// Copies every template property unchanged except Folder, which is rebuilt through
        /// formatMap so its format ids point at the target. A null template gives null.
        /// </summary>
        private FolderTemplate MapFolderTemplate(FormatMapper formatMap, FolderTemplate folderTemplate)
        {
            if (folderTemplate != null)
            {
                return new FolderTemplate
                {
                    Icon = folderTemplate.Icon,
                    Name = folderTemplate.Name,
                    Description = folderTemplate.Description,
                    Folder = formatMap.MapToNew(folderTemplate.Folder),
                    TargetFolderName = folderTemplate.TargetFolderName,
                    TargetUsers = folderTemplate.TargetUsers,
                    Owners = folderTemplate.Owners
                };
            }
            return null;
        }

        /// <summary>
        /// Returns (null, false) on a hard failure such as an unreadable form list, a name
        /// collision or a failed create. It returns (false, true) when an ItemURI or field label
        /// cannot be mapped, and (false, false) when all selected forms were created. It stops at
        /// the first failing form, so forms already created stay created.
        /// </summary>
        private async Task<(bool? hadLocalizationError, bool localizationError)> ImportSearchForms(PackageContents package, String caption, bool forceWithoutLocalization = false)
        {
            // The current target forms are fetched again here so the name check sees forms created
            // since Initialize ran.
            var allSearchForms = await _provider.Search_ListFormsInfoAsync().ConfigureAwait(false);
            if (allSearchForms.OperationResult != HierarchyProviderOperationResult.OK
                || allSearchForms.Result == null)
            {
                ShowError("Unable to get the search forms", caption);
                return (null, false);
            }

            var created = 0;
            var forms = SearchForms.SelectedVisuals.ToArray();
            for (var i = 0; i < forms.Length; i++)
            {
                var form = forms[i];
                var fsf = form.FullSearchForm;
                SearchForm sf = form.SearchForm;
                ProcessingText = $"Importing form {form.Header} ({i + 1} of {forms.Length})";

                // A form without a search context is set to search all sites, and its ItemURI is
                // cleared because the source URI means nothing on the target.
                if (string.IsNullOrEmpty(sf.SearchContextForm))
                {
                    sf.SearchContextForm = "UseAllSites";
                    sf.ItemURI = null;
                }
                else if (!string.IsNullOrEmpty(sf.ItemURI) && !string.IsNullOrEmpty(fsf.ItemUriPath))
                {
                    // The context element is located on the target by the WebDAV path recorded in
                    // the package, because item URIs differ between systems.
                    var uri = await _provider.GetUriFromWebDav(fsf.ItemUriPath).ConfigureAwait(false);
                    if (uri.OperationResult != HierarchyProviderOperationResult.OK)
                    {
                        ShowError($"The ItemURI to {fsf.ItemUriPath.FormatValue()} cannot be found at the target system. Cannot import search form {sf.Header.FormatValue()}", caption);
                        return (false, true);
                    }
                    else
                    {
                        sf.ItemURI = uri.Result;
                    }
                }

                // Names are compared case-insensitively, and a single collision aborts the
                // remaining forms.
                if (allSearchForms.Result.FirstOrDefault(asf => asf.Header.Equals(sf.Header, StringComparison.InvariantCultureIgnoreCase)) != null)
                {
                    ShowError($"A search form with name {sf.Header.FormatValue()} already exists", caption);
                    return (null, false);
                }

                // FixAttributes rewrites the attribute label ids in place. Any non-null result
                // means a label could not be mapped and forcing was off.
                var fix = await FixAttributes(form, package, caption, forceWithoutLocalization);

                if (fix != null)
                    return (false, true);

                // The id is set to -1 before creation, so the provider does not reuse the source
                // system's id.
                sf.ID = -1;

                if ((await _provider.Search_CreateFormAsync(sf)).OperationResult != HierarchyProviderOperationResult.OK)
                {
                    ShowError("Unable to create the search form " + sf.Header.FormatValue(), caption);
                    return (null, false);
                }

                created++;

                // Each form is taken out of the selection once it is created, so a later retry
                // does not try to create it again and hit the name check.
                RemoveSelectedSearchForm(a => form != a);
            }

            if (created > 0)
            {
                ShowInfo($"{created} new search forms where imported.{Environment.NewLine}{Environment.NewLine}" +
                         "Please restart the client to clear the cached search forms!", caption);
            }

            return (false, false);
        }

        /// <summary>
        /// Returns null when every attribute label was remapped or skipped under
        /// forceWithoutLocalization, and true when a label could not be mapped and forcing is off.
        /// Only Standard attributes with a positive LocalizationID are mapped. Each is translated
        /// from the source label id to the id of the same field in the matching target element
        /// format.
        /// </summary>
        private async Task<bool?> FixAttributes(SearchFormInfoSelectionVisual form, PackageContents package, String caption, bool forceWithoutLocalization)
        {
            var sf = form.SearchForm;
            // Cleared first, so the invalid list reflects only this run.
            form.InvalidLocalization = null;

            if (sf.Attributes?.Any() == true)
            {
                foreach (var attribute in sf.Attributes)
                {
                    if (attribute.SearchFormAttributeType == SearchFormAttributeType.Standard)
                    {
                        var localizationId = attribute.LocalizationID;
                        if (localizationId > 0)
                        {
                            var fieldName = attribute.FieldName;
                            var commonName = attribute.FieldCommonName;

                            _log.Debug($"Found searchForm '{sf.Header}' (#{sf.ID}) attribute {commonName} and localizationID #{localizationId}");

                            var scope = Environment.NewLine + Environment.NewLine
                                + "It was not possible to restore the label of the search form field '" + fieldName + "' (" + commonName + ") of form " + sf.Header + "." +
                                $"{Environment.NewLine}SearchForm If=#{sf.ID}, source LocalizationID=#{localizationId}.";
                            ElementFormat sourceFormat = null;
                            FolderPath targetFolderPath = null;
                            // Formats in Package.Formats belong to the selected target, so their
                            // target location is the selected element's site and hierarchy. Only
                            // SiteId and HieraryhId of this path are read later.
                            var fieldInfo = FindLabelInfo(Package.Formats, localizationId);
                            if (fieldInfo.Any())
                            {
                                sourceFormat = fieldInfo.First().format;
                                targetFolderPath = new FolderPath
                                {
                                    SiteId = _uiStateInstance.SelectedHierarchyElement.SiteId,
                                    HieraryhId = _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID,
                                    WebDavPath = "<unkonwn and not needed>",
                                };
                            }
                            else
                            {
                                // Other formats are looked up in AdditionalFormats. Their target
                                // site and hierarchy must be found by resolving the package folder
                                // path on the target. If that fails, the method returns true even
                                // when forcing is on.
                                fieldInfo = FindLabelInfo(Package.AdditionalFormats, localizationId);
                                if (fieldInfo.Any())
                                {
                                    sourceFormat = fieldInfo.First().format;
                                    targetFolderPath = await MapFolderPath(package, sourceFormat, scope, caption);
                                    if (targetFolderPath == null)
                                        return true;
                                }
                            }

                            if (sourceFormat == null)
                            {
                                LogAndShowWarn(() => $"No matching element format was found in the export package for localization id #{localizationId}{scope}", caption);
                                form.AddInvalidLocalization(commonName);
                                if (forceWithoutLocalization)
                                    continue;
                                return true;
                            }
                            if (targetFolderPath == null)
                            {
                                return true;
                            }

                            // Finds the target format with the same element type and caption, or
                            // the one already mapped, in the resolved site and hierarchy.
                            var targetFormatInfo = await FindTargetFormatInfo(sourceFormat, caption, targetFolderPath.SiteId, targetFolderPath.HieraryhId).ConfigureAwait(false);
                            if (targetFormatInfo == null)
                            {
                                var msg = "Could not find" +
                                    $" of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption}" +
                                    $" in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HieraryhId}.{scope}";
                                LogAndShowWarn(() => msg, caption);
                                form.AddInvalidLocalization(commonName);
                                if (forceWithoutLocalization)
                                    continue;
                                return true;
                            }

                            // Document fields are tried first. Element fields are only tried when
                            // the label does not come from a document field, as signalled by
                            // handled being false.
                            var (documentHandled, documentLocId) = await FindDocumentSettingsLocId(fieldInfo.First(), targetFormatInfo, scope, caption);
                            if (documentHandled)
                            {
                                if (documentLocId != null) // value null if mapping could not be done
                                {
                                    attribute.LocalizationID = documentLocId.Value;
                                    continue;
                                }
                                form.AddInvalidLocalization(commonName);
                                if (forceWithoutLocalization)
                                    continue;
                                return true;
                            }

                            var (elementHandled, elementLocId) = await FindElementSettingsLocId(fieldInfo.First(), targetFormatInfo, scope, caption);
                            if (elementHandled)
                            {
                                if (elementLocId != null) // value null if mapping could not be done
                                {
                                    attribute.LocalizationID = elementLocId.Value;
                                    continue;
                                }
                                form.AddInvalidLocalization(commonName);
                                if (forceWithoutLocalization)
                                    continue;
                                return true;
                            }

                            {
                                // Reached only when the label is neither a document field nor an
                                // element field of the format.
                                var msg = "Could not find field " + commonName +
                                    $" of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption}" +
                                    $" in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HieraryhId}.{scope}";
                                LogAndShowWarn(() => msg, caption);
                            }

                            // Under forceWithoutLocalization the attribute keeps its source label
                            // id and the loop moves on to the next attribute.
                            form.AddInvalidLocalization(commonName);
                            if (!forceWithoutLocalization)
                                return true;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null after a warning when the format's source site and hierarchy have no folder
        /// path in the package, or when that WebDAV path does not exist on the target. The target
        /// site and hierarchy are read from the item URI that the same WebDAV path resolves to.
        /// </summary>
        private async Task<FolderPath> MapFolderPath(PackageContents package, ElementFormat sourceFormat, string scope, string caption)
        {
            // FirstOrDefault on a list of value tuples returns a default tuple when nothing
            // matches, and its targetFolderPath is null, so the null check detects a cache miss.
            var targetFolderPath = _folderPathMap.FirstOrDefault(a => sourceFormat.SiteId == a.pkgFolderPath.SiteId && sourceFormat.HierarchyId == a.pkgFolderPath.HieraryhId).targetFolderPath;
            if (targetFolderPath != null)
                return targetFolderPath;

            var sourceFolderPath = package.FolderPaths.FirstOrDefault(a => sourceFormat.SiteId == a.SiteId && sourceFormat.HierarchyId == a.HieraryhId);
            if (sourceFolderPath == null)
            {
                var msg = $"Could not find WebDavPath for source SiteId #{sourceFormat.SiteId} and HierarchyId #{sourceFormat.HierarchyId}.{scope}";
                LogAndShowWarn(() => msg, caption);
                return null;
            }
            var sourceFolderUri = await GetFolderUri(sourceFolderPath.WebDavPath);
            if (sourceFolderUri == null)
            {
                var msg = "Could not find ItemUri for WebDavPath " + sourceFolderPath.WebDavPath + "." + scope;
                LogAndShowWarn(() => msg, caption);
                return null;
            }
            var itemUri = new ItemURI(sourceFolderUri);
            targetFolderPath = new FolderPath
            {
                SiteId = itemUri.GetSiteIdOriginal(),
                HieraryhId = itemUri.HierarchyID,
                WebDavPath = sourceFolderPath.WebDavPath
            };
            // The cache key is the package folder path object found above, so later lookups match
            // on its site and hierarchy ids.
            _folderPathMap.Add((sourceFolderPath, targetFolderPath));
            return targetFolderPath;
        }

        /// <summary>
        /// When no site or hierarchy is given, the selected element's are used. Formats are listed
        /// anew on each call, and a null list gives null.
        /// </summary>
        private async Task<ElementFormatInfo> FindTargetFormatInfo(
            ElementFormat sourceFormat,
            String caption,
            int? siteId = null,
            int? hierarchyId = null)
        {
            var exitingTargetFormats = await this.ListExistingElementFormats(caption, true, siteId ?? _uiStateInstance.SelectedHierarchyElement.SiteId, hierarchyId ?? _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID).ConfigureAwait(false);
            if (exitingTargetFormats == null)
                return null;
            return FindTargetFormatInfo(sourceFormat, exitingTargetFormats);
        }

        /// <summary>
        /// An existing mapping wins. If the mapped id is not in the given list, the result is null
        /// and no match by caption is tried. Otherwise the first format with the same element type
        /// and a case-insensitive caption match is used, and that match is cached for later calls.
        /// </summary>
        private ElementFormatInfo FindTargetFormatInfo(ElementFormat format, List<ElementFormatInfo> exitingTargetFormats)
        {
            if (_formatMapping.TryGetValue(format.Id, out var targetFormatId))
            {
                var formatInfo = FindFormatById(exitingTargetFormats, targetFormatId);
                if (formatInfo == null)
                    return null;
                return formatInfo;
            }

            var sourceFormat = FindFormatByTypeAndCaption(exitingTargetFormats, format);
            if (sourceFormat == null)
                return null;

            _formatMapping.Add(format.Id, sourceFormat.FormatId);
            return sourceFormat;
        }

        private static ElementFormatInfo FindFormatById(List<ElementFormatInfo> formats, int formatId)
        {
            return formats.FirstOrDefault(f => f.FormatId == formatId);
        }

        private static ElementFormatInfo FindFormatByTypeAndCaption(List<ElementFormatInfo> formats, ElementFormat format)
        {
            return formats.FirstOrDefault(f => f.ElementType == format.ElementType && CaptionEquals(f.Caption, format.Caption));
        }

        private static bool CaptionEquals(string leftCaption, string rightCaption)
        {
            return string.Equals(leftCaption, rightCaption, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns (false, null) when the label is not a document field, so the caller tries
        /// element fields next. It returns (true, null) when it is a document field but the target
        /// format or field could not be loaded. It returns (true, id) with the target field's label
        /// id on success. The target field is found by CommonName.
        /// </summary>
        private async Task<(bool handled, int? localizationId)> FindDocumentSettingsLocId(AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo, String scope, String caption)
        {
            DocumentFieldViewSettings docSetting = attributeLabelInfo.docSettings.FirstOrDefault();
            if (docSetting == null)
                return (handled: false, null);
            _log.Debug($"Found elementFormat '{targetFormatInfo.Caption}' (#{targetFormatInfo.FormatId}) document field {docSetting.CommonName}, locId #{docSetting.LocID}");
            var elementFormatResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            if (elementFormatResult.OperationResult != HierarchyProviderOperationResult.OK)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShowWarn(() => msg, caption, elementFormatResult.Exception);
                return (handled: true, null);
            }
            var elementFormat = elementFormatResult.Result;
            var settingsInfo = elementFormat.GetDocumentSettings(docSetting.CommonName);
            if (settingsInfo == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {docSetting.Field} not found!{scope}";
                LogAndShowWarn(() => msg, caption);
                return (handled: true, null);
            }
            _log.Debug($" mapped to elementFormat '{elementFormat.Caption}' (#{elementFormat.Id}) document field {settingsInfo.CommonName}, locId #{settingsInfo.LocID}");
            return (handled: true, settingsInfo.LocID);
        }

        /// <summary>
        /// Same contract as FindDocumentSettingsLocId, but it checks the element field settings and
        /// looks up the target field by CommonName among the format's element settings.
        /// </summary>
        private async Task<(bool handled, int? localizationId)> FindElementSettingsLocId(AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo, String scope, String caption)
        {
            ElementFieldViewSettings eleSetting = attributeLabelInfo.eleSettings.FirstOrDefault();
            if (eleSetting == null)
                return (handled: false, null);
            
            _log.Debug($"Found elementFormat '{targetFormatInfo.Caption}' (#{targetFormatInfo.FormatId}) element field {eleSetting.CommonName}, locId #{eleSetting.LocID}");
            var elementFormatResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            if (elementFormatResult.OperationResult != HierarchyProviderOperationResult.OK)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShowWarn(() => msg, caption, elementFormatResult.Exception);
                return (handled: true, null);
            }
            var elementFormat = elementFormatResult.Result;
            var settingsInfo = elementFormat.GetElementSettings(eleSetting.CommonName);
            if (settingsInfo == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {eleSetting.Field} not found!{scope}";
                LogAndShowWarn(() => msg, caption);
                return (handled: true, null);
            }
            _log.Debug($" mapped to elementFormat '{elementFormat.Caption}' (#{elementFormat.Id}) document field {settingsInfo.CommonName}, locId #{settingsInfo.LocID}");
            return (handled: true, settingsInfo.LocID);
        }

        /// <summary>
        /// Creates the package's global site under the GlobalSites-type site whose WebDAV name is
        /// GLOBALSITE, ignoring case. It then assigns the global site's element format if the
        /// package has one, and refreshes the tree so the new site is selected. It returns null
        /// after showing an error on any failure.
        /// </summary>
        private async Task<Target> CreateGlobalSite(String caption)
        {
            var targetSite = _provider.SiteItems.FirstOrDefault(s => s.SiteType == HierarchySiteType.GlobalSites && s.WebDavName.Equals("GLOBALSITE", StringComparison.InvariantCultureIgnoreCase));
            var targetElementName = Package.GlobalSiteSettings.Name;
            var newGlobalSite = new GlobalSite
            {
                Name = targetElementName,
                Repository = targetSite.WebDavName,
            };
            var checkGlobalSite = await _provider.Element_ValidateNameForCreateAsync(targetElementName, targetSite.ItemUri, 0);
            if (checkGlobalSite.OperationResult != HierarchyProviderOperationResult.OK)
            {
                LogAndShowError(() => "Cannot check the GlobalSite name", caption, checkGlobalSite.Exception);
                return null;
            }
            // The name is taken only when validation finds some item other than the repository
            // site itself.
            if (checkGlobalSite.Result != null && !checkGlobalSite.Result.FoundItemUri.Equals(targetSite.ItemUri, StringComparison.InvariantCultureIgnoreCase))
            {
                LogAndShowError(() => $"Cannot create GlobalSite {targetElementName}: A Site with this name already exists!", caption);
                return null;
            }

            var checkGlobalSiteResult = await _provider.GlobalSite_CreateAsync(newGlobalSite);

            var error = CheckAndShowErrorMessage(checkGlobalSiteResult, caption, () => "create GlobalSite: " + targetElementName);
            if (error != null)
            {
                return null;
            }

            var gSTask = await _provider.Element_GetAsync(checkGlobalSiteResult.Result);
            var targetGlobalSite = gSTask.Result;
            var target = new Target(targetGlobalSite);

            // A FormatId of 0 means the exported global site had no element format. Otherwise the
            // format must be present in the package, and it is created or matched within the new
            // site.
            if (Package.GlobalSiteSettings.FormatId != 0)
            {
                var globalSiteFormat = Package.Formats.FirstOrDefault(a => a.Id == Package.GlobalSiteSettings.FormatId);
                if (globalSiteFormat == null)
                {
                    ShowError($"Cannot find element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()} for the GlobalSite {targetElementName}! Maybe the package is corrupt?", caption);
                    return null;
                }
                targetGlobalSite.FormatId = await CreateOrUpdateFormat(target.SiteId, target.HierarchyId, globalSiteFormat, caption);
                if (targetGlobalSite.FormatId == -1)
                {
                    return null;
                }

                // The format id set on the element only takes effect once the element is modified
                // on the server.
                var setGlobalSiteFormatResult = await _provider.Element_ModifyAsync(targetGlobalSite, null);
                error = CheckAndShowErrorMessage(setGlobalSiteFormatResult, caption, () => $"assign element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()} (#{targetGlobalSite.FormatId}]) to the GlobalSite {targetElementName}");
                if (error != null)
                {
                    return null;
                }
            }

            EventAggregatorService.Instance.EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>()
                .Publish(TreeReInitializeAndSelectArguments.Create(target.ItemURI, new[] { HierarchySiteType.GlobalSites }));

            return target;
        }

        /// <summary>
        /// Takes the current failure flag and returns the updated one. Unchanged values are
        /// skipped. A default-level setting is never overwritten: the user either skips it and
        /// continues, or stops the import. A read or write error that the error helper marks as
        /// handled is ignored.
        /// </summary>
        private async Task<bool> UpdateSettings(bool failed, string caption, Target target)
        {
            foreach (SettingsItemSelectionVisual selected in GlobalSite.SelectedVisuals)
            {
                var getSettingResult = await GetSiteSetting(selected.SettingName, target.HierarchyId, target.SiteId, target.ItemURI);
                string error = CheckAndQueryErrorMessage(getSettingResult, caption, () => $"get setting {selected.SettingName}", out bool handled);
                if (error != null)
                {
                    if (handled)
                        continue;

                    failed = true;
                    break;
                }

                Setting globalSetting = getSettingResult.Result;
                if (globalSetting.Value != selected.SettingValue)
                {
                    if (globalSetting.Level == SettingsLevel.Default)
                    {
                        if (ShowQuestion($"Not overwriting default setting {selected.SettingName}={globalSetting.Value} with {selected.SettingValue.FormatValue()}" + Environment.NewLine + Environment.NewLine + "Do you want to continue?", caption) == MessageBoxResult.Yes)
                        {
                            continue;
                        }
                        failed = true;
                        break;
                    }

                    globalSetting.Value = selected.SettingValue;
                    HierarchyProviderResult<int> setSettingResult = await _provider.Setting_SetAsync(globalSetting);
                    error = CheckAndQueryErrorMessage(setSettingResult, caption, () => $"set setting {selected.SettingName}={selected.SettingValue.FormatValue()}", out handled);

                    if (error != null && !handled)
                    {
                        failed = true;
                        break;
                    }
                }
            }

            return failed;
        }

        /// <summary>
        /// Walks the package folder tree depth first and returns true at the first failure. Each
        /// element with a positive FormatId gets its format created or matched at the target, and
        /// the resulting id is recorded in _formatMap. The path grows by "/" plus each name, for
        /// example "/Projects/Archive" for child Archive of root Projects.
        /// </summary>
        private async Task<bool> VerifyFormats(PackageContents pkg, HierarchyElementRecursive element, int targetSiteId, int targetHierarchyId, String caption, String relativePath = null)
        {
            relativePath += "/" + element.WebDavName;
            if (element.FormatId > 0)
            {
                // SingleOrDefault throws when the package holds two formats with the same id.
                var pkgFormat = pkg.Formats.SingleOrDefault(f => f.Id == element.FormatId);
                if (pkgFormat == null)
                {
                    Extensions.ErrorFunc(_log, () => $"Could not find FormatID={element.FormatId} in Package.Formats!");
                    ShowError($"Could not find FormatID={element.FormatId} in Package.Formats for element {relativePath}! Maybe the exported package is corrupt?", caption);
                    return true;
                }

                var result = await CreateOrUpdateFormat(targetSiteId, targetHierarchyId, pkgFormat, caption, relativePath);
                if (result == -1)
                    return true;

                _formatMap.Add(element, result);
            }

            // Every node, formatted or not, is moved to the target site. This mutates the package
            // tree, so later copies through MapToNew already carry the target site id.
            element.SiteId = targetSiteId;

            foreach (var child in element.Children)
            {
                if (await VerifyFormats(pkg, child, targetSiteId, targetHierarchyId, caption, relativePath))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the target format id, or -1 when creation failed. A format already in
        /// _formatMapping returns its cached id at once, and its localizations are not imported
        /// again. The package format is cloned so its own ids stay intact for later lookups.
        /// </summary>
        private async Task<int> CreateOrUpdateFormat(
            int targetSiteId,
            int targetHierarchyId,
            ElementFormat pkgFormat,
            String caption,
            String relativePath = null)
        {
            if (_formatMapping.TryGetValue(pkgFormat.Id, out var targetFormatId))
            {
                return targetFormatId;
            }

            var clonePkgFormat = pkgFormat.Clone();
            clonePkgFormat.SiteId = targetSiteId;
            clonePkgFormat.HierarchyId = targetHierarchyId;

            var targetFormatInfo = FindFormatByTypeAndCaption(_exitingTargetFormats, clonePkgFormat);

            // clear LocIDs side as we will only use them for element format that already exist
            clonePkgFormat.ElementFieldViewSettings.ForEach(a => a.LocID = 0);
            clonePkgFormat.DocumentFieldViewSettings.ForEach(a => a.LocID = 0);

            var elementFormatInfo = $"element format {clonePkgFormat.Caption.FormatValue()} for element type {clonePkgFormat.ElementType}";
            if (!string.IsNullOrEmpty(relativePath))
            {
                elementFormatInfo += $" for element {relativePath}";
            }

            if (targetFormatInfo != null)
            {
                // The mapping is recorded before the update call. A failed update only warns, so
                // the id is still returned and later steps reuse the existing format.
                _formatMapping.Add(pkgFormat.Id, targetFormatInfo.FormatId);
                clonePkgFormat.Id = targetFormatInfo.FormatId;

                var entityResult = await _provider.ElementFormat_ModifyAsync(clonePkgFormat);
                if (entityResult.OperationResult != HierarchyProviderOperationResult.OK)
                {
                    _log.Warn("Could not create " + elementFormatInfo, entityResult.Exception);
                    ShowWarning("Updating " + elementFormatInfo + " failed!", caption);
                }
            }
            else
            {
                var entityResult = await _provider.ElementFormat_CreateAsync(clonePkgFormat);
                if (entityResult.OperationResult != HierarchyProviderOperationResult.OK)
                {
                    Extensions.Exception(_log, entityResult.Exception, "Could not create " + elementFormatInfo);
                    ShowWarning("Creating " + elementFormatInfo + " failed!", caption);
                    return -1;
                }

                _formatMapping.Add(pkgFormat.Id, entityResult.Result);
                clonePkgFormat.Id = entityResult.Result;
            }

            // Label import problems only produce a warning and do not change the returned id.
            await UpdateLocalizations(pkgFormat, clonePkgFormat, caption);

            return clonePkgFormat.Id;
        }

        /// <summary>
        /// Returns true when any step failed, and then shows one warning. All existing labels in
        /// the format's localization area, named "EF-" plus the target id (for example "EF-42"),
        /// are deleted first. Each package language is then written. Package label ids are
        /// translated via field names into the target format's label ids, where 0 means a new label
        /// is needed.
        /// </summary>
        private async Task<bool> UpdateLocalizations(ElementFormat pkgFormat, ElementFormat targetFormat, String caption)
        {
            var elementFormatInfo = $"element format #{targetFormat.Id} {targetFormat.Caption.FormatValue()} for element type {targetFormat.ElementType}";

            var pkgLogIdMap = new FieldToLocIdMap(pkgFormat);
            var targetLocIdMap = new FieldToLocIdMap(targetFormat);

            var locAreaId = $"EF-{targetFormat.Id}";
            var failed = false;

            var deleteLocAreaTask = await _provider.Localization_DeleteAsync(locAreaId);
            if (deleteLocAreaTask.OperationResult != HierarchyProviderOperationResult.OK)
            {
                _log.Warn("Could not delete current localizations for " + elementFormatInfo, deleteLocAreaTask.Exception);
                failed = true;
            }

            if (!failed)
            {
                // import the new localizations
                foreach (var languageLocalizations in Package.Localizations[pkgFormat.Id])
                {
                    var language = languageLocalizations.Key;
                    var pkgLocalizations = languageLocalizations.Value;
                    // must not import empty values, impossible to import when the label is derived
                    // must not import system provided labels.
                    var valueFilteredLocalizations = pkgLocalizations.Where(a => !string.IsNullOrEmpty(a.Value)).Where(a => a.Id > 0).ToList();
                    if (valueFilteredLocalizations.Any())
                    {
                        // One flag covers all labels of a language. It is set during the ToList
                        // below whenever a field has no target label id yet, and it decides
                        // whether returned ids must be written into the format.
                        var hasNewLocalizations = false;
                        var IDFilteredLocalizations = valueFilteredLocalizations.Select(localization =>
                        {
                            int targetLocId;
                            string docName = pkgLogIdMap.GetDocumentFieldNameOrDefault(localization.Id);
                            string eleName = pkgLogIdMap.GetElementFieldNameOrDefault(localization.Id);
                            if (!string.IsNullOrEmpty(docName))
                            {
                                targetLocId = targetLocIdMap.GetDocumentLocIdOrDefault(docName);
                                if (targetLocId == 0)
                                {
                                    hasNewLocalizations = true;
                                }
                            }
                            else if (!string.IsNullOrEmpty(eleName))
                            {
                                targetLocId = targetLocIdMap.GetElementLocIdOrDefault(eleName);
                                if (targetLocId == 0)
                                {
                                    hasNewLocalizations = true;
                                }
                            }
                            else
                            {
                                targetLocId = 0;
                            }
                            if (!hasNewLocalizations)
                            {
                                _log.Warn($"Localization #{localization.Id}:{localization.Value} for area {locAreaId} and language {language} has no matching entry in the {elementFormatInfo}");
                            }
                            return new LocalizationValue() { Id = targetLocId, Value = localization.Value };
                        }).ToList();

                        // The returned list is expected to line up index by index with
                        // valueFilteredLocalizations. UpdateElementFormatWithLocIDs pairs the two
                        // lists that way.
                        var locTask = await _provider.Localization_SetAllAsync(locAreaId, language, IDFilteredLocalizations);

                        if (locTask.OperationResult != HierarchyProviderOperationResult.OK)
                        {
                            _log.Warn("Could not create localizations for language " + language + " and " + elementFormatInfo, locTask.Exception);
                            failed = true;
                            continue;
                        }

                        if (hasNewLocalizations)
                        {
                            failed |= UpdateElementFormatWithLocIDs(targetFormat, elementFormatInfo, pkgLogIdMap, language, valueFilteredLocalizations, locTask.Result);
                            // New label ids live in the format's field settings, so the modified
                            // format must be saved for the labels to be attached.
                            var updateLocIdsTask = await _provider.ElementFormat_ModifyAsync(targetFormat);
                            if (updateLocIdsTask.OperationResult != HierarchyProviderOperationResult.OK)
                            {
                                _log.Error("Could update " + elementFormatInfo + " with language " + language, updateLocIdsTask.Exception);
                                failed = true;
                            }
                        }

                        // Registers the ids just assigned so the next language reuses them for the
                        // same fields instead of creating new labels.
                        UpdateTargetLocIdMap(targetLocIdMap, targetFormat, locTask.Result, $"area {locAreaId} and language {language}", elementFormatInfo);
                    }
                }
            }

            if (failed)
            {
                ShowWarning("Updating some localizations for " + elementFormatInfo + " failed!" + Environment.NewLine + Environment.NewLine + "You can try to run the import again and just import the element formats.", caption);
            }

            return failed;
        }

        /// <summary>
        /// Pairs each returned label with the package label at the same index and writes the
        /// returned id into the one target document or element field with that field's CommonName.
        /// A field name that matches no field, or more than one, is logged and counted as a
        /// failure.
        /// </summary>
        private static bool UpdateElementFormatWithLocIDs(ElementFormat targetFormat, string elementFormatInfo, FieldToLocIdMap pkgLogIdMap, string language, List<LocalizationValue> pkgLocalizations, List<LocalizationValue> Result)
        {
            var failed = false;
            for (var index = 0; index < Result.Count; index++)
            {
                var result = Result[index];
                var docName = pkgLogIdMap.GetDocumentFieldNameOrDefault(pkgLocalizations[index].Id);
                if (!string.IsNullOrEmpty(docName))
                {
                    var fieldViewSettings = targetFormat.DocumentFieldViewSettings.Where(a => a.CommonName == docName).ToArray();
                    if (fieldViewSettings.Length == 1)
                    {
                        fieldViewSettings[0].LocID = result.Id;
                    }
                    else
                    {
                        _log.Warn($"Could find DocumentFieldViewSetting for field {docName} for localization #{result.Id}:{result.Value.FormatValue()} for language {language} and {elementFormatInfo}");
                        failed = true;
                    }
                }
                else
                {
                    var eleName = pkgLogIdMap.GetElementFieldNameOrDefault(pkgLocalizations[index].Id);
                    if (!string.IsNullOrEmpty(eleName))
                    {
                        var fieldViewSettings = targetFormat.ElementFieldViewSettings.Where(a => a.CommonName == eleName).ToArray();
                        if (fieldViewSettings.Length == 1)
                        {
                            fieldViewSettings[0].LocID = result.Id;
                        }
                        else
                        {
                            _log.Warn($"Could find ElementFieldViewSettings for field {eleName} for localization #{result.Id}:{result.Value.FormatValue()} for language {language} and {elementFormatInfo}");
                            failed = true;
                        }
                    }
                    else
                    {
                        _log.Warn($"Could not save localization #{result.Id}:{result.Value.FormatValue()} for language {language} and {elementFormatInfo}");
                        failed = true;
                    }
                }
            }

            return failed;
        }

        /// <summary>
        /// Adds to the map each positive returned id not yet known, together with the one document
        /// or element field setting holding that LocID. SingleOrDefault throws when two settings
        /// share the id. Ids held by no field are logged as stale and reported as a failure, though
        /// the caller ignores the result.
        /// </summary>
        private static bool UpdateTargetLocIdMap(FieldToLocIdMap targetLocIdMap, ElementFormat targetFormat, List<LocalizationValue> result, string locValuesInfo, string elementFormatInfo)
        {
            var failed = false;
            foreach (var locValue in result.Where(a => a.Id > 0))
            {
                if (!targetLocIdMap.HasLocId(locValue.Id))
                {
                    var documentFieldViewSetting = targetFormat.DocumentFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                    if (documentFieldViewSetting != null)
                    {
                        targetLocIdMap.Add(documentFieldViewSetting, documentFieldViewSetting.LocID);
                    }
                    else
                    {
                        var elementFieldViewSettings = targetFormat.ElementFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                        if (elementFieldViewSettings != null)
                        {
                            targetLocIdMap.Add(elementFieldViewSettings, elementFieldViewSettings.LocID);
                        }
                        else
                        {
                            _log.Warn($"Ignoring stale localization value #{locValue.Id}:{locValue.Value.FormatValue()} for {locValuesInfo}:" + " LogId not found in existing " + elementFormatInfo);
                            failed = true;
                        }
                    }
                }
            }

            return failed;
        }

        /// <summary>
        /// Returns true on failure after showing a message. For a normal target, the root name is
        /// first checked under the target element. If another item already uses it, the recommended
        /// name replaces targetElementName and is also written to targetElement.WebDavName. Formats
        /// are then created and the tree is copied with target format ids and built in one provider
        /// call.
        /// </summary>
        private async Task<bool> ImportFolderStructure(
            string targetElementName,
            HierarchyElement targetElement,
            int targetHierarchyId,
            String caption,
            Progress<int> progressIndicator = null)
        {
            if (!GlobalSite.Checked)
            {
                var checkElement = await _provider.Element_ValidateNameForCreateAsync(targetElementName, targetElement.ItemUri, 0);
                if (checkElement.OperationResult == HierarchyProviderOperationResult.OK)
                {
                    if (checkElement.Result != null && !checkElement.Result.FoundItemUri.Equals(targetElement.ItemUri, StringComparison.InvariantCultureIgnoreCase))
                    {
                        targetElement.WebDavName = checkElement.Result.RecommendedName;
                        targetElementName = checkElement.Result.RecommendedName;
                    }
                }
                else
                {
                    Extensions.Exception(_log, checkElement.Exception, "");
                    ShowError($"Cannot check the GlobalSite Name", caption);
                    return true;
                }
            }

            if (await VerifyFormats(Package, Package.FolderStructure, targetElement.SiteId, targetHierarchyId, caption))
                return true;
            var newFolderStruct = _formatMap.MapToNew(Package.FolderStructure);

            try
            {
                await _folderTemplateUtils.CreateFromTemplate(
                    targetElement,
                    newFolderStruct,
                    targetElementName,
                    _provider?.CurrentUser?.ID ?? 1,
                    progressIndicator,
                    null,
                    FolderAttributes.Checked,
                    GlobalSite.Checked,
                    true);
            }
            catch (FaultException<cyroRelFault> faultEx)
            {
                Extensions.Exception(_log, faultEx, "");

                if (faultEx.Detail.ErrorCode == cyroRelStatus.Message)
                {
                    // The server marks these two known failures with a bracketed tag at the end of
                    // its message. The first tag means the root folder name is already taken.
                    if (faultEx.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate1]"))
                    {
                        _log.Error($"A folder with name {targetElementName} already exists.", faultEx);
                        ShowError($"A folder with name {targetElementName} already exists.", caption);
                        return true;
                    }
                    if (faultEx.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate2]"))
                    {
                        _log.Error(faultEx.Detail.ExceptionMessage, faultEx);
                        ShowError(faultEx.Detail.ExceptionMessage, caption);
                        return true;
                    }
                }

                // Any other fault shows ErrorMessage and ExceptionMessage combined, falling back
                // to the exception's own message when both are empty.
                String message = new[] { faultEx.Detail?.ErrorMessage, faultEx.Detail?.ExceptionMessage }.JoinNotNull(": ");
                if (string.IsNullOrEmpty(message))
                    message = faultEx.Message;

                ShowError(message, caption);
                return true;
            }
            catch (Exception e)
            {
                Extensions.Exception(_log, e, "");

                ShowError(e.Message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each selected template is placed under the target's WebDAV path plus its exported
        /// relative path. The steps run in a fixed order: find or create the folder, check the
        /// name, upload the file, then register it as a template. The first failure stops all
        /// remaining templates.
        /// </summary>
        private async Task<bool> ImportDocTemplates(ItemURI targetItemURI, String caption)
        {
            var rootPath = await GetWebDavPath(targetItemURI, ex => LogAndShowError(() => $"Cannot get WebDav-Path for {targetItemURI}", caption, ex));
            if (rootPath == null)
                return true;
            var filteredDocTemplates = DocTemplates.SelectedVisuals.Select(a => a.Template);
            foreach (FullDocTemplate fullDocTemplate in filteredDocTemplates)
            {
                var path = rootPath + fullDocTemplate.RelativePath;
                // Appended to every message so the user sees which path and template were skipped.
                var skipped = Environment.NewLine + "  Path: " + path + Environment.NewLine + Environment.NewLine + "Template " + fullDocTemplate.Metadata.Name + " skipped.";
                try
                {
                    var folder = await GetOrCreateFolder(path, skipped, caption);
                    if (folder == null)
                        return true;
                    if (await VerifyUniqueName(fullDocTemplate, folder.ItemUri, skipped, caption))
                        return true;
                    if (await CreateDocTemplateDocument(fullDocTemplate, folder, skipped, caption))
                        return true;
                    if (await CreateDocTemplate(fullDocTemplate.Metadata, skipped, caption))
                        return true;
                }
                catch (Exception e)
                {
                    _log.Error("Failed to create document template!" + skipped, e);
                    ShowError("Failed to create document template!" + skipped, caption);
                    return true;
                }
            }
            return false;
        }

        private async Task<HierarchyElement> GetOrCreateFolder(string path, string skipped, string caption)
        {
            var folderUri = await GetFolderUri(path);

            if (folderUri == null)
            {
                // Missing folders are only created after the user answers Yes. Any other answer
                // skips the template as a failure.
                var decission = ShowQuestion("Could not get path of the document template!" + skipped + Environment.NewLine + Environment.NewLine + "Do you want to create the missing folder structure?", caption);
                if (MessageBoxResult.Yes != decission)
                    return null;

                folderUri = await CreateMissingFolders(path, caption, skipped);
                if (folderUri == null)
                    return null;
            }

            return await FetchFolder(folderUri, skipped, caption);
        }

        /// <summary>
        /// Walks the path prefixes and creates each missing level under the last existing one, then
        /// returns the URI of the deepest folder. For "/Top/A/B" the split is ["", "Top", "A",
        /// "B"], so starting at two segments gives the prefixes "/Top", "/Top/A" and "/Top/A/B". A
        /// missing top-level folder cannot be created.
        /// </summary>
        private async Task<string> CreateMissingFolders(string path, String caption, string skipped)
        {
            var user = _provider.CurrentUser;
            var stamp = DateTime.Now;
            String lastParentUri = null;
            ElementType parentType = ElementType.Folder;
            HierarchyElement currentParent;
            var folders = path.Split('/');
            for (int d = 2; d <= folders.Length; d++)
            {
                var parent = string.Join("/", folders.Take(d));
                var parentUri = await GetFolderUri(parent);
                if (parentUri == null)
                {
                    if (lastParentUri == null)
                    {
                        ShowError("Unable to create parent folder " + parent + ": Can not create top level folders!" + skipped, caption);
                        return null;
                    }

                    // Each created level uses the lowest-numbered element type allowed under its
                    // parent's type, and that type becomes the parent type for the next level.
                    parentType = HierarchyElement.AllowedChildTypes(parentType).OrderBy(a => (int)a).First();
                    currentParent = new HierarchyElement
                    {
                        WebDavName = folders[d - 1],
                        ElementType = parentType,
                        CreatorId = user.ID,
                        CreatorName = user.Name,
                        CreationDate = stamp,
                        ModifiedId = user.ID,
                        ModifiedName = user.Name,
                        ModifiedDate = stamp,
                        Description = $"Element created by import {DateTime.Now}"
                    };
                    var createResult = await _provider.Element_AddAsync(currentParent, lastParentUri);
                    if (createResult.OperationResult != HierarchyProviderOperationResult.OK)
                    {
                        ShowError("Error creating parent folder " + parent + "!" + skipped, caption);
                        return null;
                    }

                    lastParentUri = createResult.Result.NewItemUris.FirstOrDefault();
                }
                else
                {
                    // Prefixes deeper than the top level are read to learn their element type.
                    // Top-level entries are taken as Folder without a lookup.
                    if (parent.Substring(1).Contains("/"))
                    {
                        var gi = await _provider.Element_GetAsync(parentUri);
                        if (gi.OperationResult != HierarchyProviderOperationResult.OK)
                        {
                            ShowError("Error reading parent folder " + parent + "!" + skipped, caption);
                            return null;
                        }

                        parentType = gi.Result.ElementType;
                    }
                    else
                    {
                        parentType = ElementType.Folder;
                    }
                    lastParentUri = parentUri;
                }
            }

            return lastParentUri;
        }

        /// <summary>
        /// Returns null, after calling the optional error callback, when the lookup fails or yields
        /// an empty URI.
        /// </summary>
        private async Task<string> GetFolderUri(string webDavPath, Action error = null)
        {
            var nnn = await _provider.GetUriFromWebDav(webDavPath);
            if (nnn.OperationResult != HierarchyProviderOperationResult.OK || string.IsNullOrEmpty(nnn.Result))
            {
                error?.Invoke();
                return null;
            }
            return nnn.Result;
        }

        private async Task<HierarchyElement> FetchFolder(String folderUri, String skipped, String caption)
        {
            var folder = await _provider.Element_GetAsync(folderUri);
            if (folder.OperationResult != HierarchyProviderOperationResult.OK)
            {
                ShowError("Could not read folder of the document template!" + skipped, caption);
                return null;
            }

            return folder.Result;
        }

        private async Task<bool> VerifyUniqueName(FullDocTemplate dt, string folderUri, string skipped, String caption)
        {
            var checkName = await _provider.Document_ValidateNameForCreateAsync(dt.Document.WebDavName, folderUri);
            if (checkName.OperationResult != HierarchyProviderOperationResult.OK)
            {
                ShowError("Could check for distinct name of: " + dt.Document.WebDavName + skipped, caption);
                return true;
            }

            // A non-empty recommended name means the requested name is already used in that
            // folder.
            if (!string.IsNullOrEmpty(checkName.Result?.RecommendedName))
            {
                var message = "Could not create templates document: A document with this name " + dt.Document.WebDavName + " already exists at this location." + skipped;
                _log.Error(message);
                ShowError(message, caption);
                return true;
            }
            return false;
        }

        private async Task<bool> CreateDocTemplateDocument(FullDocTemplate dt, HierarchyElement folder, string skipped, String caption)
        {
            // The content is written to a temp file named after the document's file name, because
            // the provider uploads from a file path.
            var contentFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(dt.Document.WebDavName));
            try
            {
                File.WriteAllBytes(contentFile, dt.Content);
                var resp = await _provider.Document_CreateAsync(dt.Document, contentFile, folder, false);
                if (resp.OperationResult != HierarchyProviderOperationResult.OK)
                {
                    ShowError("Could not upload document template!" + skipped, caption);
                    return true;
                }

                // CreateDocTemplate needs this item URI to turn the uploaded document into a
                // template.
                dt.Metadata.TemplatePath = resp.Result.ItemUri;
            }
            catch (Exception e)
            {
                ShowError("Could not upload document template!" + skipped, caption);
                Extensions.Exception(_log, e, "Could not get upload document template!" + skipped);
                return true;
            }
            finally
            {
                // The temp file is removed on every path. A failed delete does not affect the
                // result.
                try
                {
                    File.Delete(contentFile);
                }
                catch
                {
                    // deletion is not required - ignored
                }
            }

            return false;
        }

        private async Task<bool> CreateDocTemplate(DocTemplate template, string skipped, String caption)
        {
            // Converts the uploaded document, then copies the new template id into the package
            // metadata so the update saves that metadata onto the new template. A failed metadata
            // update is shown as a warning but still stops the remaining templates.
            var documentTemplate = await _provider.DocTemplate_CreateOrGetAsync(template.TemplatePath);
            if (documentTemplate.OperationResult != HierarchyProviderOperationResult.OK)
            {
                ShowError("Template document uploaded but could not convert into a template!" + skipped, caption);
                return true;
            }

            template.Id = documentTemplate.Result.Template.Id;
            var updateResult = await _provider.DocTemplate_UpdateAsync(template);
            if (updateResult.OperationResult != HierarchyProviderOperationResult.OK)
            {
                ShowWarning("Document template created but some meta-data could not be saved!" + skipped, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// xmlFormat true reads XML only, false reads binary only, and null tries binary and then
        /// XML. Returns null after logging and showing an error when nothing could be read.
        /// </summary>
        private async Task<PackageContents> LoadPackage(string packageFilename, bool? xmlFormat)
        {
            PackageContents package = null;

            try
            {
                using (var stream = File.Open(packageFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    bool loadOnlyXml = xmlFormat == true;
                    bool loadOnlyBinary = xmlFormat == false;
                    bool loadAll = xmlFormat == null;

                    Exception packageError = null;
                    try
                    {
                        if (loadAll || loadOnlyBinary)
                        {
                            package = await ReadBinary(stream, packageFilename);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The binary error is kept rather than thrown, so the XML attempt can
                        // still succeed.
                        packageError = ex;
                    }

                    if (package == null)
                    {
                        if (loadAll || loadOnlyXml)
                        {
                            try
                            {
                                // The binary attempt consumed the stream, so it is rewound before
                                // reading XML.
                                stream.Seek(0, SeekOrigin.Begin);
                                package = ReadXml(stream, packageFilename);
                            }
                            catch
                            {
                                // When both formats fail, the XML error is swallowed here and the
                                // binary error is thrown below instead.
                                if (packageError == null)
                                    throw;
                            }
                        }
                    }

                    if (package == null && packageError != null)
                    {
                        throw packageError;
                    }
                }
            }
            catch (Exception e)
            {
                Extensions.Exception(_log, e, $"Cannot deserialize import package {packageFilename}, xmlFormat={xmlFormat.FormatValue()}");
                ShowError("Error while reading import package " + packageFilename, "Error");

                return null;
            }

            return package;
        }

        private static async Task<PackageContents> ReadBinary(Stream stream, string packageFile)
        {
            _log.Debug($"Trying to load binary package from {packageFile}.");
            // The whole file is read into one buffer sized from the stream length, which is cast
            // to int for the read.
            var data = new byte[stream.Length];
            await stream.ReadAsync(data, 0, (int)stream.Length);
            var package = Storage.DeserializeByte<PackageContents>(data);

            _log.Debug($"Loaded binary package from {packageFile}.");
            return package;
        }

        private static PackageContents ReadXml(Stream stream, string packageFile)
        {
            _log.Debug($"Trying to load XML package from {packageFile}.");
            var package = Storage.DeserializeDCS<PackageContents>(stream, Encoding.UTF8, null);
            _log.Debug($"Loaded XML package from {packageFile}.");
            return package;
        }

        /// <summary>
        /// Holds where the import writes: an item URI, its element, and the site and hierarchy ids
        /// derived from them. ElementName is the name used for the imported root folder.
        /// </summary>
        private class Target
        {
            public ItemURI ItemURI { get; }
            public HierarchyElement Element { get; }
            public int SiteId { get; }
            public int HierarchyId { get; }

            public String ElementName { get; set; }
            /// <summary>
            /// Uses the current selection. SiteId falls back to 0 when no element is selected, and
            /// ElementName stays unset until Import assigns it.
            /// </summary>
            public Target(IUIStateService uiStateInstance)
            {
                ItemURI = uiStateInstance.SelectedHierarchyElementItemURI;
                Element = uiStateInstance.SelectedHierarchyElement;
                SiteId = Element?.SiteId ?? 0;
                HierarchyId = ItemURI.HierarchyID;
            }
            /// <summary>
            /// Wraps a newly created element such as the global site, and takes the root name from
            /// the element's WebDAV name.
            /// </summary>
            public Target(HierarchyElement element)
            {
                ItemURI = new ItemURI(element.ItemUri);
                Element = element;
                SiteId = Element?.SiteId ?? 0;
                HierarchyId = ItemURI.HierarchyID;

                ElementName = element.WebDavName;
            }
        }
    }
}
