/*
 * Imports an exported package into the hierarchy. Initialize reads the package file, trying binary
 * and then XML, and fills the dialog's selectable sections. The Import command then runs the
 * chosen sections in a fixed order: global site and its settings, element formats, folder
 * structure, folder templates, document templates and search forms, each stopping at its first
 * failure. Each package format is created or updated at most once and its target id is kept in
 * _formatMapping. _formatMap ties package folder elements to their new format ids so folder trees
 * can be rewritten. Search form labels are re-pointed to the localization ids of matching fields
 * in target formats.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Infragistics.Collections;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.Export;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Templates.Abstractions;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.Converter;
using Nornenia.Unify.Common.FolderTemplates;
using Prism.Events;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    /// <summary>
    /// View model for the import dialog. The section objects it drives (GlobalSite, SubFolders,
    /// FolderAttributes, Formats, FormatsInSubFolders, FolderTemplates, DocTemplates, SearchForms)
    /// and _provider are not declared in this class and come from SettingsViewModelBase.
    /// </summary>
    public class ImportSettingsViewModel : SettingsViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Formats already present at the target site and hierarchy. Import fills this list only
        /// when no new global site is created, and FindFormatByTypeAndCaption matches package
        /// formats against it so that existing formats are updated rather than duplicated. With a
        /// new global site it stays empty, so every format is created.
        /// </summary>
        private List<ElementFormatInfo> _exitingTargetFormats;
        /// <summary>
        /// Links package folder elements to the target format ids chosen for them in VerifyFormats.
        /// MapToNew then builds folder trees that carry those ids. A new instance is created at the
        /// start of each import run.
        /// </summary>
        private FormatMapper _formatMap;
        /// <summary>
        /// Package read by Initialize. It is null after a failed load, in which case the dialog is
        /// closed before Import can run.
        /// </summary>
        private PackageContents Package;
        /// <summary>
        /// Search forms that existed on the server when the dialog opened.
        /// Initialize_SearchForms_UI uses them to build the selectable search form list.
        /// </summary>
        private List<SearchFormInfo> _availableSearchForms;

        public override string Button_Action_Text => WPF.Localization.Button_Import;

        public override DelegateCommand Button_Action
        {
            // Each get builds a new command whose action awaits Import.
            get { return new DelegateCommand(async () => { await Import(); }); }
        }

        #region Dictionaries

        /// <summary>
        /// Maps a package format id to its target format id. Import_CreateOrUpdateFormat and
        /// FindTargetFormatInfo fill it and nothing here clears it. A package format is therefore
        /// created or updated at most once per view model, and later steps such as search form
        /// labels reuse the same target id.
        /// </summary>
        readonly Dictionary<int, int> _formatMapping = new Dictionary<int, int>();
        /// <summary>
        /// Pairs each source folder path with the folder path resolved on the target. MapFolderPath
        /// checks this list first, so each source site and hierarchy is looked up on the server
        /// only once.
        /// </summary>
        readonly List<(FolderPath sourceFolderPath, FolderPath createdFolderPath)> _folderPathMap = new List<(FolderPath sourceFolderPath, FolderPath createdFolderPath)>();

        #endregion Dictionaries

        public ImportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance, string packageFilename)
            : base(provider, UIStateInstance)
        {
            PackageFileName = packageFilename;
            // XmlFormat starts as null, which makes LoadPackage try the binary format first and
            // fall back to XML. The format option is collapsed in the dialog.
            XmlFormatVisibility = Visibility.Collapsed;
            XmlFormat = null;
        }

        #region Initialization

        /// <summary>
        /// Runs the load steps in order: package, folder templates of the current target, search
        /// forms, then the dialog state on the UI thread. The folder template lists must be loaded
        /// before Initialize_FolderTemplates_UI compares the package templates against them.
        /// </summary>
        public override async Task Initialize()
        {
            var caption = "Loading package";
            ProcessingText = $"{caption}...";
            Package = await LoadPackage(PackageFileName, XmlFormat).ConfigureAwait(false);
            // LoadPackage has already shown the error, so the dialog just closes with nothing to
            // import.
            if (Package == null)
            {
                DispatcherHelper.InvokeUi(CloseOK);
                return;
            }

            ProcessingText = null;
            var currentTarget = SelectedTarget;
            // Flat targets skip loading folder templates at this point.
            if (currentTarget.IsFlatAU != true)
            {
                caption = "Loading existing folder templates";
                ProcessingText = $"{caption}...";
                await RefreshAvailableFolderTemplates(Package.IncludeGlobalSite, SelectedTarget).ConfigureAwait(false);
            }

            caption = "Loading search forms";
            ProcessingText = $"{caption}...";
            var allSearchForms = await _provider.Search_ListFormsInfoAsync();
            if (allSearchForms.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                Show.Error("Error loading search forms", caption);
                throw new Exception("Error loading search forms");
            }

            _availableSearchForms = allSearchForms.Result;

            // All bindable section state is set on the UI thread. Most sections are checked from
            // the package flags and enabled only when the package contains them.
            DispatcherHelper.InvokeUi(() =>
            {
                GlobalSite.Checked = Package.IncludeGlobalSite;
                GlobalSite.Enabled = GlobalSite.Checked;
                if (GlobalSite.Checked)
                {
                    GlobalSite.AvailableVisuals = FormatSetting(Package.GlobalSiteSettings.Settings);
                    GlobalSite.SelectAll.Execute(null);
                }
                // The handler is subscribed only after Checked has been set from the package, so
                // that first assignment does not start a second folder template refresh.
                GlobalSite.PropertyChanged += GlobalSite_PropertyChanged;

                // Folder attributes depend on subfolders. Without a folder structure in the
                // package the option is disabled whatever the package says about attributes.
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

                // Uses the folder template lists loaded above to mark which package templates
                // already exist on the target.
                Initialize_FolderTemplates_UI(Package, currentTarget);

                DocTemplates.Checked = Package.IncludeDocTemplates;
                if (DocTemplates.Checked)
                {
                    DocTemplates.AvailableVisuals = FormatDocTemplates(Package.DocTemplates);
                    DocTemplates.SelectAll.Execute(null);
                }

                // The enabled state follows HasAvailable rather than the package flag, unlike the
                // sections above.
                DocTemplates.Enabled = DocTemplates.HasAvailable;

                Initialize_SearchForms_UI(Package);
            });

            // With the global site checked, templates are reloaded against a new site rather than
            // the current target. This replaces the lists loaded earlier.
            if (GlobalSite.Checked)
            {
                caption = "Loading existing folder templates";
                ProcessingText = $"{caption}...";
                await RefreshAvailableFolderTemplates(Package.IncludeGlobalSite, SelectedTarget).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Toggling the global site option changes the hierarchy that folder templates are checked
        /// against. The refresh runs in the background and is not awaited, which is why
        /// RefreshAvailableFolderTemplates catches and logs its own errors.
        /// </summary>
        void GlobalSite_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GlobalSite.Checked))
            {
                Task.Run(() => RefreshAvailableFolderTemplates(GlobalSite.Checked, SelectedTarget));
            }
        }

        #endregion Initialization

        #region Import

        /// <summary>
        /// Runs the selected import sections in a fixed order: global site and its settings,
        /// existing format lookup, element formats, folder structure, folder templates, document
        /// templates, search forms. Any section stops the run at its first failure by returning.
        /// Those returns skip the final close, so the dialog stays open with the status text and
        /// any messages. Exceptions are rethrown after the finally block has marked the run as
        /// failed.
        /// </summary>
        private async Task Import()
        {
            SetProcessingVisibleUI(true);

            // Maps a step number on a scale of 8 to a percentage. For example, step 3 gives
            // 3*100/8 = 37.5, which rounds to 38, and step 1.5 gives 18.75, shown as 19.
            void ProcessingStep(double i)
            {
                DispatcherHelper.InvokeUi(() => ProgressBarValue = (int)Math.Round(i * 100 / 8));
            }

            var failed = false;
            // Both are rebuilt for every run, while _formatMapping keeps the results of earlier
            // runs.
            _exitingTargetFormats = new List<ElementFormatInfo>();
            _formatMap = new FormatMapper();
            try
            {
                var currentTarget = SelectedTarget;
                // The new root element takes the name of the exported root folder.
                // Import_FolderStructure may still replace that name with a recommended one if it
                // clashes.
                if (Package.FolderStructure != null)
                {
                    currentTarget.ElementName = Package.FolderStructure.WebDavName;
                }
                ProcessingStep(1);
                string caption;
                if (GlobalSite.Checked)
                {
                    ProcessingText = $"{(caption = "Creating Global Site")}...";
                    // From here on currentTarget is the newly created global site, so every later
                    // step imports into it.
                    currentTarget = await Import_CreateGlobalSite(caption).ConfigureAwait(false);
                    if (currentTarget == null)
                    {
                        return;
                    }

                    ProcessingStep(1.5);
                    // Settings are written only when the new target reports a positive site id.
                    if (currentTarget.SiteId > 0)
                    {
                        ProcessingText = $"{(caption = "Importing Global Site Settings")}...";
                        failed = await Import_UpdateSettings(failed, caption, currentTarget).ConfigureAwait(false);
                    }

                    // failed is true here when the user chose to stop or a setting could not be
                    // written.
                    if (failed)
                    {
                        return;
                    }
                }

                ProcessingStep(2);
                // A new global site has no formats yet, so the lookup is skipped and every package
                // format will be created.
                if (!GlobalSite.Checked)
                {
                    ProcessingText = $"{(caption = "Fetching existing element formats")}...";
                    _exitingTargetFormats.AddRange(await ListExistingElementFormats(caption));
                }

                ProcessingStep(3);
                // Every package format is imported whichever of the two format options is checked.
                // A return value of -1 marks a creation failure that has already been reported.
                if (Formats.Checked || FormatsInSubFolders.Checked)
                {
                    ProcessingText = $"{(caption = "Importing element formats")}...";
                    for (var i = 0; i < Package.Formats.Count; i++)
                    {
                        var pkgFormat = Package.Formats[i];
                        ProcessingText = $"{(caption = $"Importing element format: {pkgFormat.Caption} ({i + 1} of {Package.Formats.Count})")}...";
                        var formatId = await Import_CreateOrUpdateFormat(currentTarget, pkgFormat, caption).ConfigureAwait(false);
                        if (formatId == -1)
                        {
                            return;
                        }
                    }
                }

                ProcessingStep(4);
                if (SubFolders.Checked && Package.FolderStructure != null)
                {
                    ProcessingText = $"{(caption = "Importing folder structure")}...";
                    // Folder creation reports 0 to 100 percent, which is mapped onto steps 6 to 7
                    // of 8. For example, p = 50 gives 6.5, shown as 81 percent.
                    var progressIndicator = new Progress<int>(p => ProcessingStep(6 + (p / 100d * 1)));
                    var fail = await Import_FolderStructure(currentTarget, caption, progressIndicator).ConfigureAwait(false);
                    if (fail)
                    {
                        return;
                    }
                }

                ProcessingStep(5);
                // Folder templates are imported only when the section is checked and at least one
                // template is selected.
                if (FolderTemplates.Checked && FolderTemplates.HasSelected)
                {
                    ProcessingText = $"{(caption = "Importing folder templates")}...";
                    var fail = await Import_FolderTemplates(Package.Formats, currentTarget, caption).ConfigureAwait(false);
                    if (fail)
                    {
                        return;
                    }
                }

                ProcessingStep(6);
                if (DocTemplates.Checked && DocTemplates.HasSelected)
                {
                    ProcessingText = $"{(caption = "Importing document templates")}...";
                    // Document templates are placed relative to the WebDav path of the target
                    // element.
                    var fail = await Import_DocTemplates(currentTarget.ItemURI, caption).ConfigureAwait(false);
                    if (fail)
                    {
                        return;
                    }
                }

                ProcessingStep(7);
                if (SearchForms.Checked && SearchForms.HasSelected)
                {
                    ProcessingText = $"{(caption = "Importing search forms")}...";
                    // AllowInvalidLocalizations lets forms be created even when some field labels
                    // cannot be mapped.
                    var (created, invalidLocalization) = await Import_SearchForms(Package, caption, AllowInvalidLocalizations).ConfigureAwait(false);
                    // An unmapped label makes the allow option visible. Without that option the
                    // selection is narrowed with a predicate that is true for forms with no
                    // invalid localizations, and the run counts as failed.
                    if (invalidLocalization)
                    {
                        DispatcherHelper.InvokeUi(() => AllowInvalidLocalizationsVisibility = Visibility.Visible);
                        if (!AllowInvalidLocalizations)
                        {
                            RemoveSelectedSearchForm(a => !a.InvalidLocalization.Any());
                            created = null;
                        }
                    }
                    // created is null on a hard failure, or is forced to null above when invalid
                    // labels are not allowed. False otherwise means the step succeeded.
                    if (created == null)
                    {
                        failed = true;
                        return;
                    }
                }

                ProcessingStep(8);
                // Lets the completed progress bar stay visible briefly before the status changes.
                await Task.Delay(500);
            }
            catch
            {
                failed = true;
                throw;
            }
            finally
            {
                // On failure the last step text is prefixed with FAILED, so the user sees which
                // step stopped the run.
                ProcessingText = failed ? "FAILED: " + ProcessingText : "Import OK";
                SetProcessingVisibleUI(false);
            }

            // The dialog closes only when nothing failed and no messages are waiting to be read.
            if (!failed && Messages?.Any() != true)
            {
                DispatcherHelper.InvokeUi(CloseOK);
            }
        }

        #region Import Global Site

        /// <summary>
        /// Creates a new global site inside the repository site item found by its WebDav name and
        /// names it after the package's global site. It then assigns the packaged element format
        /// and selects the new site in the tree. Returns null on any failure, after the error has
        /// been shown.
        /// </summary>
        private async Task<Target> Import_CreateGlobalSite(string caption)
        {
            var siteItem = _provider.GetSiteItemsSync().BySiteTypes(HierarchySiteType.GlobalSites).ByWebDavName("GLOBALSITE");

            var targetElementName = Package.GlobalSiteSettings.Name;
            var newGlobalSite = new GlobalSite { Name = targetElementName, Repository = siteItem.WebDavName };

            {
                // Here a non-null validation result means the name is already taken, and creation
                // is refused rather than renamed.
                var validateNameResult = await _provider.Element_ValidateNameForCreateAsync(targetElementName, siteItem.ItemUri, 0);
                if (validateNameResult.OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    LogAndShow.Error(() => "Cannot check the GlobalSite name", caption, validateNameResult.Exception);
                    return null;
                }

                if (validateNameResult.Result != null)
                {
                    LogAndShow.Error(() => "Cannot create GlobalSite " + targetElementName + ": A Site with this name already exists!", caption);
                    return null;
                }
            }

            {
                var createResult = await _provider.GlobalSite_CreateAsync(newGlobalSite);
                if (CheckAndShowErrorMessage(createResult, caption, () => "create GlobalSite: " + targetElementName) != null)
                {
                    return null;
                }

                // The created element is read back so it can become the import target and receive
                // a format id.
                var elementResult = await _provider.Element_GetAsync(createResult.Result);
                var targetElement = elementResult.Result;
                var createdTarget = Target.FromNewElement(targetElement);
                // Format id 0 means the exported global site had no element format.
                if (Package.GlobalSiteSettings.FormatId != 0)
                {
                    var pkgFormat = Package.Formats.FirstOrDefault(a => a.Id == Package.GlobalSiteSettings.FormatId);
                    if (pkgFormat == null)
                    {
                        Show.Error($"Cannot find element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()}" +
                                   $" for the GlobalSite {targetElementName}! Maybe the package is corrupt?", caption);
                        return null;
                    }

                    // The format is created against the new site, so its SiteId and HierarchyId
                    // come from createdTarget.
                    var createdFormatId = await Import_CreateOrUpdateFormat(createdTarget, pkgFormat, caption);
                    if (createdFormatId == -1)
                    {
                        return null;
                    }

                    targetElement.FormatId = createdFormatId;
                    var modifyResult = await _provider.Element_ModifyAsync(targetElement);
                    if (CheckAndShowErrorMessage(modifyResult, caption, () =>
                        $"assign element format {Package.GlobalSiteSettings.FormatCaption.FormatValue()}" +
                        $" (#{targetElement.FormatId}]) to the GlobalSite {targetElementName}") != null)
                    {
                        return null;
                    }
                }

                // Rebuilds the navigation tree and selects the new site under global sites.
                EventAggregatorService.Instance.EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>().Publish(
                    TreeReInitializeAndSelectArguments.Create(createdTarget.ItemURI, HierarchySiteType.GlobalSites));

                return createdTarget;
            }
        }

        /// <summary>
        /// Copies each selected global site setting onto the target. A read error asks whether to
        /// skip that setting or stop. A value stored at default level is never overwritten, and the
        /// user decides whether to go on. A write error asks again. Returns the incoming failed
        /// flag, set to true when the user chose to stop.
        /// </summary>
        private async Task<bool> Import_UpdateSettings(bool failed, string caption, Target target)
        {
            foreach (var selected in GlobalSite.SelectedVisuals)
            {
                var currentSettingsResult = await GetSiteSetting(selected.SettingName, target.HierarchyId.Value, target.SiteId.Value, target.ItemURI);
                var current = CheckAndQueryErrorMessage(currentSettingsResult, caption, () => $"get setting {selected.SettingName}", out var continueCurrent);
                // A non-null result from CheckAndQueryErrorMessage signals an error, and
                // continueCurrent carries the user's choice.
                if (current != null)
                {
                    if (continueCurrent)
                    {
                        continue;
                    }

                    failed = true;
                    break;
                }

                var currentSetting = currentSettingsResult.Result;
                // Equal values are left untouched, so running the import again makes no extra
                // writes.
                if (currentSetting.Value != selected.SettingValue)
                {
                    bool continueSetting;
                    if (currentSetting.Level == SettingsLevel.Default)
                    {
                        var continueNotOverwriteDefault = Show.QuestionYesNo($"Not overwriting default setting {selected.SettingName}={currentSetting.Value}" +
                                                                             $" with {selected.SettingValue.FormatValue()}{Environment.NewLine}{Environment.NewLine}Do you want to continue?",
                                                                             caption);
                        if (continueNotOverwriteDefault == MessageBoxResult.Yes)
                        {
                            continue;
                        }

                        failed = true;
                        break;
                    }

                    currentSetting.Value = selected.SettingValue;
                    var setSettingResult = await _provider.Setting_SetAsync(currentSetting);
                    var setSetting = CheckAndQueryErrorMessage(setSettingResult, caption,
                                                               () => $"set setting {selected.SettingName}={selected.SettingValue.FormatValue()}",
                                                               out continueSetting);
                    // An error the user chose to ignore leaves failed unchanged, and the loop
                    // moves to the next setting.
                    if (setSetting != null && !continueSetting)
                    {
                        failed = true;
                        break;
                    }
                }
            }

            return failed;
        }

        #endregion Import Global Site

        #region Import and Create Element Formats

        /// <summary>
        /// Returns the target format id for a package format, creating or updating it at most once
        /// per package id. The package format is cloned, moved to the target site and hierarchy (0
        /// when no details are given) and stripped of localization ids. An existing target format
        /// with the same element type and caption, compared ignoring case, is updated in place;
        /// otherwise a new one is created. A failed update only warns and still returns the
        /// existing id, while a failed create returns -1.
        /// </summary>
        private async Task<int> Import_CreateOrUpdateFormat(HierarchyDetails hierarchyDetails, ElementFormat pkgFormat, string caption, string relativePath = null)
        {
            // A package format used by several folders is imported once, and later callers get the
            // cached id.
            if (_formatMapping.TryGetValue(pkgFormat.Id, out var mappedId))
            {
                return mappedId;
            }

            // Cloning keeps the package copy intact, because Package.Formats and its localization
            // ids are read again by UpdateLocalizations and later steps.
            var clonePkgFormat = pkgFormat.Clone();
            clonePkgFormat.SiteId = hierarchyDetails?.SiteId ?? 0;
            clonePkgFormat.HierarchyId = hierarchyDetails?.HierarchyId ?? 0;
            var targetFormatInfo = FindFormatByTypeAndCaption(_exitingTargetFormats, clonePkgFormat);

            // These LocIDs point at localization entries of the source system. They are cleared
            // here and reassigned by UpdateLocalizations.
            clonePkgFormat.ElementFieldViewSettings.ForEach(a => a.LocID = 0);
            clonePkgFormat.DocumentFieldViewSettings.ForEach(a => a.LocID = 0);

            var elementFormatInfo = $"element format {clonePkgFormat.Caption.FormatValue()} for element type {clonePkgFormat.ElementType}";
            if (!string.IsNullOrEmpty(relativePath))
            {
                elementFormatInfo += " for element " + relativePath;
            }
            if (targetFormatInfo != null)
            {
                // The mapping is recorded before the modify call, so even a failed update still
                // maps to the existing format.
                _formatMapping.Add(pkgFormat.Id, targetFormatInfo.FormatId);
                clonePkgFormat.Id = targetFormatInfo.FormatId;
                var formatModifyResult = await _provider.ElementFormat_ModifyAsync(clonePkgFormat);
                if (formatModifyResult.OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    _log.Warn("Could not create " + elementFormatInfo, formatModifyResult.Exception);
                    Show.Warn("Updating " + elementFormatInfo + " failed!", caption);
                }
            }
            else
            {
                var formatCreationResult = await _provider.ElementFormat_CreateAsync(clonePkgFormat);
                if (formatCreationResult.OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    _log.Exception(formatCreationResult.Exception, "Could not create " + elementFormatInfo);
                    Show.Warn("Creating " + elementFormatInfo + " failed!", caption);
                    return -1;
                }

                _formatMapping.Add(pkgFormat.Id, formatCreationResult.Result);
                clonePkgFormat.Id = formatCreationResult.Result;
            }

            // Localization failures are shown as a warning inside UpdateLocalizations and do not
            // change the returned id.
            await UpdateLocalizations(pkgFormat, clonePkgFormat, caption);

            return clonePkgFormat.Id;
        }

        /// <summary>
        /// Rebuilds the field labels of a target format in the localization area EF-{id}. It first
        /// deletes the area's current values, then, for each language of the package format, sends
        /// the values mapped to target localization ids. Fields without a target id get new ids
        /// from the server, which are written into the format's field settings and saved. Returns
        /// true if any part failed, after showing one warning to the user.
        /// </summary>
        private async Task<bool> UpdateLocalizations(ElementFormat pkgFormat, ElementFormat targetFormat, string caption)
        {
            var elementFormatInfo
                = $"element format #{targetFormat.Id} {targetFormat.Caption.FormatValue()} for element type {targetFormat.ElementType}";

            // Both maps relate field common names to localization ids, one for the package format
            // and one for the target, so ids can be translated through the field name.
            var pkgLogIdMap = new FieldToLocIdMap(pkgFormat);
            var targetLocIdMap = new FieldToLocIdMap(targetFormat);

            var locAreaId = $"EF-{targetFormat.Id}";

            var failed = false;
            // Existing values for the area are removed first, with null passed as the second
            // argument.
            var locDeleteResult = await _provider.Localization_DeleteAsync(locAreaId, null);
            if (locDeleteResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                _log.Warn("Could not delete current localizations for " + elementFormatInfo, locDeleteResult.Exception);
                failed = true;
            }

            if (!failed)
            {
                foreach (var languageLocalizations in Package.Localizations[pkgFormat.Id])
                {
                    var language = languageLocalizations.Key;
                    int targetLocId;
                    var hasNewLocalizations = false;
                    // Empty texts and ids of zero or less are dropped, so they are neither sent
                    // nor paired with returned values.
                    var pkgLocalizations = languageLocalizations.Value
                                                   .Where(a => !string.IsNullOrEmpty(a.Value))
                                                   .Where(a => a.Id > 0)
                                                   .ToList();
                    if (pkgLocalizations.Any())
                    {
                        // Translates each package id to the target id of the field with the same
                        // common name, trying document fields first. A target id of 0 means the
                        // target field has no localization yet; the value is sent with 0 and
                        // hasNewLocalizations is set for this language.
                        var mappedLocalization = pkgLocalizations.Select(localization =>
                        {
                            var pkgDocLogId = pkgLogIdMap.GetDocumentFieldNameOrDefault(localization.Id);
                            var pkgEleLogId = pkgLogIdMap.GetElementFieldNameOrDefault(localization.Id);
                            if (!string.IsNullOrEmpty(pkgDocLogId))
                            {
                                targetLocId = targetLocIdMap.GetDocumentLocIdOrDefault(pkgDocLogId);
                                if (targetLocId == 0)
                                {
                                    hasNewLocalizations = true;
                                }
                            }
                            else if (!string.IsNullOrEmpty(pkgEleLogId))
                            {
                                targetLocId = targetLocIdMap.GetElementLocIdOrDefault(pkgEleLogId);
                                if (targetLocId == 0)
                                {
                                    hasNewLocalizations = true;
                                }
                            }
                            else
                            {
                                // A package id that matches no field is also sent with id 0.
                                targetLocId = 0;
                            }

                            if (!hasNewLocalizations)
                            {
                                _log.Warn($"Localization #{localization.Id}:{localization.Value} for area {locAreaId}" +
                                          $" and language {language} has no matching entry in the {elementFormatInfo}");
                            }

                            return new LocalizationValue { Id = targetLocId, Value = localization.Value };
                        }).ToList();

                        // The returned list holds the values with their assigned ids.
                        // UpdateElementFormatWithLocIDs pairs this list with pkgLocalizations by
                        // index.
                        var locationTask = await _provider.Localization_SetAllAsync(locAreaId, language, mappedLocalization);
                        if (locationTask.OperationResult != HierarchyProviderOperationResult.Ok)
                        {
                            _log.Warn($"Could not create localizations for language {language} and {elementFormatInfo}",
                                      locationTask.Exception);
                            failed = true;
                        }
                        else
                        {
                            // Only languages that produced new ids need the format saved; the
                            // others reuse ids already stored in it.
                            if (hasNewLocalizations)
                            {
                                failed |= UpdateElementFormatWithLocIDs(targetFormat, elementFormatInfo, pkgLogIdMap, language, pkgLocalizations, locationTask.Result);
                                // Only an explicit Fail result counts as an error for this save.
                                var modifyTask = await _provider.ElementFormat_ModifyAsync(targetFormat);
                                if (modifyTask.OperationResult == HierarchyProviderOperationResult.Fail)
                                {
                                    _log.Error("Could update " + elementFormatInfo + " with language " + language, modifyTask.Exception);
                                    failed = true;
                                }
                            }

                            // Adds newly assigned ids to the target map so the next language finds
                            // them. For example, if English creates id 17 for field Title, the map
                            // now links Title to 17, and the German Title value is sent with 17
                            // instead of 0.
                            UpdateTargetLocIdMap(targetLocIdMap, targetFormat, locationTask.Result, "area " + locAreaId + " and language " + language, elementFormatInfo);
                        }
                    }
                }
            }

            if (failed)
            {
                Show.Warn($"Updating some localizations for {elementFormatInfo} failed!{Environment.NewLine}{Environment.NewLine}"
                          + "You can try to run the import again and just import the element formats.", caption);
            }

            return failed;
        }

        /// <summary>
        /// Writes ids returned by the server into the target format's field settings. Result[i] is
        /// paired with pkgLocalizations[i] by index, and the package id is resolved to a field
        /// name. The single document field with that common name, or else the single element field,
        /// receives the new LocID. No matching field, several matching fields or no name at all
        /// logs a warning and marks failure, but the other values are still applied.
        /// </summary>
        private static bool UpdateElementFormatWithLocIDs(ElementFormat targetFormat,
                                                          string elementFormatInfo,
                                                          FieldToLocIdMap pkgLogIdMap,
                                                          string language,
                                                          List<LocalizationValue> pkgLocalizations, List<LocalizationValue> Result)
        {
            var failed = false;
            for (var i = 0; i < Result.Count; i++)
            {
                var localization = Result[i];
                var docName = pkgLogIdMap.GetDocumentFieldNameOrDefault(pkgLocalizations[i].Id);
                if (!string.IsNullOrEmpty(docName))
                {
                    var docField = targetFormat.DocumentFieldViewSettings.Where(a => a.CommonName == docName).ToArray();
                    if (docField.Length == 1)
                    {
                        docField[0].LocID = localization.Id;
                    }
                    else
                    {
                        _log.Warn($"Could find DocumentFieldViewSetting for field {docName} for localization #{localization.Id}:" +
                                  $"{localization.Value.FormatValue()} for language {language} and {elementFormatInfo}");
                        failed = true;
                    }
                }
                else
                {
                    var eleName = pkgLogIdMap.GetElementFieldNameOrDefault(pkgLocalizations[i].Id);
                    if (!string.IsNullOrEmpty(eleName))
                    {
                        var eleField = targetFormat.ElementFieldViewSettings.Where(a => a.CommonName == eleName).ToArray();
                        if (eleField.Length == 1)
                        {
                            eleField[0].LocID = localization.Id;
                        }
                        else
                        {
                            _log.Warn($"Could find ElementFieldViewSettings for field {eleName} for localization #{localization.Id}:"+
                                      $"{localization.Value.FormatValue()} for language {language} and {elementFormatInfo}");
                            failed = true;
                        }
                    }
                    else
                    {
                        _log.Warn($"Could not save localization #{localization.Id}:{localization.Value.FormatValue()}" +
                                  $" for language {language} and {elementFormatInfo}");
                        failed = true;
                    }
                }
            }

            return failed;
        }

        /// <summary>
        /// Adds to the target map every returned id above zero that it does not know yet, by
        /// finding the field that now carries that LocID. An id that no field carries is logged as
        /// stale and marks failure. SingleOrDefault throws if two fields carry the same id.
        /// </summary>
        private static bool UpdateTargetLocIdMap(FieldToLocIdMap targetLocIdMap, ElementFormat targetFormat, List<LocalizationValue> result, string locValuesInfo, string elementFormatInfo)
        {
            var failed = false;
            foreach (var locValue in result.Where(a => a.Id > 0))
            {
                if (!targetLocIdMap.HasLocId(locValue.Id))
                {
                    var updatedDocField = targetFormat.DocumentFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                    if (updatedDocField != null)
                    {
                        targetLocIdMap.Add(updatedDocField, updatedDocField.LocID);
                    }
                    else
                    {
                        var updatedEleField = targetFormat.ElementFieldViewSettings.SingleOrDefault(a => a.LocID == locValue.Id);
                        if (updatedEleField != null)
                        {
                            targetLocIdMap.Add(updatedEleField, updatedEleField.LocID);
                        }
                        else
                        {
                            _log.Warn($"Ignoring stale localization value #{locValue.Id}:{locValue.Value.FormatValue()} for {locValuesInfo}:" +
                                      $" LogId not found in existing {elementFormatInfo}");
                            failed = true;
                        }
                    }
                }
            }

            return failed;
        }

        #endregion Import and Create Element Formats

        #region Import Folder Structure

        /// <summary>
        /// Creates the exported folder tree under the current target. Outside the global site case,
        /// the root name is validated and replaced by the server's recommended name when it
        /// clashes. Then the format of every folder is created or mapped, and the mapped tree is
        /// created in one call. Returns true on failure, after showing the reason.
        /// </summary>
        private async Task<bool> Import_FolderStructure(Target currentTarget, string caption, IProgress<int> progressIndicator = null)
        {
            if (!GlobalSite.Checked)
            {
                var validateNameResult = await _provider.Element_ValidateNameForCreateAsync(currentTarget.ElementName, currentTarget.Element.ItemUri);
                if (validateNameResult.OperationResult == HierarchyProviderOperationResult.Ok)
                {
                    if (validateNameResult.Result != null)
                    {
                        // Both the element and the target hold the name, and both are set so that
                        // CreateFromTemplate uses the new one.
                        currentTarget.Element.WebDavName = validateNameResult.Result.RecommendedName;
                        currentTarget.ElementName = validateNameResult.Result.RecommendedName;
                    }
                }
                else
                {
                    _log.Exception(validateNameResult.Exception);
                    Show.Error("Cannot check the GlobalSite Name", caption);
                    return true;
                }
            }

            // Formats must exist on the target before the tree is mapped, because MapToNew relies
            // on the _formatMap entries recorded here.
            var failed = await VerifyFormats(Package.Formats, Package.FolderStructure, currentTarget, caption);
            if (failed)
            {
                return true;
            }

            var mappedFolder = _formatMap.MapToNew(Package.FolderStructure, currentTarget);
            try
            {
                // Falls back to user id 1 when there is no provider or no id.
                await _hierarchyElementCreator.CreateFromTemplate(currentTarget.Element,
                                                                  mappedFolder,
                                                                  currentTarget.ElementName,
                                                                  _provider?.GetCurrentUserIdSync() ?? 1,
                                                                  progressIndicator,
                                                                  null,
                                                                  FolderAttributes.Checked,
                                                                  GlobalSite.Checked);
            }
            catch (FaultException<cyroRelFault> ex)
            {
                _log.Exception(ex);
                // Two server failure kinds are recognised by a suffix at the end of ErrorMessage.
                // The first means the root folder name is taken; the second carries a message
                // meant for the user.
                if (ex.Detail.ErrorCode == cyroRelStatus.Fail)
                {
                    if (ex.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate1]"))
                    {
                        _log.Error("A folder with name " + currentTarget.ElementName + " already exists.", ex);
                        Show.Error("A folder with name " + currentTarget.ElementName + " already exists.", caption);
                        return true;
                    }

                    if (ex.Detail.ErrorMessage.EndsWith("[CreateFoldersFromTemplate2]"))
                    {
                        _log.Error(ex.Detail.ExceptionMessage, ex);
                        Show.Error(ex.Detail.ExceptionMessage, caption);
                        return true;
                    }
                }

                // Other faults show ErrorMessage and ExceptionMessage joined by a colon, or the
                // fault's own message when both are empty.
                var message = new[] { ex.Detail?.ErrorMessage, ex.Detail?.ExceptionMessage }.JoinNotNull(": ");
                if (string.IsNullOrEmpty(message))
                {
                    message = ex.Message;
                }
                Show.Error(message, caption);

                return true;
            }
            catch (Exception ex)
            {
                _log.Exception(ex);
                Show.Error(ex.Message, caption);
                return true;
            }

            return false;
        }

        #endregion Import Folder Structure

        #region Import Document Templates

        /// <summary>
        /// Uploads each selected document template below the target. It resolves the target's
        /// WebDav root, makes sure the template's folder exists, refuses names already in use,
        /// uploads the content and turns it into a template with its metadata. The first failure
        /// stops the loop and returns true, while templates handled before it remain created.
        /// </summary>
        private async Task<bool> Import_DocTemplates(ItemURI targetItemURI, string caption)
        {
            // A null root path ends the step.
            var rootPath = await GetWebDavPath(targetItemURI,
                                               ex => LogAndShow.Error(() => $"Cannot get WebDav-Path for {targetItemURI}", caption, ex));
            if (rootPath == null)
            {
                return true;
            }

            foreach (var fullDocTemplate in DocTemplates.SelectedVisuals.Select(a => a.Template))
            {
                var path = rootPath + fullDocTemplate.RelativePath;
                // This text is appended to every message so the user sees the path and which
                // template was dropped.
                var skipped = $"{Environment.NewLine}  Path: {path}{Environment.NewLine}{Environment.NewLine}Template {fullDocTemplate.Metadata.Name} skipped.";
                try
                {
                    var folder = await GetOrCreateFolder(path, skipped, caption);
                    if (folder == null)
                    {
                        return true;
                    }

                    var uniqueNameFailed = await VerifyUniqueName(fullDocTemplate, folder.ItemUri, skipped, caption);
                    if (uniqueNameFailed)
                    {
                        return uniqueNameFailed;
                    }

                    var createDocTemplateDocumentFailed = await CreateDocTemplateDocument(fullDocTemplate, folder, skipped, caption);
                    if (createDocTemplateDocumentFailed)
                    {
                        return createDocTemplateDocumentFailed;
                    }

                    var createDocTemplateFailed = await CreateDocTemplate(fullDocTemplate.Metadata, skipped, caption);
                    if (createDocTemplateFailed)
                    {
                        return createDocTemplateFailed;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error($"Failed to create document template!{skipped}", ex);
                    Show.Error($"Failed to create document template!{skipped}", caption);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the folder at path, asking the user before creating missing levels. Returns null
        /// when the user declines or any step fails.
        /// </summary>
        private async Task<HierarchyElement> GetOrCreateFolder(string path, string skipped, string caption)
        {
            var pathFolderUri = await GetFolderUri(path);
            if (pathFolderUri == null)
            {
                var createPath = Show.QuestionYesNo($"Could not get path of the document template!{skipped}{Environment.NewLine}{Environment.NewLine}Do you want to create the missing folder structure?", caption);
                if (createPath != MessageBoxResult.Yes)
                {
                    return null;
                }

                pathFolderUri = await CreateMissingFolders(path, caption, skipped);
                if (pathFolderUri == null)
                {
                    return null;
                }
            }

            return await FetchFolder(pathFolderUri, skipped, caption);
        }

        /// <summary>
        /// Walks the path from its first level down, creating each missing folder under the last
        /// one found or made. For example, /A/B/C splits into '', A, B and C, and the loop checks
        /// /A, /A/B and /A/B/C in turn. The top level /A must already exist. A new folder gets the
        /// lowest allowed child type of its parent's type. Returns the URI of the deepest folder,
        /// or null after showing an error.
        /// </summary>
        private async Task<string> CreateMissingFolders(string path, string caption, string skipped)
        {
            var currentUser = _provider.GetCurrentUserSync();
            var now = DateTime.Now;
            string lastParentUri = null;
            var elementType = ElementType.Folder;
            var folders = path.Split('/');
            // Starting at 2 skips the empty part before the leading slash, so the first path
            // checked is the top level.
            for (var i = 2; i <= folders.Length; i++)
            {
                var parent = string.Join("/", folders.Take(i));
                var parentUri = await GetFolderUri(parent);
                if (parentUri == null)
                {
                    // A missing first level leaves no parent to create under, so the walk stops.
                    if (lastParentUri == null)
                    {
                        Show.Error($"Unable to create parent folder {parent}: " + 
                                   "Can not create top level folders!" + skipped, caption);
                        return null;
                    }

                    // Chooses the allowed child type with the smallest numeric value for the
                    // parent type held in elementType.
                    elementType = HierarchyElement.AllowedChildTypes(elementType).OrderBy(a => (int)a).First();
                    var newHierarchyElement = new HierarchyElement
                    {
                        WebDavName = folders[i - 1],
                        ElementType = elementType,
                        CreatorId = currentUser.ID,
                        CreatorName = currentUser.Name,
                        CreationDate = now,
                        ModifiedId = currentUser.ID,
                        ModifiedName = currentUser.Name,
                        ModifiedDate = now,
                        Description = $"Element created by import {DateTime.Now}"
                    };

                    var createResult = await _provider.Element_AddAsync(newHierarchyElement, lastParentUri);
                    if (createResult.OperationResult != HierarchyProviderOperationResult.Ok)
                    {
                        Show.Error($"Error creating parent folder {parent}!" + skipped, caption);
                        return null;
                    }

                    // The new folder becomes the parent for the next level.
                    lastParentUri = createResult.Result.NewItemUris.FirstOrDefault();
                }
                else
                {
                    // A second slash after the first character means a nested folder, whose real
                    // type is read. The top level is treated as Folder.
                    if (parent.Substring(1).Contains("/"))
                    {
                        var parentHierarchyResult = await _provider.Element_GetAsync(parentUri);
                        if (parentHierarchyResult.OperationResult != HierarchyProviderOperationResult.Ok)
                        {
                            Show.Error($"Error reading parent folder {parent}!" + skipped, caption);
                            return null;
                        }

                        elementType = parentHierarchyResult.Result.ElementType;
                    }
                    else
                    {
                        elementType = ElementType.Folder;
                    }

                    lastParentUri = parentUri;
                }
            }

            return lastParentUri;
        }

        /// <summary>
        /// Reads the folder element so the document can be created inside it.
        /// </summary>
        private async Task<HierarchyElement> FetchFolder(string folderUri, string skipped, string caption)
        {
            var folderResult = await _provider.Element_GetAsync(folderUri);
            if (folderResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                Show.Error("Could not read folder of the document template!" + skipped, caption);
                return null;
            }

            return folderResult.Result;
        }

        /// <summary>
        /// Returns true when the name check fails, or when the server proposes another name, which
        /// means the document name is already taken in the folder.
        /// </summary>
        private async Task<bool> VerifyUniqueName(FullDocTemplate dt, string folderUri, string skipped, string caption)
        {
            var uniqueFileNameResult = await _provider.Document_ValidateNameForCreateAsync(dt.Document.WebDavName, folderUri);
            if (uniqueFileNameResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                Show.Error("Could check for distinct name of: " + dt.Document.WebDavName + skipped, caption);
                return true;
            }

            if (!string.IsNullOrEmpty(uniqueFileNameResult.Result?.RecommendedName))
            {
                var message = "Could not create templates document: A document with this name " +
                              dt.Document.WebDavName + " already exists at this location." + skipped;
                _log.Error(message);
                Show.Error(message, caption);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the template content to a temp file named after the document, uploads it into the
        /// folder and stores the new document URI as TemplatePath for CreateDocTemplate. The temp
        /// file is deleted in every case, and delete errors are ignored.
        /// </summary>
        private async Task<bool> CreateDocTemplateDocument(FullDocTemplate dt, HierarchyElement folder, string skipped, string caption)
        {
            // Trailing separators are removed so the folder compares equal to the directory part
            // of the combined path.
            var tempFolder = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var contentFile = Path.GetFullPath(Path.Combine(tempFolder, Path.GetFileName(dt.Document.WebDavName ?? string.Empty)));
            // Only a bare file name directly inside the temp folder is accepted; names such as
            // '..' resolve elsewhere and are refused.
            if (!string.Equals(Path.GetDirectoryName(contentFile), tempFolder, StringComparison.OrdinalIgnoreCase))
            {
                Show.Error("Could not upload document template!" + skipped, caption);
                _log.Error("Invalid document name " + dt.Document.WebDavName.FormatValue() + " of document template!" + skipped);
                return true;
            }

            try
            {
                File.WriteAllBytes(contentFile, dt.Content);
                var createDocumentResult = await _provider.Document_CreateAsync(dt.Document, contentFile, folder);
                if (createDocumentResult.OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    Show.Error("Could not upload document template!" + skipped, caption);
                    return true;
                }

                // CreateDocTemplate reads this URI, so the upload must come first.
                dt.Metadata.TemplatePath = createDocumentResult.Result.ItemUri;
            }
            catch (Exception ex)
            {
                Show.Error("Could not upload document template!" + skipped, caption);
                _log.Exception(ex, "Could not get upload document template!" + skipped);
                return true;
            }
            finally
            {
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
        /// Turns the uploaded document into a template, takes its id and saves the remaining
        /// metadata. A metadata failure is shown as a warning but still returns true and stops the
        /// step.
        /// </summary>
        private async Task<bool> CreateDocTemplate(DocTemplate template, string skipped, string caption)
        {
            var createTemplateResult = await _provider.DocTemplate_CreateOrGetAsync(template.TemplatePath);
            if (createTemplateResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                Show.Error("Template document uploaded but could not convert into a template!" + skipped, caption);
                return true;
            }

            template.Id = createTemplateResult.Result.Template.Id;

            var updateTemplateResult = await _provider.DocTemplate_UpdateAsync(template);
            if (updateTemplateResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                Show.Warn("Document template created but some meta-data could not be saved!" + skipped, caption);
                return true;
            }

            return false;
        }

        #endregion

        #region Import Element Formats

        /// <summary>
        /// Matches by element type and by caption, ignoring case.
        /// </summary>
        private static ElementFormatInfo FindFormatByTypeAndCaption(List<ElementFormatInfo> formats, ElementFormat format)
        {
            return formats.FirstOrDefault(f => f.ElementType == format.ElementType && CaptionEquals(f.Caption, format.Caption));
        }

        private static bool CaptionEquals(string leftCaption, string rightCaption)
        {
            return string.Equals(leftCaption, rightCaption, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Walks an element tree depth first. For every element with a format id above zero, it
        /// imports the matching package format and records the element and its target id in
        /// _formatMap. Each element's SiteId is set to the target's, or 0 without details.
        /// relativePath grows per level for messages: root Proj with child Docs gives /Proj and
        /// then /Proj/Docs. The first failure returns true.
        /// </summary>
        private async Task<bool> VerifyFormats(List<ElementFormat> packageFormats, HierarchyElementRecursive element, HierarchyDetails hierarchyDetails, string caption, string relativePath = null)
        {
            var targetSiteId = hierarchyDetails?.SiteId ?? 0;
            var targetHierarchyId = hierarchyDetails?.HierarchyId ?? 0;

            relativePath = relativePath + "/" + element.WebDavName;

            if (element.FormatId > 0)
            {
                // SingleOrDefault throws if the package holds two formats with the same id.
                var pkgFormat = packageFormats.SingleOrDefault(f => f.Id == element.FormatId);
                if (pkgFormat == null)
                {
                    _log.ErrorFunc(() => $"Could not find FormatID={element.FormatId} in Package.Formats!");
                    Show.Error($"Could not find FormatID={element.FormatId} in Package.Formats for element {relativePath}!" +
                                $" Maybe the exported package is corrupt?", caption);
                    return true;
                }

                var mapping = await Import_CreateOrUpdateFormat(hierarchyDetails, pkgFormat, caption, relativePath);
                if (mapping == -1)
                {
                    return true;
                }

                _formatMap.Add(element, mapping);
            }

            // This changes the package's element tree itself, so the same elements carry the
            // target site from here on.
            element.SiteId = targetSiteId;

            foreach (var child in element.Children)
            {
                var fail = await VerifyFormats(packageFormats, child, hierarchyDetails, caption, relativePath);
                if (fail)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves a WebDav path to an item URI. An error result or an empty URI returns null and
        /// calls the optional error callback.
        /// </summary>
        private async Task<string> GetFolderUri(string webDavPath, Action error = null)
        {
            var parentResult = await _provider.GetUriFromWebDav(webDavPath);
            if (parentResult.OperationResult != HierarchyProviderOperationResult.Ok ||
                string.IsNullOrEmpty(parentResult.Result))
            {
                error?.Invoke();
                return null;
            }

            return parentResult.Result;
        }
        #endregion

        #endregion Import

        #region Package Loader

        /// <summary>
        /// Reads the package file according to xmlFormat. Null tries binary and falls back to XML
        /// when binary throws or yields null; false reads binary only; true reads XML only. If both
        /// attempts fail, the binary error is thrown, and an XML error on its own is rethrown. Any
        /// error is logged and shown, and null is returned.
        /// </summary>
        private async Task<PackageContents> LoadPackage(string packageFilename, bool? xmlFormat)
        {
            try
            {
                using (var stream = File.Open(packageFilename, FileMode.Open))
                {
                    var loadAll = !xmlFormat.HasValue;
                    var loadOnlyBinary = false == xmlFormat;
                    var loadOnlyXml = true == xmlFormat;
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
                    if (package == null && (loadAll || loadOnlyXml))
                    {
                        try
                        {
                            // The binary attempt may have consumed the stream, so XML reading
                            // starts again from the beginning.
                            stream.Seek(0, SeekOrigin.Begin);
                            package = ReadXml(stream, packageFilename);
                        }
                        catch
                        {
                            // When a binary error exists, that error is the one thrown below.
                            if (packageError == null)
                            {
                                throw;
                            }
                        }
                    }

                    if (package == null && packageError != null)
                    {
                        throw packageError;
                    }

                    return package;
                }
            }
            catch (Exception ex)
            {
                _log.Exception(ex, $"Cannot deserialize import package {packageFilename}, xmlFormat={xmlFormat.FormatValue()}");
                Show.Error($"Error while reading import package {packageFilename}", null);
                return null;
            }
        }

        private static async Task<PackageContents> ReadBinary(Stream stream, string packageFile)
        {
            _log.Debug($"Trying to load binary package from {packageFile}.");
            // The whole file is read into a single array sized by the stream length before it is
            // deserialized.
            var data = new byte[stream.Length];
            await stream.ReadAsync(data, 0, (int)stream.Length);
            var package = Storage.DeserializeByte<PackageContents>(data);
            _log.Debug($"Loaded binary package from {packageFile}.");
            return package;
        }

        private static PackageContents ReadXml(Stream stream, string packageFile)
        {
            _log.Debug($"Trying to load XML package from {packageFile}.");
            var package = Storage.DeserializeDCS<PackageContents>(stream);
            _log.Debug($"Loaded XML package from {packageFile}.");
            return package;
        }
        #endregion

        #region Folder Templates
        /// <summary>
        /// Shows the package folder templates, compared against the loaded target lists, and
        /// selects all of them. It runs on the UI thread after those lists have been loaded.
        /// </summary>
        private void Initialize_FolderTemplates_UI(PackageContents package, HierarchyDetails currentHierarchy)
        {
            FolderTemplates.Checked = package.IncludeFolderTemplates;
            if (FolderTemplates.Checked)
            {
                FolderTemplates.AvailableVisuals = FolderTemplatesTools.FormatFolderTemplates(
                    package.FolderTemplates, currentHierarchy, _availableFolderTemplates, _allFolderTemplates);
                FolderTemplates.SelectAll.Execute(null);
            }

            FolderTemplates.Enabled = FolderTemplates.HasAvailable;
        }

        /// <summary>
        /// Reloads the target folder template lists, for a new site when the global site is
        /// included and for the current hierarchy otherwise. Errors are only logged, because one
        /// caller is a background task that nothing awaits.
        /// </summary>
        private async Task RefreshAvailableFolderTemplates(bool includeGlobalSite, HierarchyDetails currentHierarchy)
        {
            var def = includeGlobalSite ? HierarchyDetails.NewSite : currentHierarchy;
            try
            {
                await UpdateFolderTemplateExistsState(def);
            }
            catch (Exception ex)
            {
                _log.Error($"Error reloading folder templates {def}", ex);
            }
        }

        /// <summary>
        /// Imports the selected folder templates into the current target. For an existing target,
        /// templates bound to other sites or already present abort the step, and duplicate names
        /// abort it in every case. Each template's formats are imported first so its folder tree
        /// can be mapped. Then a template with the same name, ignoring case, is updated, or else a
        /// new one is created. The template lists are reloaded before and after.
        /// </summary>
        private async Task<bool> Import_FolderTemplates(List<ElementFormat> packageFormats, Target currentTarget, string caption)
        {
            await UpdateFolderTemplateExistsState(currentTarget).ConfigureAwait(false);
            var selected = FolderTemplates.SelectedVisuals.ToArray();
            // A new target has no templates yet, so the site and exists checks are skipped.
            if (!currentTarget.IsNew)
            {
                var wrong = FolderTemplatesTools.TemplatesWithWrongSite(selected, currentTarget).ToArray();
                if (wrong.Any())
                {
                    LogAndShow.Error(() => "Cannot import folder templates from other sites. " + wrong.JoinNotNull(", "), caption);
                    return true;
                }
                var exists = FolderTemplatesTools.TemplatesWithAnyExistsReason(selected).ToArray();
                if (exists.Any())
                {
                    LogAndShow.Warn(() => "Cannot import folder templates which already exists: " + exists.JoinNotNull(", "), caption);
                    return true;
                }
            }
            var duplicates = FolderTemplatesTools.TemplatesWithDuplicateName(selected).ToArray();
            if (duplicates.Any())
            {
                LogAndShow.Warn(() => "Cannot import folder template with duplicate names: " + duplicates.JoinNotNull(", "), caption);
                return true;
            }
            foreach (var folderTemplate in selected.Select(a => a.Template))
            {
                var failed = await VerifyFormats(packageFormats, folderTemplate.Folder, currentTarget, caption);
                if (failed)
                {
                    return true;
                }
                // Existing templates are matched by name ignoring case, and this lookup also runs
                // for a new target.
                var existingTemplate = _availableFolderTemplates.FirstOrDefault(aft => aft.Name.Equals(folderTemplate.Name, StringComparison.InvariantCultureIgnoreCase));
                if (existingTemplate != null)
                {
                    existingTemplate.Description = folderTemplate.Description;
                    existingTemplate.Icon = folderTemplate.Icon;
                    existingTemplate.Folder = _formatMap.MapToNew(folderTemplate.Folder, currentTarget);
                    existingTemplate.Name = folderTemplate.Name;
                    var updateResult = await _provider.UpdateFolderTemplate(existingTemplate);
                    // Any status other than Updated counts as a failure.
                    if (!updateResult.IsSuccess || updateResult.Result.Status != FolderTemplateResultStatus.Updated)
                    {
                        LogAndShow.Error(() => "Could not update folder template " + existingTemplate.Name + ". See log for details!",
                                         caption, updateResult.Exception);
                        return true;
                    }
                    continue;
                }
                var newTemplate = MapFolderTemplate(_formatMap, folderTemplate, currentTarget);
                // An empty id gets a fresh Guid before creation.
                if (Guid.Empty == newTemplate.ID)
                {
                    newTemplate.ID = Guid.NewGuid();
                }

                var creationResult = await _provider.CreateFolderTemplate(newTemplate);
                if (creationResult.OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    LogAndShow.Error(() => "Could not create folder template " + newTemplate.Name + ". See log for details!",
                                     caption, creationResult.Exception);
                    return true;
                }

                // The call can succeed without the template being created, so only the status
                // Success passes.
                if (creationResult.Result.Status != FolderTemplateResultStatus.Success)
                {
                    LogAndShow.Error(() =>
                                         $"Could not create folder template {newTemplate.Name}: Result: {creationResult.Result.Status}",
                                     caption);
                    return true;
                }
            }

            await UpdateFolderTemplateExistsState(currentTarget).ConfigureAwait(false);
            return false;
        }

        /// <summary>
        /// Loads both template lists for the given hierarchy, then updates each visual's Exists
        /// reason on the UI thread wherever it changed.
        /// </summary>
        private async Task UpdateFolderTemplateExistsState(HierarchyDetails hierarchyDetails)
        {
            (_allFolderTemplates, _availableFolderTemplates) = await FolderTemplatesTools.LoadAvailableFolderTemplates(hierarchyDetails);
            if (FolderTemplates.AvailableVisuals != null)
            {
                foreach (var folderTemplate in FolderTemplates.AvailableVisuals.Where(a => a != null))
                {
                    var exists = FolderTemplatesTools.FindExistsReason(
                        folderTemplate.Template, hierarchyDetails, _availableFolderTemplates, _allFolderTemplates);
                    if (exists != folderTemplate.Exists)
                    {
                        DispatcherHelper.InvokeUi(() => folderTemplate.Exists = exists);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a template with its folder tree rewritten to target format ids; a null template
        /// stays null.
        /// </summary>
        private FolderTemplate MapFolderTemplate(FormatMapper formatMap, FolderTemplate folderTemplate, HierarchyDetails hierarchyDetails)
        {
            return folderTemplate == null ? null : new FolderTemplate
            {
                ID = folderTemplate.ID,
                Icon = folderTemplate.Icon,
                Name = folderTemplate.Name,
                Description = folderTemplate.Description,
                Folder = formatMap.MapToNew(folderTemplate.Folder, hierarchyDetails),
                TargetFolderName = folderTemplate.TargetFolderName,
                TargetUsers = folderTemplate.TargetUsers,
                Owners = folderTemplate.Owners
            };
        }

        #endregion

        #region Search Forms

        /// <summary>
        /// Offers the package search forms, compared with those already on the server, and selects
        /// all of them.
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
        /// Creates each selected search form on the server. A form with no search context is set to
        /// search all sites, and a form scoped to a folder gets that folder's URI on the target,
        /// found by its exported WebDav path. A name already present, compared ignoring case, stops
        /// the step, as does a label that cannot be mapped. Returns (null, false) on a hard
        /// failure, (false, true) when a path or label could not be mapped, and (false, false)
        /// otherwise.
        /// </summary>
        private async Task<(bool? created, bool invalidLocalization)> Import_SearchForms(PackageContents package, string caption, bool forceWithoutLocalization = false)
        {
            // The server list is read again, so forms created since the dialog opened are also
            // caught.
            var allSearchFormsTask = await _provider.Search_ListFormsInfoAsync().ConfigureAwait(false);

            if (allSearchFormsTask.OperationResult != HierarchyProviderOperationResult.Ok || allSearchFormsTask.Result == null)
            {
                Show.Error("Unable to get the search forms", caption);
                return (null, false);
            }

            var created = 0;
            var forms = SearchForms.SelectedVisuals.ToArray();
            for (var i = 0; i < forms.Length; i++)
            {
                var form = forms[i];
                var fsf = form.FullSearchForm;
                var sf = form.SearchForm;
                ProcessingText = $"Importing form {form.Header} ({i + 1} of {forms.Length})";

                {
                    if (string.IsNullOrEmpty(sf.SearchContextForm))
                    {
                        sf.SearchContextForm = "UseAllSites";
                        sf.ItemURI = null;
                    }
                    else if (!string.IsNullOrEmpty(sf.ItemURI) && !string.IsNullOrEmpty(fsf.ItemUriPath))
                    {
                        var folderItemUri = await _provider.GetUriFromWebDav(fsf.ItemUriPath).ConfigureAwait(false);
                        if (folderItemUri.OperationResult != HierarchyProviderOperationResult.Ok)
                        {
                            Show.Error("The ItemURI to " + fsf.ItemUriPath.FormatValue() + " cannot be found at the target system" +
                                       ". Cannot import search form " + sf.Header.FormatValue(), caption);
                            return (false, true);
                        }

                        sf.ItemURI = folderItemUri.Result;
                    }
                }

                {
                    // Compared by header, ignoring case, against the list read at the start of
                    // this step.
                    var existingSearchForm = allSearchFormsTask.Result.FirstOrDefault(asf => asf.Header.Equals(sf.Header, StringComparison.InvariantCultureIgnoreCase));
                    if (existingSearchForm != null)
                    {
                        Show.Error("A search form with name " + sf.Header.FormatValue() + " already exists", caption);
                        return (null, false);
                    }
                }

                {
                    var fi = await FixAttributes(form, package, caption, forceWithoutLocalization);
                    if (fi != null)
                    {
                        return (false, true);
                    }
                }

                // Setting the id to -1 lets the server assign a new one.
                sf.ID = -1;
                if ((await _provider.Search_CreateFormAsync(sf)).OperationResult != HierarchyProviderOperationResult.Ok)
                {
                    Show.Error($"Unable to create the search form {sf.Header.FormatValue()}", caption);
                    return (null, false);
                }

                created++;
                // The predicate is true for every form except the one just created.
                RemoveSelectedSearchForm(a => form != a);
            }

            // The count message and restart hint appear only when at least one form was created.
            if (created > 0)
            {
                Show.Info($"{created} new search forms where imported.{Environment.NewLine}{Environment.NewLine}Please restart the client to clear the cached search forms!", caption);
            }

            return (false, false);
        }

        /// <summary>
        /// Re-points the label localization id of each attribute-type field to the matching field
        /// in a target format. The source format is searched in Package.Formats, with the target
        /// folder taken from the current UI state, and then in AdditionalFormats, with the target
        /// folder mapped from the package folder paths. Unmappable labels are recorded on the form.
        /// With forceWithoutLocalization the field keeps its old id and the loop goes on; otherwise
        /// true is returned. Null means all attributes were handled.
        /// </summary>
        private async Task<bool?> FixAttributes(SearchFormInfoSelectionVisual form, PackageContents package, string caption, bool forceWithoutLocalization)
        {
            var sf = form.SearchForm;
            // Cleared first so only problems from this run are recorded.
            form.InvalidLocalization = null;
            if (sf.Attributes?.Any() == true)
            {
                foreach (var attribute in sf.Attributes)
                {
                    if (attribute.SearchFormAttributeType == SearchFormAttributeType.Attribute)
                    {
                        var localizationId = attribute.LocalizationID;
                        // Ids of zero or less have no label to map and are left as they are.
                        if (localizationId > 0)
                        {
                            var fieldName = attribute.FieldName;
                            var fieldCommonName = attribute.FieldCommonName;
                            _log.Debug($"Found searchForm '{sf.Header}' (#{sf.ID}) attribute {fieldCommonName} and localizationID #{localizationId}");
                            var scope = $"{Environment.NewLine}{Environment.NewLine}It was not possible to restore the label of the search form field '{fieldName}' ({fieldCommonName}) of form {sf.Header}." +
                                        $"{Environment.NewLine}SearchForm If=#{sf.ID}, source LocalizationID=#{localizationId}.";

                            ElementFormat sourceFormat = null;
                            FolderPath targetFolderPath = null;
                            // Only the first hit from FindLabelInfo is used, both for the source
                            // format and later for the field settings.
                            var fi = FindLabelInfo(package.Formats, localizationId);
                            if (fi.Any())
                            {
                                sourceFormat = fi.First().format;
                                targetFolderPath = FolderPath.FromUIState(_uiStateInstance);
                            }
                            else
                            {
                                fi = FindLabelInfo(package.AdditionalFormats, localizationId);
                                if (fi.Any())
                                {
                                    sourceFormat = fi.First().format;
                                    // Formats from other sites need their folder path resolved on
                                    // the target. A null result has already been reported.
                                    targetFolderPath = await MapFolderPath(package, sourceFormat, scope, caption);
                                    if (targetFolderPath == null)
                                    {
                                        return true;
                                    }
                                }
                            }

                            if (sourceFormat == null)
                            {
                                LogAndShow.Warn(() => $"No matching element format was found in the export package for localization id #{localizationId}{scope}", caption);
                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization)
                                {
                                    continue;
                                }

                                return true;
                            }

                            if (targetFolderPath == null)
                            {
                                return true;
                            }

                            // Finds the target format by the id recorded during this import or,
                            // failing that, by type and caption in the target folder's site and
                            // hierarchy.
                            var targetFormatInfo = await FindTargetFormatInfo(sourceFormat, caption, targetFolderPath).ConfigureAwait(false);

                            if (targetFormatInfo == null)
                            {
                                var msg = $"Could not find" +
                                          $" of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption}" +
                                          $" in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HierarchyId}.{scope}";
                                LogAndShow.Warn(() => msg, caption);
                                form.AddInvalidLocalization(fieldCommonName);
                                if (forceWithoutLocalization)
                                {
                                    continue;
                                }

                                return true;
                            }

                            (var foundMappedDocument, var mappedDocumentLocalizationId) = await FindDocumentSettingsLocId(fi.First(), targetFormatInfo, scope, caption);
                            // Document fields are tried first. The element field lookup runs only
                            // when the label came from no document field.
                            if (foundMappedDocument)
                            {
                                if (mappedDocumentLocalizationId.HasValue)
                                {
                                    attribute.LocalizationID = mappedDocumentLocalizationId.Value;
                                }
                                else
                                {
                                    form.AddInvalidLocalization(fieldCommonName);
                                    if (forceWithoutLocalization)
                                    {
                                        continue;
                                    }

                                    return true;
                                }
                            }
                            else
                            {
                                (var foundMappedElement, var mappedElementLocalizationId) = await FindElementSettingsLocId(fi.First(), targetFormatInfo, scope, caption);
                                if (foundMappedElement)
                                {
                                    if (mappedElementLocalizationId.HasValue)
                                    {
                                        attribute.LocalizationID = mappedElementLocalizationId.Value;
                                    }
                                    else
                                    {
                                        form.AddInvalidLocalization(fieldCommonName);
                                        if (forceWithoutLocalization)
                                        {
                                            continue;
                                        }

                                        return true;
                                    }
                                }
                                else
                                {
                                    var msg = $"Could not find field {fieldCommonName}" +
                                              $" of ElementFormat of type {sourceFormat.ElementType} and caption {sourceFormat.Caption}" +
                                              $" in SiteId #{targetFolderPath.SiteId} and HierarchyId #{targetFolderPath.HierarchyId}.{scope}";
                                    LogAndShow.Warn(() => msg, caption);
                                    form.AddInvalidLocalization(fieldCommonName);
                                    if (!forceWithoutLocalization)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the target folder path for a source format's site and hierarchy. It reuses a
        /// cached mapping if there is one; otherwise it takes the package folder path for that site
        /// and hierarchy and resolves its WebDav path on the target. Returns null after a warning
        /// when either lookup fails.
        /// </summary>
        private async Task<FolderPath> MapFolderPath(PackageContents package,
                                                     ElementFormat sourceFormat,
                                                     string scope, string caption)
        {
            {
                // On a miss, FirstOrDefault returns the default tuple, whose createdFolderPath is
                // null.
                var existingMapping = _folderPathMap.FirstOrDefault(a => a.sourceFolderPath.IsSameSiteAndHierarchy(sourceFormat)).createdFolderPath;
                if (existingMapping != null)
                {
                    return existingMapping;
                }
            }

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

            var fullUri = new ItemURI(folderUri);
            var createdSiteId = fullUri.GetSiteIdOriginal();
            var createdHierarchyId = fullUri.HierarchyID;
            // The resolved path keeps the source WebDav path but takes its site and hierarchy from
            // the target URI.
            var createdFolderPath = FolderPath.FromURI(fullUri, sourceFolderPath.WebDavPath);

            _folderPathMap.Add((sourceFolderPath, createdFolderPath));

            return createdFolderPath;
        }

        /// <summary>
        /// Fetches the formats of the folder's site and hierarchy, or of the selected element when
        /// no folder is given, with forceFetch set, then matches the source format against them.
        /// </summary>
        private async Task<ElementFormatInfo> FindTargetFormatInfo(ElementFormat sourceFormat, string caption, FolderPath folder)
        {
            var exitingTargetFormats = await ListExistingElementFormats(caption, forceFetch: true, siteId: folder?.SiteId ?? _uiStateInstance.SelectedHierarchyElement.SiteId, hierarchyId: folder?.HierarchyId ?? _uiStateInstance.SelectedHierarchyElementItemURI.HierarchyID).ConfigureAwait(false);
            if (exitingTargetFormats == null)
            {
                return null;
            }

            return FindTargetFormatInfo(sourceFormat, exitingTargetFormats);
        }

        /// <summary>
        /// Prefers the id recorded in _formatMapping and returns null if that id is not among the
        /// listed formats. Otherwise it matches by type and caption and records the match for later
        /// lookups.
        /// </summary>
        private ElementFormatInfo FindTargetFormatInfo(ElementFormat format,
                                                       List<ElementFormatInfo> exitingTargetFormats)
        {
            if (_formatMapping.TryGetValue(format.Id, out var mapping))
            {
                var foundTargetFormat = FindFormatById(exitingTargetFormats, mapping);
                if (foundTargetFormat == null)
                {
                    return null;
                }

                return foundTargetFormat;
            }

            var foundTargetFormatByType = FindFormatByTypeAndCaption(exitingTargetFormats, format);

            if (foundTargetFormatByType == null)
            {
                return null;
            }

            _formatMapping.Add(format.Id, foundTargetFormatByType.FormatId);
            return foundTargetFormatByType;
        }

        private static ElementFormatInfo FindFormatById(List<ElementFormatInfo> formats, int formatId)
        {
            return formats.FirstOrDefault(f => f.FormatId == formatId);
        }

        /// <summary>
        /// Maps a document field label. It returns (false, null) when the label info has no
        /// document setting, so the caller tries element fields; (true, null) when the target
        /// format or its field cannot be loaded; and (true, id) with the target field's LocID on
        /// success.
        /// </summary>
        private async Task<(bool foundMappedDocument, int? mappedDocumentLocalizationId)> FindDocumentSettingsLocId(
            SettingsViewModelBase.AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo,
            string scope, string caption)
        {
            var docSetting = attributeLabelInfo.docSettings.FirstOrDefault();
            if (docSetting == null)
            {
                return (false, null);
            }

            _log.Debug($"Found elementFormat '{targetFormatInfo.Caption}' (#{targetFormatInfo.FormatId}) " +
                       $"document field {docSetting.CommonName}, locId #{docSetting.LocID}");
            var elementFormatInfoResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            if (elementFormatInfoResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShow.Warn(() => msg, caption, elementFormatInfoResult.Exception);
                return (true, null);
            }

            var elementFormatInfo = elementFormatInfoResult.Result;
            // The field is matched by common name, because localization ids differ between the
            // package and the target.
            var mappedField = elementFormatInfo.GetDocumentSettings(docSetting.CommonName);
            if (mappedField == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {docSetting.Field} not found!{scope}";
                LogAndShow.Warn(() => msg, caption);
                return (true, null);
            }

            _log.Debug($" mapped to elementFormat '{elementFormatInfo.Caption}' (#{elementFormatInfo.Id}) document field {mappedField.CommonName}, locId #{mappedField.LocID}");
            return (true, mappedField.LocID);
        }

        /// <summary>
        /// Works like FindDocumentSettingsLocId but for element field settings; a false first value
        /// means no element setting carries the label.
        /// </summary>
        private async Task<(bool foundMappedElement, int? mappedElementLocalizationId)> FindElementSettingsLocId(
            SettingsViewModelBase.AttributeLabelInfo attributeLabelInfo, ElementFormatInfo targetFormatInfo,
            string scope, string caption)
        {
            var eleSetting = attributeLabelInfo.eleSettings.FirstOrDefault();
            if (eleSetting == null)
            {
                return (false, null);
            }

            _log.Debug($"Found elementFormat '{targetFormatInfo.Caption}' (#{targetFormatInfo.FormatId}) " +
                       $"element field {eleSetting.CommonName}, locId #{eleSetting.LocID}");
            var elementFormatInfoResult = await _provider.ElementFormat_GetByIdAsync(targetFormatInfo.FormatId).ConfigureAwait(false);
            if (elementFormatInfoResult.OperationResult != HierarchyProviderOperationResult.Ok)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} could not be loaded!{scope}";
                LogAndShow.Warn(() => msg, caption, elementFormatInfoResult.Exception);
                return (true, null);
            }

            var elementFormatInfo = elementFormatInfoResult.Result;
            var mappedField = elementFormatInfo.GetElementSettings(eleSetting.CommonName);
            if (mappedField == null)
            {
                var msg = $"ElementFormat #{targetFormatInfo.FormatId} DocumentField {eleSetting.Field} not found!{scope}";
                LogAndShow.Warn(() => msg, caption);
                return (true, null);
            }

            _log.Debug($" mapped to elementFormat '{elementFormatInfo.Caption}' (#{elementFormatInfo.Id}) document field {mappedField.CommonName}, locId #{mappedField.LocID}");
            return (true, mappedField.LocID);
        }

        #endregion Search Forms
    }
}
