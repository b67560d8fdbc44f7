/*
 * Imports a previously exported settings package into the hierarchy selected in the UI: Initialize
 * loads the package file (binary, XML or both) and fills the selection lists, then the Import
 * command replays up to eight progress steps in order. The steps are global site creation and its
 * settings, element formats, folder structure, folder templates, document templates and search
 * forms. Element formats are imported first because later steps use the package-to-target format
 * id mapping that format import records in shared dictionaries. Most remote calls run with
 * ConfigureAwait(false), so every UI change is marshalled through DispatcherHelper.InvokeUi. Each
 * step reports failure by returning true, -1 or null, which stops the remaining steps.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Service;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Localization = cyroRel.Plugins.WPF.Localization;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    /// <summary>
    /// Import-side view model; the checkbox sections (GlobalSite, SubFolders, Formats,
    /// FolderTemplates, DocTemplates, SearchForms and others) and the provider come from the base
    /// class and are filled from the loaded package.
    /// </summary>
    public class ImportSettingsViewModel : SettingsViewModelBase
    {
        private static readonly ILogger _log = Log.ForContext<ImportSettingsViewModel>();

        public override string Button_Action_Text => Localization.Button_Import;

        public override DelegateCommand Button_Action
        {
            get { return new DelegateCommand(async () => { await Import(); }); }
        }

        /// <summary>
        /// Formats already present in the target, matched by element type and caption; Import
        /// replaces it with an empty list on each run and fills it only when no new global site is
        /// created, so formats for a new site are always created rather than updated.
        /// </summary>
        private List<ElementFormatInfo> _exitingTargetFormats = null;
        private FormatMapper _formatMap = null;
        /// <summary>
        /// Maps package format id to target format id. It is never cleared, so ids resolved in an
        /// earlier Import run on this instance are reused, and it is consulted both when importing
        /// formats and when remapping search-form labels.
        /// </summary>
        private readonly Dictionary<int, int> _formatMapping = new Dictionary<int, int>();
        /// <summary>
        /// Cache of source folder path to resolved target folder path, so each source
        /// site/hierarchy is resolved through WebDAV only once per instance.
        /// </summary>
        private readonly List<(FolderPath, FolderPath)> _folderPathMap = new List<(FolderPath, FolderPath)>();
        private PackageContents Package = null;
        private List<SearchFormInfo> _availableSearchForms = null;

        /// <summary>
        /// XmlFormat is left null so LoadPackage tries the binary format first and falls back to
        /// XML.
        /// </summary>
        public ImportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance, string packageFilename) : base(provider, UIStateInstance)
        {
            PackageFileName = packageFilename;
            XmlFormatVisibility = Visibility.Collapsed;
            XmlFormat = null;
        }

        /// <summary>
        /// Must complete before Import runs: it sets Package, the search-form list and the
        /// folder-template state that the UI initialisation and all import steps read. If the
        /// package cannot be read, the dialog is closed instead of throwing.
        /// </summary>
        public override async Task Initialize()
        {
            var caption = "Loading package";
            ProcessingText = caption + "...";

            // LoadPackage already logs and shows the error, so a null result only needs to close
            // the dialog.
            Package = await LoadPackage(PackageFileName, XmlFormat).ConfigureAwait(false);

            if (Package == null)
            {
                DispatcherHelper.InvokeUi(CloseOK);
                return;
            }

            ProcessingText = null;

            // The target is captured once so the later UI setup and the folder-template check use
            // the same target even if the selection changes while awaiting.
            var currentTarget = SelectedTarget;
            if (currentTarget.IsFlatAU != true)
            {
                caption = "Loading existing folder templates";
                ProcessingText = caption + "...";
                await RefreshAvailableFolderTemplates(Package.IncludeGlobalSite, SelectedTarget).ConfigureAwait(false);
            }

            caption = "Loading search forms";
            ProcessingText = caption + "...";
            // A failure here aborts initialisation with an exception after the message box,
            // because the search-form section cannot be built without the list of forms already on
            // the server.
            var fscr = await _provider.Search_ListFormsInfoAsync();
            if (fscr.IsFailure)
            {
                Show.Error("Error loading search forms", caption);
                throw new Exception("Error loading search forms");
            }

            _availableSearchForms = fscr.Result;

            // The continuations above may run on a thread-pool thread because of
            // ConfigureAwait(false), so all checkbox and list updates are marshalled to the UI
            // thread. Each section is enabled only when the package actually contains it, so the
            // user can narrow but never widen what is imported.
            DispatcherHelper.InvokeUi(() =>
            {
                GlobalSite.Checked = Package.IncludeGlobalSite;
                GlobalSite.Enabled = GlobalSite.Checked;
                if (GlobalSite.Checked)
                {
                    GlobalSite.AvailableVisuals = FormatSetting(Package.GlobalSiteSettings.Settings);
                    GlobalSite.SelectAll.Execute(null);
                }

                // Subscribed after Checked was set from the package, so the initial assignment
                // does not trigger a refresh; later toggles re-evaluate folder templates against a
                // new site or the current target.
                GlobalSite.PropertyChanged += GlobalSite_PropertyChanged;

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

                Initialize_FolderTemplates_UI(Package, currentTarget);

                DocTemplates.Checked = Package.IncludeDocTemplates;
                if (DocTemplates.Checked)
                {
                    DocTemplates.AvailableVisuals = FormatDocTemplates(Package.DocTemplates);
                    DocTemplates.SelectAll.Execute(null);
                }

                DocTemplates.Enabled = DocTemplates.HasAvailable;

                Initialize_SearchForms_UI(Package);
            });


            // When a new global site will be created, existence of folder templates must be judged
            // against a new site rather than the current target; this runs after the UI block so
            // the visuals it updates already exist.
            if (GlobalSite.Checked)
            {
                caption = "Loading existing folder templates";
                ProcessingText = caption + "...";
                await RefreshAvailableFolderTemplates(Package.IncludeGlobalSite, SelectedTarget).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fire-and-forget refresh; RefreshAvailableFolderTemplates catches and logs its own
        /// errors, so the discarded task does not surface exceptions here.
        /// </summary>
        private void GlobalSite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GlobalSite.Checked))
            {
                _ = Task.Run(() => RefreshAvailableFolderTemplates(GlobalSite.Checked, SelectedTarget));
            }
        }

        /// <summary>
        /// Runs the import steps strictly in order; a step returning failure stops all later steps
        /// via an early return. The finally block runs on every return and always resets the
        /// processing UI, and the dialog closes only when the method reaches its end without
        /// failure and with no collected messages.
        /// </summary>
        private async Task Import()
        {
            SetProcessingVisibleUI(true);
            // Maps a step number in the range 0 to 8 to a percentage, for example step 1.5 gives
            // 1.5 * 100 / 8 = 18.75, rounded to 19.
            void ProcessingStep(double i) => DispatcherHelper.InvokeUi(() => ProgressBarValue = (int) Math.Round((i * 100.0) / 8.0));

            bool failed = false;
            // Per-run state: the existing-format list and the folder format mapper are rebuilt for
            // each import, while _formatMapping persists.
            _exitingTargetFormats = new List<ElementFormatInfo>();
            _formatMap = new FormatMapper();
            try
            {
                var currentTarget = SelectedTarget;

                // The imported folder structure is created under the name of the exported root
                // folder rather than the selected target's name.
                if (Package.FolderStructure != null)
                {
                    currentTarget.ElementName = Package.FolderStructure.WebDavName;
                }

                //#1 - Create new GlobalSite (optional)
                ProcessingStep(1.0);
                // When a global site is created, it replaces the selected target for every later
                // step, so formats, folders and templates all go into the new site.
                if (GlobalSite.Checked)
                {
                    ProcessingText = "Creating Global Site" + "...";
                    currentTarget = await Import_CreateGlobalSite("Creating Global Site").ConfigureAwait(false);
                    if (currentTarget == null)
                    {
                        return;
                    }
                    
                    //#1.2 - Update Site attributes (optional)
                    ProcessingStep(1.5);
                    // Settings can only be written for a target that has a site id; otherwise this
                    // sub-step is skipped.
                    if (currentTarget.SiteId > 0)
                    {
                        ProcessingText = "Importing Global Site Settings" + "...";
                        failed = await Import_UpdateSettings(failed, "Importing Global Site Settings", currentTarget).ConfigureAwait(false);
                        if (failed)
                        {
                            return;
                        }
                    }
                }

                ProcessingStep(2.0);
                // Only an existing target can already hold matching formats; a freshly created
                // site starts without any, so no lookup is needed.
                if (!GlobalSite.Checked)
                {
                    //#2.0 - Update element formats
                    ProcessingText = "Fetching existing element formats" + "...";
                    _exitingTargetFormats.AddRange(await ListExistingElementFormats("Fetching existing element formats"));
                }

                ProcessingStep(3.0);
                // Every package format is imported when either format option is checked, not only
                // those referenced by folders; _formatMapping then makes later lookups for the
                // same package id return immediately.
                if (Formats.Checked || FormatsInSubFolders.Checked)
                {
                    ProcessingText = "Importing element formats" + "...";
                    for (var idx = 0; idx < Package.Formats.Count; idx++)
                    {
                        var pkgFormat = Package.Formats[idx];
                        var formatCaption = $"Importing element format: {pkgFormat.Caption} ({idx + 1} of {Package.Formats.Count})";
                        ProcessingText = formatCaption + "...";
                        if (await Import_CreateOrUpdateFormat(currentTarget, pkgFormat, formatCaption).ConfigureAwait(false) == -1)
                        {
                            return;
                        }
                    }
                }

                //#2.2 - Build folder structure (optional)
                ProcessingStep(4.0);
                // Sub-progress from the folder creator (0 to 100) is mapped into the range between
                // steps 4 and 5, for example 50 gives 4.5, which becomes 56 percent.
                if (SubFolders.Checked && Package.FolderStructure != null)
                {
                    ProcessingText = "Importing folder structure" + "...";
                    var progressIndicator = new Progress<int>(p => ProcessingStep(4.0+p/100.0*1.0));
                    if (await Import_FolderStructure(currentTarget, "Importing folder structure", progressIndicator).ConfigureAwait(false))
                    {
                        return;
                    }
                }

                ProcessingStep(5.0);
                //#2.3 - Create/update folder templates
                if (FolderTemplates.Checked && FolderTemplates.HasSelected)
                {
                    ProcessingText = "Importing folder templates" + "...";
                    if (await Import_FolderTemplates(Package.Formats, currentTarget, "Importing folder templates").ConfigureAwait(false))
                    {
                        return;
                    }
                }

                //#3 - Create/Update document doc templates (optional)
                ProcessingStep(6.0);
                if (DocTemplates.Checked && DocTemplates.HasSelected)
                {
                    ProcessingText = "Importing document templates" + "...";
                    if (await Import_DocTemplates(currentTarget.ItemURI, "Importing document templates").ConfigureAwait(false))
                    {
                        return;
                    }
                }

                //#5 - Create/Update Search forms (optional)
                ProcessingStep(7.0);
                // Search forms come last because their field labels are remapped to localization
                // ids of formats imported in the earlier steps.
                if (SearchForms.Checked && SearchForms.HasSelected)
                {
                    ProcessingText = "Importing search forms" + "...";
                    // The tuple's first value is null for a hard failure, false otherwise; the
                    // second flags that some field labels could not be remapped.
                    var (importResult, invalidLocalization) = await Import_SearchForms(Package, "Importing search forms", AllowInvalidLocalizations).ConfigureAwait(false);
                    if (invalidLocalization)
                    {
                        DispatcherHelper.InvokeUi(() => AllowInvalidLocalizationsVisibility = Visibility.Visible);
                    }

                    // Without the user's permission to import forms with invalid localizations,
                    // the run is turned into a failure after marking the offending forms; the now
                    // visible option lets the user allow them on a second run.
                    if (invalidLocalization && !AllowInvalidLocalizations)
                    {
                        RemoveSelectedSearchForm(a => a.InvalidLocalization?.Any() != true);
                        importResult = null;
                    }

                    if (importResult == null)
                    {
                        failed = true;
                        return;
                    }
                }

                ProcessingStep(8.0);
                // Short pause so the full progress bar is visible before the dialog can close.
                await Task.Delay(500);
            }
            catch
            {
                failed = true;
                throw;
            }
            finally
            {
                // Failure is shown by prefixing whatever step text was displayed last, so the user
                // sees which step stopped the import.
                ProcessingText = failed ? "FAILED: " + ProcessingText : "Import OK";
                SetProcessingVisibleUI(false);
            }

            // Reached only when no step returned early; any messages collected during the import
            // keep the dialog open.
            if (!failed && Messages?.Any() != true)
            {
                DispatcherHelper.InvokeUi(CloseOK);
            }
        }

        /// <summary>
        /// Creates the new global site named in the package, optionally assigns its element format,
        /// and tells the tree to reload and select it. Returns null on any failure after showing
        /// the error, which Import treats as a stop signal.
        /// </summary>
        private async Task<Target> Import_CreateGlobalSite(string caption)
        {
            // The global-site repository is looked up by its fixed WebDAV name among the
            // global-site type sites; the new site is created inside it.
            var sites = _provider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.GlobalSites);
            var globalSite = sites.ByWebDavName("GLOBALSITE");

            var targetElementName = Package.GlobalSiteSettings.Name;
            var newGlobalSite = new GlobalSite { Name = targetElementName, Repository = globalSite.WebDavName };
            var validateResult = await _provider.Element_ValidateNameForCreateAsync(targetElementName, globalSite.ItemUri, 0);
            if (validateResult.IsFailure)
            {
                LogAndShow.Error(() => $"Cannot check the GlobalSite name", caption, validateResult.Exception);
                return null;
            }

            // Any non-null validation result means the name is already taken, so creation is
            // refused rather than renamed.
            if (validateResult.Result != null)
            {
                LogAndShow.Error(() => "Cannot create GlobalSite " + targetElementName + ": A Site with this name already exists!", caption);
                return null;
            }

            var createResult = await _provider.GlobalSite_CreateAsync(newGlobalSite);
            if (this.CheckAndShowErrorMessage(createResult, caption, () => "create GlobalSite: " + targetElementName) != null)
            {
                return null;
            }

            // The created element is re-read so the target carries the server-assigned values
            // needed by later steps.
            var targetElementResult = await _provider.Element_GetAsync(createResult.Result);
            var targetElement = targetElementResult.Result;
            var createdTarget = Target.FromNewElement(targetElement);


            // A format id of 0 means the exported site had no format; otherwise the referenced
            // format must exist in the package, is imported first, and is then assigned to the new
            // site.
            if (Package.GlobalSiteSettings.FormatId != 0)
            {
                var pkgFormat = Package.Formats.FirstOrDefault(a => a.Id == Package.GlobalSiteSettings.FormatId);
                if (pkgFormat == null)
                {
                    Show.Error($"Cannot find element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()} for the GlobalSite {targetElementName}! Maybe the package is corrupt?", caption);
                    return null;
                }

                targetElement.FormatId = await Import_CreateOrUpdateFormat(createdTarget, pkgFormat, caption);
                if (targetElement.FormatId == -1)
                {
                    return null;
                }

                var setFormatResult = await _provider.Element_ModifyAsync(targetElement);
                if (this.CheckAndShowErrorMessage(setFormatResult, caption, () => $"assign element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()} (#{targetElement.FormatId}]) to the GlobalSite {targetElementName}") != null)
                {
                    return null;
                }
            }

            // Publishes a tree re-initialisation so the new site appears and is selected in the
            // hierarchy tree.
            EventAggregatorService.Instance.EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Publish(
                TreeReInitializeAndSelectArguments.Create(createdTarget.ItemURI, HierarchySiteType.GlobalSites)
            );

            return createdTarget;
        }

        /// <summary>
        /// Copies each selected global-site setting to the target. The incoming failed flag is
        /// returned unchanged unless a step fails. When the user chooses retry after a failed read
        /// or write, the loop moves on to the next setting; otherwise it stops with failure.
        /// </summary>
        private async Task<bool> Import_UpdateSettings(bool failed, string caption, Target target)
        {
            foreach (var selected in GlobalSite.SelectedVisuals)
            {
                var settingResult = await GetSiteSetting(selected.SettingName, target.HierarchyId.Value, target.SiteId.Value, target.ItemURI);
                if (CheckAndQueryErrorMessage(settingResult, caption, () => $"get setting {selected.SettingName}", out var retry) != null)
                {
                    if (retry) continue;
                    failed = true;
                    break;
                }

                var setting = settingResult.Result;
                if (setting.Value != selected.SettingValue)
                {
                    // Settings still at their default level are never overwritten here; the user
                    // can only choose to skip the setting (Yes) or stop the import (No).
                    if (setting.Level == SettingsLevel.Default)
                    {
                        if (Show.QuestionYesNo($"Not overwriting default setting {selected.SettingName}={setting.Value} with {selected.SettingValue.FormatValue()}{Environment.NewLine}{Environment.NewLine}Do you want to continue?", caption) == MessageBoxResult.Yes)
                        {
                            continue;
                        }

                        failed = true;
                        break;
                    }
                    else
                    {
                        setting.Value = selected.SettingValue;
                        var setSettingResult = await _provider.Setting_SetAsync(setting);
                        // A failed write stops the loop only when the user declines to retry; with
                        // retry the loop continues with the next setting.
                        if (CheckAndQueryErrorMessage(setSettingResult, caption, () => $"set setting {selected.SettingName}={selected.SettingValue.FormatValue()}", out retry) != null)
                        {
                            if (!retry)
                            {
                                failed = true;
                                break;
                            }
                        }
                    }
                }
            }

            return failed;
        }

        /// <summary>
        /// Creates or updates the target counterpart of one package format and returns its target
        /// id, or -1 when creation fails. Results are memoised in _formatMapping by package id, so
        /// each package format is sent to the server at most once per instance.
        /// </summary>
        private async Task<int> Import_CreateOrUpdateFormat(HierarchyDetails hierarchyDetails, ElementFormat pkgFormat, string caption, string relativePath = null)
        {
            // Repeated references to the same package format, for example from many folders,
            // return the id from the first import without another call.
            if (_formatMapping.TryGetValue(pkgFormat.Id, out int targetFormatId))
            {
                return targetFormatId;
            }
            
            var clonePkgFormat = pkgFormat.Clone();
            // The clone is bound to the target's site and hierarchy; a null target yields 0 for
            // both.
            clonePkgFormat.SiteId = hierarchyDetails?.SiteId ?? 0;
            clonePkgFormat.HierarchyId = hierarchyDetails?.HierarchyId ?? 0;

            // Matching happens before LocIDs are cleared; only element type and caption
            // (case-insensitive) are compared, so a same-named format of the target is updated in
            // place.
            var existingFormatInfo = FindFormatByTypeAndCaption(_exitingTargetFormats, clonePkgFormat);
            // Package LocIDs belong to the source system, so they are reset to 0;
            // UpdateLocalizations assigns target ids afterwards.
            clonePkgFormat.ElementFieldViewSettings.ForEach(a => a.LocID = 0);
            clonePkgFormat.DocumentFieldViewSettings.ForEach(a => a.LocID = 0);

            var elementFormatInfo = $"element format {clonePkgFormat.Caption.FormatValue()} for element type {clonePkgFormat.ElementType}";
            if (!string.IsNullOrEmpty(relativePath))
            {
                elementFormatInfo += " for element " + relativePath;
            }

            // Update path: the mapping is recorded before the server call, so a failed update only
            // warns and the existing format id is still used by later steps.
            if (existingFormatInfo != null)
            {
                _formatMapping.Add(pkgFormat.Id, existingFormatInfo.FormatId);
                clonePkgFormat.Id = existingFormatInfo.FormatId;

                var existingFormatResult = await _provider.ElementFormat_ModifyAsync(clonePkgFormat);
                if (existingFormatResult.IsFailure)
                {
                    _log.Warning(existingFormatResult.Exception, "Could not create {Format}", elementFormatInfo);
                    Show.Warn("Updating " + elementFormatInfo + " failed!", caption);
                }
            }
            else
            {
                // Create path: a failure returns -1 without recording a mapping, which makes
                // callers stop the import.
                var createFormatResult = await _provider.ElementFormat_CreateAsync(clonePkgFormat);
                if (createFormatResult.IsFailure)
                {
                    _log.Error(createFormatResult.Exception, "Could not create {Format}", elementFormatInfo);
                    Show.Warn("Creating " + elementFormatInfo + " failed!", caption);
                    return -1;
                }

                _formatMapping.Add(pkgFormat.Id, createFormatResult.Result);
                clonePkgFormat.Id = createFormatResult.Result;
            }

            // Runs for both the created and updated format; its failure result is only shown as a
            // warning and does not change the returned id.
            await UpdateLocalizations(pkgFormat, clonePkgFormat, caption);
            return clonePkgFormat.Id;
        }

        /// <summary>
        /// Rebuilds the localizations of a target format from the package, one language at a time,
        /// and returns true if any part failed. Field names link package LocIDs to target LocIDs: a
        /// package LocID is translated to a field's common name through the package format, then to
        /// the target field's LocID, or 0 when the target field has none yet.
        /// </summary>
        private async Task<bool> UpdateLocalizations(ElementFormat pkgFormat, ElementFormat targetFormat, string caption)
        {
            bool failed = false;
            string elementFormatInfo = $"element format #{targetFormat.Id} {targetFormat.Caption.FormatValue()} for element type {targetFormat.ElementType}";
            // Each map is built from its format's field view settings, so the target map starts
            // with the LocIDs left after the clone's reset or the server's stored values.
            var pkgLogIdMap = new FieldToLocIdMap(pkgFormat);
            var targetLocIdMap = new FieldToLocIdMap(targetFormat);
            // Localization area of the format, for example format id 42 gives area "EF-42".
            string locAreaId = $"EF-{targetFormat.Id}";


            // Delete all current localization entries for the Element format
            var deleteLocResult = await _provider.Localization_DeleteAsync(locAreaId, null);
            // All entries of the area are deleted first, so only the package's texts remain; if
            // the delete fails, nothing is written.
            if (deleteLocResult.IsFailure)
            {
                _log.Warning(deleteLocResult.Exception, "Could not delete current localizations for {Format}", elementFormatInfo);
                failed = true;
            }

            if (!failed)
            {
                // Per language: entries with an empty value or a non-positive id are ignored; the
                // rest are sent in one call for that language.
                foreach (var x in Package.Localizations[pkgFormat.Id])
                {
                    var language = x.Key;

                    // Copy all existing localization entries from the package to the target format
                    var pkgLocalizations = x.Value.Where(a => !string.IsNullOrEmpty(a.Value)).Where(a => a.Id > 0).ToList();
                    if (pkgLocalizations.Any())
                    {
                        var hasNewLocalizations = false;
                        // A target LocID of 0 asks the server for a new entry; hasNewLocalizations
                        // is captured by the lambda and ToList forces the mapping to run before
                        // the server call.
                        var locTargetCreate = pkgLocalizations.Select(localization =>
                        {
                            string fieldName = pkgLogIdMap.GetDocumentFieldNameOrDefault(localization.Id);
                            string elementFieldName = pkgLogIdMap.GetElementFieldNameOrDefault(localization.Id);

                            int targetLocId;
                            if (!string.IsNullOrEmpty(fieldName))
                            {
                                targetLocId = targetLocIdMap.GetDocumentLocIdOrDefault(fieldName);
                                if (targetLocId == 0)
                                    hasNewLocalizations = true;
                            }
                            else if (!string.IsNullOrEmpty(elementFieldName))
                            {
                                targetLocId = targetLocIdMap.GetElementLocIdOrDefault(elementFieldName);
                                if (targetLocId == 0)
                                    hasNewLocalizations = true;
                            }
                            else
                            {
                                targetLocId = 0;
                            }

                            if (!hasNewLocalizations)
                            {
                                _log.Warning("Localization #{LocId}:{LocValue} for area {Area} and language {Language} has no matching entry in the {Format}", localization.Id, localization.Value, locAreaId, language, elementFormatInfo);
                            }
                            return new LocalizationValue { Id = targetLocId, Value = localization.Value };
                        }).ToList();

                        // The returned list carries the target ids the server used, including
                        // newly assigned ones.
                        var locTask = await _provider.Localization_SetAllAsync(locAreaId, language, locTargetCreate);
                        if (locTask.IsFailure)
                        {
                            _log.Warning(locTask.Exception, "Could not create localizations for language {Language} and {Format}", language, elementFormatInfo);
                            failed = true;
                        }
                        else
                        {
                            if (hasNewLocalizations)
                            {
                                // New ids are written into the format's field settings and the
                                // format is saved, so the fields point at the new localization
                                // entries.
                                failed |= UpdateElementFormatWithLocIDs(targetFormat, elementFormatInfo, pkgLogIdMap, language, pkgLocalizations, locTask.Result);

                                var updateLocResult = await _provider.ElementFormat_ModifyAsync(targetFormat);
                                if (updateLocResult.IsFailure)
                                {
                                    _log.Error(updateLocResult.Exception, "Could not update {Format} with language {Language}", elementFormatInfo, language);
                                    failed = true;
                                }
                            }

                            // Registers newly assigned ids in the target map, so the next language
                            // reuses them instead of creating another entry for the same field.
                            UpdateTargetLocIdMap(targetLocIdMap, targetFormat, locTask.Result, $"area {locAreaId} and language {language}", elementFormatInfo);
                        }
                    }
                }
            }

            if (failed)
            {
                Show.Warn($"Updating some localizations for {elementFormatInfo} failed!{Environment.NewLine}{Environment.NewLine}You can try to run the import again and just import the element formats.", caption);
            }

            return failed;
        }

        /// <summary>
        /// Writes returned localization ids into the matching field view settings of the target
        /// format and returns true when any value could not be placed. Result[i] is paired with
        /// pkgLocalizations[i], so it relies on the server returning values in the order they were
        /// sent.
        /// </summary>
        private static bool UpdateElementFormatWithLocIDs(ElementFormat targetFormat, string elementFormatInfo, FieldToLocIdMap pkgLogIdMap, string language, List<LocalizationValue> pkgLocalizations, List<LocalizationValue> Result)
        {
            bool b = false;
            // Document fields are tried before element fields; a field is updated only when
            // exactly one setting has that common name, and zero or several matches are logged and
            // counted as a failure.
            for (var i = 0; i < Result.Count; i++)
            {
                var locValue = Result[i];
                string fieldName = pkgLogIdMap.GetDocumentFieldNameOrDefault(pkgLocalizations[i].Id);
                if (!string.IsNullOrEmpty(fieldName))
                {
                    var settings = targetFormat.DocumentFieldViewSettings.Where(a => a.CommonName == fieldName).ToArray();
                    if (settings.Length == 1)
                    {
                        settings[0].LocID = locValue.Id;
                    }
                    else
                    {
                        _log.Warning("Could find DocumentFieldViewSetting for field {DocName} for localization #{LocId}:{LocValue} for language {Language} and {Format}", fieldName, locValue.Id, locValue.Value, language, elementFormatInfo);
                        b = true;
                    }
                }
                else
                {
                    var elementFieldName = pkgLogIdMap.GetElementFieldNameOrDefault(pkgLocalizations[i].Id);
                    if (!string.IsNullOrEmpty(elementFieldName))
                    {
                        var settings = targetFormat.ElementFieldViewSettings.Where(a => a.CommonName == elementFieldName).ToArray();
                        if (settings.Length == 1)
                        {
                            settings[0].LocID = locValue.Id;
                        }
                        else
                        {
                            _log.Warning("Could find ElementFieldViewSettings for field {Field} for localization #{LocId}:{LocValue} for language {Language} and {Format}", elementFieldName, locValue.Id, locValue.Value.FormatValue(), language, elementFormatInfo);
                            b = true;
                        }
                    }
                    else
                    {
                        _log.Warning("Could not save localization #{LocId}:{LocValue} for language {Language} and {Format}", locValue.Id, locValue.Value.FormatValue(), language, elementFormatInfo);
                        b = true;
                    }
                }
            }

            return b;
        }
        /// <summary>
        /// Adds target LocIDs that the map does not know yet, by finding the field setting that now
        /// carries each id, and returns true when an id belongs to no field.
        /// </summary>
        private static bool UpdateTargetLocIdMap(FieldToLocIdMap targetLocIdMap, ElementFormat targetFormat, List<LocalizationValue> result, string locValuesInfo, string elementFormatInfo)
        {
            bool b = false;
            foreach (var locValue in result.Where(a => a.Id > 0))
            {
                // Only ids greater than 0 and not yet mapped are examined; SingleOrDefault expects
                // at most one document or element field per LocID.
                if (!targetLocIdMap.HasLocId(locValue.Id))
                {
                    // Document field settings are searched before element field settings for the
                    // same id.
                    var targetDocSettings = targetFormat.DocumentFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                    if (targetDocSettings != null)
                    {
                        targetLocIdMap.Add(targetDocSettings, targetDocSettings.LocID);
                    }
                    else
                    {
                        var targetEleSettings = targetFormat.ElementFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                        if (targetEleSettings != null)
                        {
                            targetLocIdMap.Add(targetEleSettings, targetEleSettings.LocID);
                        }
                        else
                        {
                            // Ids without an owning field are only logged and skipped; they are
                            // not removed from the server.
                            _log.Warning("Ignoring stale localization value #{LocId}:{LocValue} for {Info}:", locValue.Id, locValue.Value, locValuesInfo+" LogId not found in existing "+elementFormatInfo);
                            b = true;
                        }
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Imports formats used by the exported folder tree and then creates the tree below the
        /// target. Returns true on any failure after showing it, false on success.
        /// </summary>
        private async Task<bool> Import_FolderStructure(Target currentTarget, string caption, IProgress<int> progressIndicator = null)
        {
            // When importing into an existing hierarchy, a conflicting root name is replaced by
            // the server's recommended name instead of failing; a new global site needs no such
            // check.
            if (GlobalSite.Checked == false)
            {
                var targetNameResult = await _provider.Element_ValidateNameForCreateAsync(currentTarget.ElementName, currentTarget.Element.ItemUri, 0);
                if (targetNameResult.IsSuccess)
                {
                    // A non-null validation result carries the recommended alternative name, which
                    // is applied to both the element and the target name.
                    if (targetNameResult.Result != null)
                    {
                        currentTarget.Element.WebDavName = targetNameResult.Result.RecommendedName;
                        currentTarget.ElementName = targetNameResult.Result.RecommendedName;
                    }
                }
                else
                {
                    _log.Error(targetNameResult.Exception, "Error occurred");
                    Show.Error($"Cannot check the GlobalSite Name", caption);
                    return true;
                }
            }

            // Walks the whole tree, imports each referenced format and fills _formatMap; any
            // missing or failing format stops before anything is created.
            if (await VerifyFormats(Package.Formats, Package.FolderStructure, currentTarget, caption))
            {
                return true;
            }

            // Produces the tree to create, with package format ids replaced by the target ids
            // recorded by VerifyFormats.
            var mappedFolder = _formatMap.MapToNew(Package.FolderStructure, currentTarget);

            try
            {
                // Security is skipped and the current user id is used as creator, with 1 when the
                // provider is null; folder attributes and global-site mode follow the checkboxes.
                await _hierarchyElementCreator.CreateFromTemplate(
                    currentTarget.Element,
                    mappedFolder,
                    currentTarget.ElementName,
                    _provider?.GetCurrentUserIdSync() ?? 1,
                    progressIndicator,
                    null,
                    FolderAttributes.Checked,
                    GlobalSite.Checked,
                    skipSecurity: true
                );
            }
            catch (FaultException<cyroRelFault> ex)
            {
                _log.Error(ex, "Error occurred");
                // Two server message suffixes on an unknown-error fault are distinguished: one is
                // reported as an existing folder name, the other shows the server's exception
                // message.
                if (ex.Detail.ErrorCode == cyroRelStatus.UnknownError)
                {
                    if (ex.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate1]"))
                    {
                        _log.Error(ex, "A folder with name {ElementName} already exists.", currentTarget.ElementName);
                        Show.Error($"A folder with name {currentTarget.ElementName} already exists.", caption);
                        return true;
                    }
                    else if (ex.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate2]"))
                    {
                        _log.Error(ex, "ExceptionMessage={ExceptionMessage}", ex.Detail.ExceptionMessage);
                        Show.Error(ex.Detail.ExceptionMessage, caption);
                        return true;
                    }
                }

                // Combines the fault's error and exception messages; when that yields nothing, the
                // exception's own message is shown.
                var details = new[] { ex.Detail?.ErrorMessage, ex.Detail?.ExceptionMessage }.JoinNotNull(": ");
                if (string.IsNullOrEmpty(details))
                {
                    details = ex.Message;
                }

                Show.Error(details, caption);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error occurred");
                Show.Error($"{ex.Message}", caption);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uploads each selected document template into the folder given by its relative path below
        /// the target and registers it as a template. The first failure stops the loop and returns
        /// true; templates processed before it stay imported.
        /// </summary>
        private async Task<bool> Import_DocTemplates(ItemURI targetItemURI, string caption)
        {
            string rootPath = await GetWebDavPath(targetItemURI, (ex) =>
            {
                LogAndShow.Error(() => $"Cannot get WebDav-Path for {targetItemURI}", caption, ex);
            });
            // A null path has already been reported through the error callback.
            if (rootPath == null) return true;

            foreach (var dt in DocTemplates.SelectedVisuals.Select(a => a.Template))
            {
                // The relative path is appended directly, so it is expected to start with the path
                // separator, for example root "/Site" and "/Docs" give "/Site/Docs".
                string targetWebDavPath = rootPath + dt.RelativePath;
                var skipped = $"{Environment.NewLine}  Path: {targetWebDavPath}{Environment.NewLine}{Environment.NewLine}Template {dt.Metadata.Name} skipped.";
                try
                {
                    // The order matters: the folder must exist before the name check, and the
                    // upload must succeed first because it sets the TemplatePath used by
                    // CreateDocTemplate.
                    var folder = await GetOrCreateFolder(targetWebDavPath, skipped, caption);
                    if (folder == null) return true;
                    if (await VerifyUniqueName(dt, folder.ItemUri, skipped, caption)) return true;

                    if (await CreateDocTemplateDocument(dt, folder, skipped, caption)) return true;
                    if (await CreateDocTemplate(dt.Metadata, skipped, caption)) return true;
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "Failed to create document template!" + skipped);
                    Show.Error("Failed to create document template!" + skipped, caption);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the WebDAV path to a folder; if it does not exist, the user may let missing
        /// levels be created. Returns null when the user declines or creation or reading fails.
        /// </summary>
        private async Task<HierarchyElement> GetOrCreateFolder(string path, string skipped, string caption)
        {
            var folderUri = await GetFolderUri(path);
            if (folderUri == null)
            {
                var result = Show.QuestionYesNo($"Could not get path of the document template!{skipped}{Environment.NewLine}{Environment.NewLine}Do you want to create the missing folder structure?", caption);
                if (MessageBoxResult.Yes != result) return null;

                folderUri = await CreateMissingFolders(path, path, skipped);
                if (folderUri == null) return null;
            }

            return await FetchFolder(folderUri, skipped, caption);
        }

        /// <summary>
        /// Walks each prefix of the path, reusing existing folders and creating missing ones under
        /// the deepest known parent, and returns the URI of the last level or null on failure.
        /// </summary>
        private async Task<string> CreateMissingFolders(string path, string caption, string skipped)
        {
            var currentUser = _provider.GetCurrentUserDetailsSync();
            var now = DateTime.Now;
            string lastParentUri = null;
            var elementType = ElementType.Folder;
            var folders = path.Split('/');
            // Splitting a leading-slash path yields an empty first part, so i starts at 2:
            // "/A/B/C" gives ["", "A", "B", "C"] and the prefixes "/A", "/A/B", "/A/B/C" with i =
            // 2, 3, 4.
            for (var i = 2; i <= folders.Length; i++)
            {
                var parent = string.Join("/", folders.Take(i));
                var parentUri = await GetFolderUri(parent);
                if (parentUri == null)
                {
                    // A missing first-level prefix has no known parent, so top-level elements are
                    // never created here.
                    if (lastParentUri == null)
                    {
                        Show.Error("Unable to create parent folder " + parent + ": Can not create top level folders!" + skipped, caption);
                        return null;
                    }

                    // Each new level uses the allowed child type with the lowest numeric value
                    // under the previous level's type; that type then becomes the parent type for
                    // the next level.
                    elementType = HierarchyElement.AllowedChildTypes(elementType).OrderBy(a => (int)a).First();
                    var newFolder = new HierarchyElement
                    {
                        WebDavName = folders[i - 1],
                        ElementType = elementType,
                        CreatorId = currentUser.Id,
                        CreatorName = currentUser.Name,
                        CreationDate = now,
                        ModifiedId = currentUser.Id,
                        ModifiedName = currentUser.Name,
                        ModifiedDate = now,
                        Description = $"Element created by import {DateTime.Now}"
                    };

                    var createResult = await _provider.Element_AddAsync(newFolder, lastParentUri);
                    if (createResult.IsFailure)
                    {
                        Show.Error("Error creating parent folder " + parent + "!" + skipped, caption);
                        return null;
                    }

                    // The first URI returned by the create call becomes the parent for the next
                    // level.
                    lastParentUri = createResult.Result.NewItemUris.FirstOrDefault();
                }
                else
                {
                    // Prefixes below the top level take their element type from the server; a
                    // top-level prefix such as "/A" is treated as a plain folder.
                    if (parent.Substring(1).Contains("/"))
                    {
                        var folderResult = await _provider.Element_GetAsync(parentUri);
                        if (folderResult.IsFailure)
                        {
                            Show.Error("Error reading parent folder " + parent + "!" + skipped, caption);
                            return null;
                        }

                        elementType = folderResult.Result.ElementType;
                    }
                    else
                    {
                        // 2nd Level Element? Use CMS.
                        elementType = ElementType.Folder;
                    }

                    lastParentUri = parentUri;
                }
            }

            return lastParentUri;
        }

        /// <summary>
        /// Reads the folder element; on failure it shows the error and returns null.
        /// </summary>
        private async Task<HierarchyElement> FetchFolder(string folderUri, string skipped, string caption)
        {
            var folderResult = await _provider.Element_GetAsync(folderUri);
            if (folderResult.IsFailure)
            {
                Show.Error("Could not read folder of the document template!" + skipped, caption);
                return null;
            }

            return folderResult.Result;
        }

        /// <summary>
        /// Returns true when the template document's name cannot be checked or is already used in
        /// the target folder.
        /// </summary>
        private async Task<bool> VerifyUniqueName(FullDocTemplate dt, string folderUri, string skipped, string caption)
        {
            var checkNameResult = await _provider.Document_ValidateNameForCreateAsync(dt.Document.WebDavName, parentItemUri: folderUri);
            if (checkNameResult.IsFailure)
            {
                Show.Error("Could check for distinct name of: " + dt.Document.WebDavName + skipped, caption);
                return true;
            }
            // The server suggests another name only when the requested one is taken, so any
            // recommended name counts as a conflict.
            if (!string.IsNullOrEmpty(checkNameResult.Result?.RecommendedName))
            {
                var msg = "Could not create templates document: A document with this name " + dt.Document.WebDavName + " already exists at this location." + skipped;
                _log.Error(msg);
                Show.Error(msg, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the template content to a temporary file named after the document, uploads it
        /// into the folder, and stores the new item URI in the template metadata. Returns true on
        /// failure.
        /// </summary>
        private async Task<bool> CreateDocTemplateDocument(FullDocTemplate dt, HierarchyElement folder, string skipped, string caption)
        {
            string tempFolder = Path.GetFullPath(Path.GetTempPath());
            string contentFile = Path.GetFullPath(Path.Combine(tempFolder, dt.Document.WebDavName ?? string.Empty));
            // The full path must stay inside the temp folder and be longer than it, so names like
            // "..\x" or an empty name are rejected before any file is written.
            if (!contentFile.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase) || contentFile.Length <= tempFolder.Length)
            {
                _log.Error("Invalid document name {WebDavName} of document template!" + skipped, dt.Document.WebDavName);
                Show.Error("Could not upload document template!" + skipped, caption);
                return true;
            }

            try
            {
                File.WriteAllBytes(contentFile, dt.Content);
                var uploadResult = await _provider.Document_CreateAsync(dt.Document, contentFile, folder, false);
                if (uploadResult.IsFailure)
                {
                    Show.Error("Could not upload document template!" + skipped, caption);
                    return true;
                }

                // CreateDocTemplate reads this path to turn the uploaded document into a template.
                dt.Metadata.TemplatePath = uploadResult.Result.ItemUri;
            }
            catch (Exception ex)
            {
                Show.Error("Could not upload document template!" + skipped, caption);
                _log.Error(ex, "Could not get upload document template!" + skipped);
                return true;
            }
            finally
            {
                // The temporary file is deleted on every path; errors from the delete are ignored
                // so they do not replace the result.
                try
                {
                    File.Delete(contentFile);
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Turns the uploaded document into a template or fetches the existing one, then saves the
        /// package metadata under the server's template id. Returns true if either call fails.
        /// </summary>
        private async Task<bool> CreateDocTemplate(Common.DocTemplates.DocTemplate template, string skipped, string caption)
        {
            var docTemplateResult = await _provider.DocTemplate_CreateOrGetAsync(template.TemplatePath);
            if (docTemplateResult.IsFailure)
            {
                Show.Error("Template document uploaded but could not convert into a template!" + skipped, caption);
                return true;
            }

            // The server id must be set before the update so the metadata goes to the correct
            // template.
            template.Id = docTemplateResult.Result.Template.Id;
            var updateMetadataResult = await _provider.DocTemplate_UpdateAsync(template);
            if (updateMetadataResult.IsFailure)
            {
                Show.Warn("Document template created but some meta-data could not be saved!" + skipped, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// First format with the same element type and a caption equal ignoring case, or null.
        /// </summary>
        private static ElementFormatInfo FindFormatByTypeAndCaption(List<ElementFormatInfo> formats, ElementFormat format)
        {
            return formats.FirstOrDefault(f => f.ElementType == format.ElementType && CaptionEquals(f.Caption, format.Caption));
        }

        private static bool CaptionEquals(string leftCaption, string rightCaption)
        {
            // "Report" and "REPORT" are treated as the same caption.
            return string.Equals(leftCaption, rightCaption, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Depth-first walk of an exported folder tree that imports every referenced format and
        /// records it in _formatMap, then rebinds each element to the target site. Returns true at
        /// the first failure without visiting the rest.
        /// </summary>
        private async Task<bool> VerifyFormats(List<ElementFormat> packageFormats, HierarchyElementRecursive element, HierarchyDetails hierarchyDetails, string caption, string relativePath = null)
        {
            var targetSiteId = hierarchyDetails?.SiteId ?? 0;

            // Builds the element's path for messages, for example a child "Docs" under "/Root"
            // gives "/Root/Docs".
            relativePath = relativePath + "/" + element.WebDavName;

            if (element.FormatId > 0)
            {
                // SingleOrDefault requires at most one package format with this id; none means the
                // package does not contain the format referenced by the folder.
                var pkgFormat = packageFormats.SingleOrDefault(f => f.Id == element.FormatId);
                if (pkgFormat == null)
                {
                    _log.Error("Could not find FormatID={FormatId} in Package.Formats!", element.FormatId);
                    Show.Error($"Could not find FormatID={element.FormatId} in Package.Formats for element {relativePath}! Maybe the exported package is corrupt?", caption);
                    return true;
                }

                // Update/Import needed
                int targetFormatId = await Import_CreateOrUpdateFormat(hierarchyDetails, pkgFormat, caption, relativePath);
                if (targetFormatId == -1)
                {
                    return true;
                }

                // Records the target id for this element so MapToNew can substitute it later.
                _formatMap.Add(element, targetFormatId);
            }

            // Every element, with or without a format, is bound to the target site (0 when there
            // are no details).
            element.SiteId = targetSiteId;

            foreach (var item in element.Children)
            {
                if (await VerifyFormats(packageFormats, item, hierarchyDetails, caption, relativePath))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves a WebDAV path to an item URI, returning null and invoking the optional callback
        /// when the call fails or returns an empty URI.
        /// </summary>
        private async Task<string> GetFolderUri(string webDavPath, Action error = null)
        {
            var resultUri = await _provider.GetUriFromWebDav(webDavPath);
            if (resultUri.IsFailure || string.IsNullOrEmpty(resultUri.Result))
            {
                error?.Invoke();
                return null;
            }

            return resultUri.Result;
        }

        /// <summary>
        /// Reads the package file; xmlFormat null tries binary then XML, true reads only XML, false
        /// only binary. Any error is logged and shown, and null is returned so the caller can close
        /// the dialog.
        /// </summary>
        private async Task<PackageContents> LoadPackage(string packageFilename, bool? xmlFormat)
        {
            try
            {
                using (var stream = File.Open(packageFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Exactly one of the three flags is true for each value of xmlFormat.
                    bool loadOnlyXml = xmlFormat ?? false;
                    bool loadOnlyBinary = false == xmlFormat;
                    bool loadAll = xmlFormat == null;

                    PackageContents package = null;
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
                        packageError = ex;
                    }

                    // XML is tried only when binary reading produced nothing; the stream is
                    // rewound because the binary attempt consumed it.
                    if (package == null && (loadAll || loadOnlyXml))
                    {
                        try
                        {
                            stream.Seek(0, SeekOrigin.Begin);
                            package = ReadXml(stream, packageFilename);
                        }
                        catch
                        {
                            // When binary reading already failed, the XML error is swallowed and
                            // the binary error is thrown instead; otherwise the XML error is
                            // rethrown.
                            if (packageError == null)
                            {
                                throw;
                            }
                        }
                    }


                    // Covers a failed binary-only load, whose exception would otherwise be lost.
                    if (package == null && packageError != null)
                    {
                        throw packageError;
                    }

                    return package;
                }
            }
            catch (Exception e)
            {
                // Every load error ends here, so callers only see a null package.
                _log.Error(e, "Cannot deserialize import package {PackageFile}, xmlFormat={XmlFormat}", packageFilename, xmlFormat);
                Show.Error("Error while reading import package " + packageFilename, null);
                return null;
            }
        }

        /// <summary>
        /// Reads the whole stream into a byte array and deserializes the package from it.
        /// </summary>
        private static async Task<PackageContents> ReadBinary(Stream stream, string packageFile)
        {
            _log.Debug("Trying to load binary package from {PackageFile}.", packageFile);
            var data = new byte[stream.Length];
            await stream.ReadAsync(data, 0, (int)stream.Length);
            var package = Storage.DeserializeByte<PackageContents>(data);
            _log.Debug("Loaded binary package from {PackageFile}.", packageFile);
            return package;
        }

        /// <summary>
        /// Deserializes the package as UTF-8 XML directly from the stream.
        /// </summary>
        private static PackageContents ReadXml(Stream stream, string packageFile)
        {
            _log.Debug("Trying to load XML package from {PackageFile}.", packageFile);
            var package = Storage.DeserializeDCS<PackageContents>(stream, Encoding.UTF8, null);
            _log.Debug("Loaded XML package from {PackageFile}.", packageFile);
            return package;
        }

        /// <summary>
        /// Fills the folder-template section; the visuals are formatted against the target and the
        /// template lists loaded by RefreshAvailableFolderTemplates, so that refresh must have run
        /// first. Must be called on the UI thread.
        /// </summary>
        private void Initialize_FolderTemplates_UI(PackageContents package, HierarchyDetails currentHierarchy)
        {
            FolderTemplates.Checked = package.IncludeFolderTemplates;
            if (FolderTemplates.Checked)
            {
                FolderTemplates.AvailableVisuals = FolderTemplatesTools.FormatFolderTemplates(
                    package.FolderTemplates,
                    currentHierarchy,
                    _availableFolderTemplates,
                    _allFolderTemplates
                );
                FolderTemplates.SelectAll.Execute(null);
            }

            FolderTemplates.Enabled = FolderTemplates.HasAvailable;
        }

        /// <summary>
        /// Reloads existing folder templates and updates the Exists state of the visuals; errors
        /// are logged and swallowed, since it also runs fire-and-forget.
        /// </summary>
        private async Task RefreshAvailableFolderTemplates(bool includeGlobalSite, HierarchyDetails currentHierarchy)
        {
            // With a new global site, templates are compared against a new site instead of the
            // currently selected hierarchy.
            HierarchyDetails hierarchyDetails = HierarchyDetails.NewSite;
            if (!includeGlobalSite)
            {
                hierarchyDetails = currentHierarchy;
            }

            try
            {
                await UpdateFolderTemplateExistsState(hierarchyDetails);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error reloading folder templates {Details}", hierarchyDetails);
            }
        }

        /// <summary>
        /// Imports the selected folder templates into the target, creating new ones or updating
        /// same-named ones, after importing the formats their folders use. Returns true on the
        /// first validation or server failure.
        /// </summary>
        private async Task<bool> Import_FolderTemplates(List<ElementFormat> packageFormats, Target currentTarget, string caption)
        {
            // Existence is re-evaluated against the actual target, which may be a newly created
            // site.
            await UpdateFolderTemplateExistsState(currentTarget).ConfigureAwait(false);

            var toImport = FolderTemplates.SelectedVisuals.ToArray();
            // For an existing target, templates tied to another site or already present are
            // rejected as a whole batch; a new target skips both checks.
            if (false == currentTarget.IsNew)
            {
                var wrongSite = FolderTemplatesTools.TemplatesWithWrongSite(toImport, currentTarget).ToArray();
                if (wrongSite.Any())
                {
                    LogAndShow.Error(() => "Cannot import folder templates from other sites. " + wrongSite.JoinNotNull(", "), caption);
                    return true;
                }

                var exists = FolderTemplatesTools.TemplatesWithAnyExistsReason(toImport).ToArray();
                if (exists.Any())
                {
                    LogAndShow.Warn(() => "Cannot import folder templates which already exists: " + exists.JoinNotNull(", "), caption);
                    return true;
                }
            }

            // Duplicate names within the selection are rejected for every target.
            var withDuplicateName = FolderTemplatesTools.TemplatesWithDuplicateName(toImport).ToArray();
            if (withDuplicateName.Any())
            {
                LogAndShow.Warn(() => "Cannot import folder template with duplicate names: " + withDuplicateName.JoinNotNull(", "), caption);
                return true;
            }

            foreach (var folderTemplate in toImport.Select(a => a.Template))
            {
                // Formats used in the template's folder tree are imported first so _formatMap can
                // translate them.
                if (await VerifyFormats(packageFormats, folderTemplate.Folder, currentTarget, caption))
                {
                    return true;
                }

                // A template with the same name, compared ignoring case, is updated in place and
                // must report Updated.
                var clone = _availableFolderTemplates.FirstOrDefault(aft => aft.Name.Equals(folderTemplate.Name, StringComparison.InvariantCultureIgnoreCase));
                if (clone != null)
                {
                    clone.Description = folderTemplate.Description;
                    clone.Icon = folderTemplate.Icon;
                    clone.Folder = _formatMap.MapToNew(folderTemplate.Folder, currentTarget);
                    clone.Name = folderTemplate.Name;

                    var updateResult = await _provider.UpdateFolderTemplate(clone);
                    if (!updateResult.IsSuccess || updateResult.Result.Status != cyroRel.Common.FolderTemplates.FolderTemplateResultStatus.Updated)
                    {
                        LogAndShow.Error(() => $"Could not update folder template {clone.Name}. See log for details!", caption, updateResult.Exception);
                        return true;
                    }
                }
                else
                {
                    var newTemplate = MapFolderTemplate(_formatMap, folderTemplate, currentTarget);
                    // An empty ID gets a fresh GUID so the server receives a unique identifier.
                    if (Guid.Empty == newTemplate.ID)
                    {
                        newTemplate.ID = Guid.NewGuid();
                    }

                    var createResult = await _provider.CreateFolderTemplate(newTemplate);
                    if (createResult.IsSuccess)
                    {
                        // Only the Created status counts as success; any other status stops the
                        // import.
                        if (createResult.Result.Status == cyroRel.Common.FolderTemplates.FolderTemplateResultStatus.Created)
                        {
                            continue;
                        }

                        LogAndShow.Error(() => $"Could not create folder template {newTemplate.Name}: Result: {createResult.Result.Status}", caption);
                        return true;
                    }
                    else
                    {
                        LogAndShow.Error(() => $"Could not create folder template {newTemplate.Name}. See log for details!", caption, createResult.Exception);
                        return true;
                    }
                }
            }

            // Refreshes the Exists markers so the list reflects the templates just written.
            await UpdateFolderTemplateExistsState(currentTarget).ConfigureAwait(false);

            return false;
        }

        /// <summary>
        /// Loads all and available folder templates for the hierarchy into shared fields, then
        /// updates each visual's Exists reason. Only changed values are written, each on the UI
        /// thread.
        /// </summary>
        private async Task UpdateFolderTemplateExistsState(HierarchyDetails hierarchyDetails)
        {
            (_allFolderTemplates, _availableFolderTemplates) = await FolderTemplatesTools.LoadAvailableFolderTemplates(hierarchyDetails, includeAll: true);

            if (!(FolderTemplates.AvailableVisuals is null))
            {
                foreach (var selectionVisual in FolderTemplates.AvailableVisuals.Where(a => a != null))
                {
                    var exists = FolderTemplatesTools.FindExistsReason(selectionVisual.Template, hierarchyDetails, _availableFolderTemplates, _allFolderTemplates);
                    // Avoids UI dispatches for unchanged visuals.
                    if (exists != selectionVisual.Exists)
                    {
                        DispatcherHelper.InvokeUi(() => selectionVisual.Exists = exists);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a package folder template into a new instance whose folder tree carries target
        /// format ids; null input gives null.
        /// </summary>
        private cyroRel.Common.FolderTemplates.FolderTemplate MapFolderTemplate(FormatMapper formatMap, cyroRel.Common.FolderTemplates.FolderTemplate folderTemplate, HierarchyDetails hierarchyDetails)
        {
            if (folderTemplate is null)
                return null;

            return new cyroRel.Common.FolderTemplates.FolderTemplate
            {
                ID = folderTemplate.ID,
                Icon = folderTemplate.Icon,
                Name = folderTemplate.Name,
                Description = folderTemplate.Description,
                Folder = formatMap.MapToNew(folderTemplate.Folder, hierarchyDetails),
                TargetFolderName = folderTemplate.TargetFolderName,
                TargetUsers = folderTemplate.TargetUsers,
                Owners = folderTemplate.Owners,
            };
        }

        /// <summary>
        /// Fills the search-form section; _availableSearchForms must already be loaded by
        /// Initialize so the visuals can be formatted against forms on the server.
        /// </summary>
        private void Initialize_SearchForms_UI(PackageContents package)
        {
            SearchForms.Checked = package.IncludeSearchForms;
            if (SearchForms.Checked)
            {
                SearchForms.AvailableVisuals = FormatSearchForms(package.SearchForms, _availableSearchForms);
                SearchForms.SelectAll.Execute(null);
            }

            SearchForms.Enabled = SearchForms.HasAvailable;
        }

        /// <summary>
        /// Creates each selected search form on the server after remapping its context URI and
        /// field labels. Returns (null, false) for a hard failure, (false, true) when a form's
        /// target path or labels could not be resolved, and (false, false) when the loop completes.
        /// </summary>
        private async Task<(bool? result, bool invalidLocalization)> Import_SearchForms(PackageContents package, string caption, bool forceWithoutLocalization = false)
        {
            var allSearchForms = await _provider.Search_ListFormsInfoAsync().ConfigureAwait(false);
            if (allSearchForms.IsFailure || allSearchForms.Result == null)
            {
                Show.Error($"Unable to get the search forms", caption);
                return (null, false);
            }

            var created = 0;
            var forms = SearchForms.SelectedVisuals.ToArray();
            for (var i = 0; i < forms.Length; ++i)
            {
                var form = forms[i];
                var fsf = form.FullSearchForm;
                var sf = form.SearchForm;
                ProcessingText = $"Importing form {form.Header} ({i + 1} of {forms.Length})";

                // An empty context makes the form a general one across all sites, with no item
                // URI.
                if (string.IsNullOrEmpty(sf.SearchContextForm))
                {
                    // A general search form: Use all sites
                    sf.SearchContextForm = "UseAllSites";
                    sf.ItemURI = null;
                }
                else if (!string.IsNullOrEmpty(sf.ItemURI) && !string.IsNullOrEmpty(fsf.ItemUriPath))
                {
                    // A context URI is rebuilt from its exported WebDAV path, since item URIs
                    // differ between systems.
                    var targetItemUriResult = await _provider.GetUriFromWebDav(fsf.ItemUriPath).ConfigureAwait(false);
                    if (targetItemUriResult.IsFailure)
                    {
                        Show.Error($"The ItemURI to " + fsf.ItemUriPath.FormatValue() + " cannot be found at the target system. Cannot import search form " + sf.Header.FormatValue(), caption);
                        return (false, true);
                    }

                    sf.ItemURI = targetItemUriResult.Result;
                }

                // An existing form with the same header, compared ignoring case, stops the whole
                // import.
                if (allSearchForms.Result.FirstOrDefault(asf => asf.Header.Equals(sf.Header, StringComparison.InvariantCultureIgnoreCase)) != null)
                {
                    Show.Error($"A search form with name " + sf.Header.FormatValue() + " already exists", caption);
                    return (null, false);
                }

                // FixAttributes returns true to stop; null means all labels were remapped or
                // skipped.
                bool? result = await FixAttributes(form, package, caption, forceWithoutLocalization).ConfigureAwait(false);
                if (result == true)
                {
                    return (false, true);
                }

                // -1 marks the form as new for the create call.
                sf.ID = -1;

                var createFormResult = await _provider.Search_CreateFormAsync(sf);
                if (createFormResult.IsFailure)
                {
                    Show.Error($"Unable to create the search form " + sf.Header.FormatValue(), caption);
                    return (null, false);
                }

                ++created;
                RemoveSelectedSearchForm(a => form != a);
            }

            // The server keeps cached forms on the client, so the user is told to restart after at
            // least one creation.
            if (created > 0)
            {
                Show.Info($"{created} new search forms where imported." +
                $"{Environment.NewLine}{Environment.NewLine}" +
                $"Please restart the client to clear the cached search forms!",
                caption);
            }

            return (false, false);
        }

        /// <summary>
        /// Remaps the localization id of each field attribute from the source system to the target
        /// system, changing the attributes in place. Returns true to stop; returns null after all
        /// attributes, recording unresolved fields on the form, and forceWithoutLocalization turns
        /// each unresolved field into a skip instead of a stop.
        /// </summary>
        private async Task<bool?> FixAttributes(SearchFormInfoSelectionVisual form, PackageContents package, string caption, bool forceWithoutLocalization)
        {
            var sf = form.SearchForm;
            form.InvalidLocalization = null;
            // InvalidLocalization is reset first so only failures of this run are reported.
            if (sf.Attributes?.Any() == true)
            {
                foreach (var attribute in sf.Attributes)
                {
                    if (attribute.SearchFormAttributeType == SearchFormAttributeType.FieldAttribute)
                    {
                        int localizationId = attribute.LocalizationID;
                        // Only field attributes with a positive label id need remapping; all
                        // others are left unchanged.
                        if (localizationId > 0)
                        {
                            var fieldName = attribute.FieldName;
                            var fieldCommonName = attribute.FieldCommonName;
                            _log.Debug("Found searchForm {Header} (#{Id}) attribute {Attribute} and localizationID #{LocId}", sf.Header, sf.ID, fieldCommonName, localizationId);

                            var scope = $"{Environment.NewLine}{Environment.NewLine}It was not possible to restore the label of the search form field '{fieldName}' ({fieldCommonName}) of form {sf.Header}.{Environment.NewLine}SearchForm If=#{sf.ID}, source LocalizationID=#{localizationId}.";

                            // Find source for localization ID in export package.
                            ElementFormat sourceFormat = null;
                            FolderPath targetFolderPath = null;
                            // Formats of the package itself are imported into the current UI
                            // location, so their target folder is taken from the UI state.
                            var fi = FindLabelInfo(package.Formats, localizationId);
                            if (fi.Any())
                            {
                                sourceFormat = fi.First().format;
                                targetFolderPath = FolderPath.FromUIState(_uiStateInstance);
                            }
                            else
                            {
                                // Labels from additional formats belong to other hierarchies;
                                // their target folder is resolved through the exported WebDAV
                                // paths.
                                fi = FindLabelInfo(package.AdditionalFormats, localizationId);
                                if (fi.Any())
                                {
                                    sourceFormat = fi.First().format;
                                    targetFolderPath = await MapFolderPath(package, sourceFormat, scope, caption);
                                    if (targetFolderPath == null)
                                    {
                                        return true;
                                    }
                                }
                            }

                            // No format in the package owns this label id, so the label cannot be
                            // remapped.
                            if (sourceFormat == null)
                            {
                                LogAndShow.Warn(() => $"No matching element format was found in the export package for localization id #{localizationId}{scope}", caption);
                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization) continue;
                                return true;
                            }

                            if (targetFolderPath == null)
                            {
                                return true;
                            }

                            // Looks up the matching target format in the chosen folder's site and
                            // hierarchy.
                            var targetFormatInfo = await FindTargetFormatInfo(sourceFormat, caption, targetFolderPath).ConfigureAwait(false);
                            if (targetFormatInfo == null)
                            {
                                var msg = $"Could not find" +
                                    $" of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption} in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HierarchyId}.{scope}";
                                LogAndShow.Warn(() => msg, caption);
                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization) continue;
                                return true;
                            }

                            (bool retry, int? newLocalizationId) result = await FindDocumentSettingsLocId(fi.First(), targetFormatInfo, scope, caption);
                            // The first value is true when the source label belongs to a document
                            // field; the field's target LocID is used if found, otherwise the
                            // field is marked invalid.
                            if (result.retry)
                            {
                                if (result.newLocalizationId != null)
                                {
                                    attribute.LocalizationID = result.newLocalizationId.Value;
                                    continue;
                                }

                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization) continue;
                                return true;
                            }

                            // Element fields are checked only when the label was not a document
                            // field.
                            result = await FindElementSettingsLocId(fi.First(), targetFormatInfo, scope, caption);
                            if (result.retry)
                            {
                                if (result.newLocalizationId != null)
                                {
                                    attribute.LocalizationID = result.newLocalizationId.Value;
                                    continue;
                                }

                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization) continue;
                                return true;
                            }

                            {
                                // Reached only when the label belongs to neither a document nor an
                                // element field of the source format.
                                var msg = $"Could not find field {fieldCommonName} of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption} in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HierarchyId}.{scope}";
                                LogAndShow.Warn(() => msg, caption);
                            }
                            form.AddInvalidLocalization(fieldCommonName);
                            // The field is marked invalid; the attribute is skipped only when the
                            // caller forces import without localizations.
                            if (!forceWithoutLocalization)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // Null means no attribute requested a stop.
            return null;
        }

        /// <summary>
        /// Finds the target folder path matching the site and hierarchy of a source format, through
        /// the package's exported WebDAV paths and a cache. Returns null after warning when the
        /// path is unknown or not present on the target.
        /// </summary>
        private async Task<FolderPath> MapFolderPath(PackageContents package, ElementFormat sourceFormat, string scope, string caption)
        {
            // FirstOrDefault on the tuple list yields (null, null) when nothing matches, so Item2
            // is null and the lookup continues.
            var folder = _folderPathMap.FirstOrDefault(a => a.Item1.IsSameSiteAndHierarchy(sourceFormat)).Item2;
            if (folder != null)
            {
                return folder;
            }

            // The package must contain an exported folder path for the source format's site and
            // hierarchy.
            var sourceFolderPath = package.FolderPaths.FirstOrDefault(a => a.IsSameSiteAndHierarchy(sourceFormat));
            if (sourceFolderPath == null)
            {
                var msg = $"Could not find WebDavPath for source SiteId #{sourceFormat.SiteId} and HierarchyId #{sourceFormat.HierarchyId}.{scope}";
                LogAndShow.Warn(() => msg, caption);
                return null;
            }

            var folderUri = await GetFolderUri(sourceFolderPath.WebDavPath);
            if (folderUri == null)
            {
                var msg = $"Could not find ItemUri for WebDavPath {sourceFolderPath.WebDavPath}.{scope}";
                LogAndShow.Warn(() => msg, caption);
                return null;
            }

            var itemUri = new ItemURI(folderUri);

            // The resolved path is cached under its source path so later labels from the same
            // hierarchy skip the WebDAV lookup.
            folder = FolderPath.FromURI(itemUri, sourceFolderPath.WebDavPath);
            _folderPathMap.Add((sourceFolderPath, folder));
            return folder;
        }

        /// <summary>
        /// Lists target formats in the given folder's site and hierarchy, falling back to the UI
        /// selection when no folder is given, and returns the one matching the source format or
        /// null.
        /// </summary>
        private async Task<ElementFormatInfo> FindTargetFormatInfo(ElementFormat sourceFormat, string caption, FolderPath folder)
        {
            // Passing true asks the listing for the given site and hierarchy; null means it
            // already reported a failure.
            var targetFormats = await ListExistingElementFormats(caption, true, folder?.SiteId ?? _uiStateInstance.SelectedHierarchyElement.SiteId, folder?.HierarchyId ?? _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID).ConfigureAwait(false);
            if (targetFormats == null)
            {
                return null;
            }

            return FindTargetFormatInfo(sourceFormat, targetFormats);
        }

        /// <summary>
        /// Prefers the target id recorded by an earlier format import and checks it exists in the
        /// listed formats; otherwise matches by type and caption.
        /// </summary>
        private ElementFormatInfo FindTargetFormatInfo(ElementFormat format, List<ElementFormatInfo> exitingTargetFormats)
        {
            // A recorded id that is not in the listed formats returns null rather than trying the
            // caption match.
            if (_formatMapping.TryGetValue(format.Id, out int formatId))
            {
                var fi = FindFormatById(exitingTargetFormats, formatId);
                if (fi == null)
                {
                    return null;
                }

                return fi;
            }

            var tfi = FindFormatByTypeAndCaption(exitingTargetFormats, format);
            if (tfi == null)
            {
                return null;
            }

            // A caption match is recorded so later labels from the same source format resolve
            // through the mapping.
            _formatMapping.Add(format.Id, tfi.FormatId);
            return tfi;
        }

        private static ElementFormatInfo FindFormatById(List<ElementFormatInfo> formats, int formatId)
        {
            return formats.FirstOrDefault(f => f.FormatId == formatId);
        }

        /// <summary>
        /// Finds the target LocID of the document field that carries the source label. Returns
        /// (false, null) when the label is not a document field, (true, null) when the target
        /// format or field cannot be found, and (true, id) on success.
        /// </summary>
        private async Task<(bool retry, int? newLocalizationId)> FindDocumentSettingsLocId(AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo, string scope, string caption)
        {
            // Only the first document field with this label is used.
            var docSetting = attributeLabelInfo.docSettings.FirstOrDefault();
            if (docSetting == null)
            {
                return (false, null);
            }

            _log.Debug("Found elementFormat '{Caption} (#{FormatId}) document field {DocField}, locId #{Locd}", targetFormatInfo.Caption, targetFormatInfo.FormatId, docSetting.CommonName, docSetting.LocID);

            // Find target format
            var getResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            // The target format is loaded in full because the info record has no field settings.
            if (getResult.IsFailure)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShow.Warn(() => msg, caption, getResult.Exception);
                return (true, null);
            }

            var format = getResult.Result;
            // Fields are matched by common name, which is shared between source and target
            // formats.
            var documentFieldViewSettings = format.GetDocumentSettings(docSetting.CommonName);
            if (documentFieldViewSettings == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {docSetting.Field} not found!{scope}";
                LogAndShow.Warn(() => msg, caption);
                return (true, null);
            }

            _log.Debug(" mapped to elementFormat {Caption} (#{FormatId}) document field {SettingsName}, locId #{LocId}", format.Caption, format.Id, documentFieldViewSettings.CommonName, documentFieldViewSettings.LocID);

            return (true, documentFieldViewSettings.LocID);
        }

        /// <summary>
        /// Same lookup as FindDocumentSettingsLocId but for element fields: (false, null) when the
        /// label is not an element field, (true, null) when the target format or field is missing,
        /// (true, id) on success.
        /// </summary>
        private async Task<(bool retry, int? newLocalizationId)> FindElementSettingsLocId(AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo, string scope, string caption)
        {
            // Only the first element field with this label is used.
            var eleSetting = attributeLabelInfo.eleSettings.FirstOrDefault();
            if (eleSetting == null)
            {
                return (false, null);
            }

            _log.Debug("Found elementFormat {Caption} (#{FormatId}) element field {EleField}, locId #{LocId}", targetFormatInfo.Caption, targetFormatInfo.FormatId, eleSetting.CommonName, eleSetting.LocID);

            // Find target format
            var getResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            if (getResult.IsFailure)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShow.Warn(() => msg, caption, getResult.Exception);
                return (true, null);
            }

            var format = getResult.Result;
            var elementFieldViewSettings = format.GetElementSettings(eleSetting.CommonName);
            if (elementFieldViewSettings == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {eleSetting.Field} not found!{scope}";
                LogAndShow.Warn(() => msg, caption);
                return (true, null);
            }

            _log.Debug(" mapped to elementFormat {Caption} (#{FormatId}) document field {DocField}, locId #{LocId}", format.Caption, format.Id, elementFieldViewSettings.CommonName, elementFieldViewSettings.LocID);

            return (true, elementFieldViewSettings.LocID);
        }
    }
}
