/*
 * Exports settings from the selected hierarchy element into a package file chosen by the user.
 * Initialize loads the options to offer: global-site settings, folder templates, document
 * templates and search forms. It fills selection lists on the UI thread and selects every entry by
 * default. Export then reads the checked options into a PackageContents and runs each enabled step
 * in a fixed order, with a progress value of eight steps. Element formats, their localizations and
 * folder paths reached by those steps are gathered into the same package, which is written as
 * binary or XML. Private methods report failure through their bool or null results, and Export
 * stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using log4net;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using cyroRel.WPF.ProgressDialog;
using ElementFormat = Nornenia.Unify.Common.ElementFormat;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
  /// <summary>
  /// View model for the export dialog; the base class supplies the selection lists, the processing
  /// state and the hierarchy provider.
  /// </summary>
  public class ExportSettingsViewModel : SettingsViewModelBase
  {
    public override string Button_Action_Text => Localization.Button_Export;

    /// <summary>
    /// A new command is built on each read, and it can only run while no processing indicator is
    /// shown, so a second export cannot start during a running one.
    /// </summary>
    public override DelegateCommand Button_Action => new DelegateCommand(async () =>
    {
      await Export();
    }, () => !IsProcessingVisible);

    public ExportSettingsViewModel(IHierarchyProvider provider, IUIStateService UIStateInstance)
      : base(provider, UIStateInstance)
    {
      // The XML option is hidden and off from the start, so Export writes the binary format unless
      // XmlFormat is changed elsewhere.
      XmlFormatVisibility = System.Windows.Visibility.Collapsed;
      XmlFormat = false;
    }

    /// <summary>
    /// Loads each selection list in turn and updates ProcessingText before each step; any step that
    /// throws ends the whole initialization.
    /// </summary>
    public override async Task Initialize()
    {
      // The global-site flag is read and stored on the UI thread, and the following steps branch
      // on the stored value.
      DispatcherHelper.InvokeUi(() =>
      {
        GlobalSite.Enabled =
          this.SelectedTarget.IsGlobalSite.GetValueOrDefault();
        return GlobalSite.Enabled;
      });

      string caption;

      if (GlobalSite.Enabled)
      {
        caption = "Loading Global-Site attributes";
        ProcessingText = caption + "...";
        await Initialize_GlobalSite(caption,
          this.SelectedTarget.ItemURI).ConfigureAwait(false);
      }

      // Folder templates are loaded unless IsFlatAU is true; a null value counts as not flat.
      if (SelectedTarget.IsFlatAU != true)
      {
        caption = "Loading folder templates";
        ProcessingText = caption + "...";
        await Initialize_AvailableFolderTemplates(SelectedTarget).ConfigureAwait(false);
      }

      caption = "Loading document templates";
      ProcessingText = caption + "...";
      await Initialize_DocTemplates(caption,
        this.SelectedTarget.ItemURI).ConfigureAwait(false);

      caption = "Loading search forms";
      ProcessingText = caption + "...";
      await Initialize_SearchForms(caption).ConfigureAwait(false);
    }

    #region GlobalSite

    /// <summary>
    /// Collects the current value of every SettingsName member whose SettingInfoAttribute includes
    /// the Global level, and offers them in the global-site list.
    /// </summary>
    private async Task Initialize_GlobalSite(string caption, ItemURI itemUri)
    {
      int hierarchyId = itemUri.GetHierarchyIdOriginal();
      int siteId = itemUri.GetSiteIdOriginal();

      var available = new List<Setting>();

      foreach (SettingsName settingsName in
        Enum.GetValues(typeof(SettingsName)))
      {
        Type enumType = typeof(SettingsName);
        // GetMember can return several members for a name, so only the one declared on the enum
        // itself is read for attributes.
        object[] attributes = enumType.GetMember(settingsName.ToString())
          .FirstOrDefault(m => m.DeclaringType == enumType)
          .GetCustomAttributes(typeof(SettingInfoAttribute), false);
        if (attributes?.Any() == true)
        {
          foreach (SettingInfoAttribute attr in
            attributes.OfType<SettingInfoAttribute>())
          {
            if ((attr.SettingsLevels)
              .HasFlag(SettingsLevel.Global))
            {
              var setting = await
                GetSiteSetting(settingsName,
                  hierarchyId, siteId,
                  itemUri);
              // A non-null message from CheckAndShowErrorMessage means the lookup failed and the
              // error has been shown; throwing ends Initialize.
              if (CheckAndShowErrorMessage(setting, caption,
                () => $"get setting {settingsName}") is
                { } error) throw new Exception(error);

              // A setting whose resolved level includes AllAU or AllSubFolder is not offered here,
              // even though its attribute allows the Global level.
              if (!setting.Result.Level
                .HasAny(SettingsLevel.AllAU,
                  SettingsLevel.AllSubFolder))
                available.Add(setting.Result);
            }
          }
        }
      }

      if (available.Any())
      {
        // The list is assigned and fully selected on the UI thread; when nothing qualifies the
        // list is left as it was.
        DispatcherHelper.InvokeUi(() =>
        {
          GlobalSite.AvailableVisuals =
            FormatSetting(available);
          GlobalSite.SelectAll.Execute(null);
        });
      }
    }

    #endregion // GlobalSite

    #region Doc Templates

    /// <summary>
    /// Offers the document templates stored at the given element or below it, each with its
    /// document and its path relative to that element.
    /// </summary>
    private async Task Initialize_DocTemplates(string caption, ItemURI itemUri)
    {
      // The element's own WebDav path is the prefix that ToFullDocTemplate removes from every
      // template path.
      string rootPath = await GetWebDavPath(itemUri);
      if (rootPath == null)
      {
        Show.Error("Error getting the WebDav-Path of the current element",
          caption);
        throw new Exception(
          "Error getting the WebDav-Path of the current element");
      }

      var tplTask = await _provider.DocTemplate_FindAllAsync();
      if (tplTask.OperationResult !=
        HierarchyProviderOperationResult.SUCCESS)
      {
        Show.Error("Error fetching document templates",
          caption);
        throw new Exception(
          "Error fetching document templates");
      }

      var docTemplates = await ToFullDocTemplate(
        tplTask.Result
          .Where(dt => IsValidPath(dt, itemUri, true)),
        rootPath, caption);
      // A null list means ToFullDocTemplate has already logged or shown the error, so this
      // exception carries no message of its own.
      if (docTemplates == null) throw new Exception();

      if (docTemplates.Any())
      {
        DispatcherHelper.InvokeUi(() =>
        {
          DocTemplates.AvailableVisuals =
            FormatDocTemplates(docTemplates);
          DocTemplates.Enabled = DocTemplates.HasAvailable;
          if (DocTemplates.Enabled) DocTemplates.SelectAll.Execute(null);
        });
      }
    }

    /// <summary>
    /// True when the template path names the parent itself or, if includeChilds is set, an item
    /// below it; a path that cannot be parsed is logged and counts as false.
    /// </summary>
    private bool IsValidPath(DocTemplate docTemplate, ItemURI parent,
      bool includeChilds)
    {
      try
      {
        ItemURI docUri =
          new ItemURI(docTemplate.TemplatePath)
            { Eid = null };
        if (docUri.ShortUrl == parent.ShortUrl) return true;
        if (includeChilds && parent.IsChild(docUri)) return true;
        return false;
      }
      catch (Exception ex)
      {
        _log.Info(
          $"Skipping template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})",
          ex);
        return false;
      }
    }

    /// <summary>
    /// Resolves each template to its document and relative path; templates with unparseable paths
    /// are skipped, while a failed path or document lookup makes the whole result null.
    /// </summary>
    private async Task<List<FullDocTemplate>> ToFullDocTemplate(
      IEnumerable<DocTemplate> docTemplates, string rootPath,
      string caption)
    {
      List<FullDocTemplate> result = new List<FullDocTemplate>();
      foreach (DocTemplate docTemplate in docTemplates)
      {
        ItemURI docUri;
        try
        {
          docUri = new ItemURI(docTemplate.TemplatePath);
        }
        catch (Exception ex)
        {
          _log.Info(
            $"Skipping template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})",
            ex);
          continue;
        }

        // The error callback logs and throws, so a failed lookup that reports an exception leaves
        // this method by that exception and not through the null check below.
        string templatePath = await GetWebDavPath(docUri.ShortItemUrl,
          ex =>
          {
            _log.Error(
              $"Cannot get WebDav-Path from template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})",
              ex);
            throw new Exception(
              $"Cannot get WebDav-Path from template #{docTemplate.Id} {docTemplate.Name.FormatValue()} ({docTemplate.Description})",
              ex);
          });
        if (templatePath == null) return null;

        var docTask =
          await _provider.Document_GetByItemUriAsync(docUri);
        if (docTask.OperationResult !=
          HierarchyProviderOperationResult.SUCCESS)
        {
          _log.Error(
            $"Could not fetch document {docUri}. Error processing template {docTemplate.Name}",
            docTask.Exception);
          Show.Error(
            $"Could not fetch document {docUri}. Error processing template {docTemplate.Name}",
            caption);
          return null;
        }

        // RelativePath drops as many leading characters as the root path has; for root "/a/b" and
        // template path "/a/b/c/t.docx" it is "/c/t.docx".
        result.Add(new FullDocTemplate()
        {
          Metadata = docTemplate,
          Document = docTask.Result,
          RelativePath = templatePath.Substring(rootPath.Length)
        });
      }

      return result;
    }

    #endregion // Doc Templates

    #region Export

    /// <summary>
    /// Shared logger for all instances, named after this class.
    /// </summary>
    private static readonly ILog _log =
      LogManager.GetLogger(
        typeof(ExportSettingsViewModel).ToString());

    /// <summary>
    /// Runs the export steps in the same order as the include flags are listed; any step that
    /// returns false or throws ends the export without writing the file.
    /// </summary>
    private async Task Export()
    {
      SetProcessingVisibleUI(true);
      string caption = "Exporting";
      // Maps step numbers 0 to 8 to percent, so step 5.75 gives 5.75 * 12.5 = 71.875, rounded to
      // 72.
      Action<double> processingStep = i =>
      {
        DispatcherHelper.InvokeUi(() => ProgressBarValue =
          (int)Math.Round(i * (100.0 / 8.0)));
      };
      try
      {
        PackageFileName = await GetPackageFileName()
          .ConfigureAwait(false);
        // An empty name means the save dialog was cancelled, and nothing is exported.
        if (string.IsNullOrEmpty(PackageFileName)) return;

        PackageContents package = new PackageContents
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

        processingStep.Invoke(1);
        if (package.IncludeGlobalSite)
        {
          caption = "Exporting Global-Site attributes";
          ProcessingText = caption + "...";
          if (await Export_GlobalSiteAttributes(caption, package,
            _uiStateInstance.SelectedHierarchyElement).ConfigureAwait(false))
          {
            // The half step marks that the global-site format is in the package before the
            // selected settings are added.
            processingStep.Invoke(1.5);
            Export_GlobalSiteSettings(package);
          }
          else return;
        }

        processingStep.Invoke(2);
        if (package.IncludeSubfolders)
        {
          caption = "Exporting folder structure";
          ProcessingText = caption + "...";
          if (!await Export_FolderStructure(caption, package,
            _uiStateInstance.SelectedHierarchyElement).ConfigureAwait(false)) return;
        }

        processingStep.Invoke(3);
        if (package.IncludeFolderTemplates)
        {
          caption = "Exporting folder templates";
          ProcessingText = caption + "...";
          if (!await Export_FolderTemplates(caption, package).ConfigureAwait(false)) return;
        }

        processingStep.Invoke(4);
        if (package.IncludeDocTemplates)
        {
          caption = "Exporting document templates";
          ProcessingText = caption + "...";
          if (!await Export_DocTemplates(caption, package).ConfigureAwait(false)) return;
        }

        processingStep.Invoke(5);
        if (package.IncludeFormats)
        {
          caption = "Exporting element formats";
          ProcessingText = caption + "...";
          // Export_Formats reports a fraction between 0 and 1, which lands between steps 5 and 6.
          if (!await Export_Formats(caption, package,
            i => processingStep.Invoke(5 + i)).ConfigureAwait(false)) return;
        }

        processingStep.Invoke(6);
        if (package.IncludeSearchForms)
        {
          caption = "Exporting search forms";
          ProcessingText = caption + "...";
          if (!await Export_SearchForms(caption, package).ConfigureAwait(false)) return;
        }

        processingStep.Invoke(7);
        caption = (XmlFormat == true
          ? "Saving XML package"
          : "Saving package");
        ProcessingText = caption + "...";
        if (!await SavePackage(PackageFileName, package, caption,
          XmlFormat == true)) return;

        processingStep.Invoke(8);
        // The short delay keeps the full progress bar on screen before the indicator is hidden.
        await Task.Delay(500);

        // Hiding the indicator here is what marks success for the finally block below.
        SetProcessingVisibleUI(false);
        ProcessingText = "Successfully exported";
      }
      catch (Exception ex)
      {
        LogAndShow.Error(() => "Failed to export", caption, ex);
      }
      finally
      {
        // The indicator is still shown only when the success branch was not reached, so the
        // caption of the step that was running is reported as failed; after success only the
        // progress bar is reset.
        if (IsProcessingVisible)
        {
          ProcessingText = "FAILED: " + caption;
          SetProcessingVisibleUI(false);
        }
        else
          ProgressBarValue = 0;
      }

      // The dialog closes by itself only when no messages were collected; otherwise it stays open
      // so they can be read.
      if (Messages?.Any() != true)
        DispatcherHelper.InvokeUi(CloseOK);
    }

    /// <summary>
    /// Asks for the package path, proposing the element's WebDav name with the .iPP extension;
    /// returns null when the dialog is cancelled.
    /// </summary>
    private async Task<string> GetPackageFileName()
    {
      string exportFileName;
      // Without a loaded element the name is taken from the last part of the element's WebDav
      // path, and "export" is used if that lookup throws.
      if (_uiStateInstance.SelectedHierarchyElement == null)
      {
        try
        {
          exportFileName = Path.GetFileName(
            await GetWebDavPath(_uiStateInstance
              .SelectedHierarchyElementItemURI));
        }
        catch
        {
          exportFileName = "export";
        }
      }
      else
        exportFileName = _uiStateInstance
          .SelectedHierarchyElement.WebDavName;

      SaveFileDialog exportFileDialog = new SaveFileDialog();
      exportFileDialog.FileName = exportFileName + ".iPP";
      exportFileDialog.Filter = "cyroRelPackage documents|*.iPP";

      if (!exportFileDialog.ShowDialog().GetValueOrDefault())
        return null;
      
      return exportFileDialog.FileName;
    }

    #region GlobalSite

    /// <summary>
    /// Records the global site's name and, when it has a format, adds that format and its
    /// localizations to the package; false means the error has been shown.
    /// </summary>
    private async Task<bool> Export_GlobalSiteAttributes(string caption,
      PackageContents package, HierarchyElement globalSite)
    {
      package.GlobalSiteSettings.Name = globalSite.WebDavName;
      if (globalSite.FormatId > 0)
      {
        // AddFormat returns true on failure, so this branch is the error path.
        if (await AddFormat(package, globalSite.FormatId, caption,
          "GlobalSite " + globalSite.WebDavName.FormatValue()))
        {
          Show.Error(
            $"Failed to export element format #{globalSite.FormatId} from Global-Site {globalSite.WebDavName}",
            caption);
          return false;
        }

        package.GlobalSiteSettings.FormatCaption = package.Formats
          .Single(a => a.Id == globalSite.FormatId).Caption;
        package.GlobalSiteSettings.FormatId = globalSite.FormatId;
      }

      return true;
    }

    /// <summary>
    /// Copies the selected global-site key/value pairs into the package, creating the list only
    /// when at least one entry is selected.
    /// </summary>
    private void Export_GlobalSiteSettings(PackageContents package)
    {
      foreach (SettingsItemSelectionVisual visual in GlobalSite
        .SelectedVisuals)
      {
        if (package.GlobalSiteSettings.Settings == null)
          package.GlobalSiteSettings.Settings =
            new List<KeyValuePair<SettingsName, string>>();
        package.GlobalSiteSettings.Settings.Add(visual.Kvp);
      }
    }

    #endregion // GlobalSite

    #region Folder Structure

    /// <summary>
    /// Builds a recursive template of the selected element and then adds every format that any
    /// element in that tree uses.
    /// </summary>
    private async Task<bool> Export_FolderStructure(string caption,
      PackageContents package, HierarchyElement selectedHierarchyElement)
    {
      try
      {
        package.FolderStructure =
          await _hierarchyElementRecursiveBuilder.CreateTemplateElement(
            selectedHierarchyElement, CancellationToken.None);
      }
      catch (Exception ex)
      {
        _log.Error("Failed to create a template from folder " +
          selectedHierarchyElement.ItemUri, ex);
        Show.Error("Failed to create a template from folder " +
          selectedHierarchyElement.ItemUri, caption);
        return false;
      }

      // AddPrerequisiteFormats returns true when any format failed to load.
      if (await AddPrerequisiteFormats(package, package.FolderStructure,
        caption, "Formats for FolderStructure"))
        return false;

      return true;
    }

    #endregion // Folder Structure

    #region Doc Templates

    /// <summary>
    /// Downloads the content of each selected document template into its FullDocTemplate and adds
    /// it to the package; any download or read failure stops with false.
    /// </summary>
    private async Task<bool> Export_DocTemplates(string caption,
      PackageContents package)
    {
      package.DocTemplates = new List<FullDocTemplate>();
      // The current element's path must resolve before any template is processed, even though the
      // value itself is not used.
      if (await GetWebDavPath(_uiStateInstance
        .SelectedHierarchyElementItemURI) == null)
      {
        _log.Error(
          $"Could not get path for the current element {_uiStateInstance.SelectedHierarchyElementItemURI}");
        Show.Error(
          $"Could not get path for the current element {_uiStateInstance.SelectedHierarchyElementItemURI}",
          caption);
        return false;
      }

      foreach (FullDocTemplate dt in DocTemplates.SelectedVisuals
        .Select(ft => ft.Template))
      {
        ItemURI docUri = new ItemURI(dt.Metadata.TemplatePath);
        // The download result is the path of a local file, which is read into memory and then
        // deleted.
        var docContent = await _provider.Document_DownloadAsync(docUri, null);
        if (docContent.OperationResult !=
          HierarchyProviderOperationResult.SUCCESS)
        {
          _log.Error(
            $"Could not download content of document {docUri}. Error processing template {dt.Metadata.Name}",
            docContent.Exception);
          Show.Error(
            $"Could not download content of document {docUri}. Error processing template {dt.Metadata.Name}",
            caption);
          return false;
        }

        try
        {
          using (FileStream stream =
            File.Open(docContent.Result, FileMode.Open))
          {
            byte[] data = new byte[stream.Length];
            await stream.ReadAsync(data, 0, (int)stream.Length);
            dt.Content = data;
          }

          try
          {
            // Failing to delete the temporary file is only logged as a warning and does not stop
            // the export.
            File.Delete(docContent.Result);
          }
          catch (Exception ex)
          {
            _log.Warn("Could not delete temp-file " + docContent.Result,
              ex);
          }
        }
        catch (Exception ex)
        {
          _log.Error(
            $"Could read downloaded content of document {docUri}. Error processing template {dt.Metadata.Name}",
            ex);
          Show.Error(
            $"Could read downloaded content of document {docUri}. Error processing template {dt.Metadata.Name}",
            caption);
          return false;
        }

        package.DocTemplates.Add(dt);
      }

      return true;
    }

    #endregion // Doc Templates

    #region Formats

    /// <summary>
    /// Adds element formats to the package: only the current element's format, or, when subfolder
    /// formats are included, every format returned by ListExistingElementFormats.
    /// </summary>
    private async Task<bool> Export_Formats(string caption,
      PackageContents package, Action<double> processingStep)
    {
      if (!package.IncludeFormatsInSubfolders)
      {
        // A null current format passes this test because null differs from 0; the null check below
        // then skips it.
        if (_uiStateInstance.SelectedElementFormat?.Id != 0)
        {
          ElementFormat currentFormat = _uiStateInstance.SelectedElementFormat;
          if (currentFormat != null &&
            !package.Formats.Exists(pkgef => pkgef.Id.Equals(currentFormat.Id)))
          {
            _log.Debug($"Adding current element format: {currentFormat}");
            package.Formats.Add(currentFormat);
            // The format is added to the package before its localizations, and a localization
            // failure still ends the step with false.
            if (await AddLocalization(package, currentFormat, caption,
              "Current ElementFormat"))
              return false;
          }
        }

        return true;
      }

      var allFormats = await ListExistingElementFormats(caption, true);
      // A null list means the listing failed, and that is reported as failure.
      if (allFormats == null) return false;

      int currentIndex = 0;
      int totalCount = allFormats.Count;
      for (int i = 0; i < allFormats.Count; i++)
      {
        ElementFormatInfo efi = allFormats[i];
        ProcessingText =
          $"Exporting element format: {efi.Caption} ({i + 1} of {allFormats.Count})";
        // Percent of formats done before this one; with 4 formats the second gives 25, reported as
        // 0.25, which Export turns into step 5.25.
        int percent =
          (int)Math.Round((double)(100 * currentIndex++) / totalCount);
        if (percent < 0) percent = 0;
        else if (percent > 100) percent = 100;
        processingStep.Invoke(percent / 100.0);

        if (efi.FormatId != 0 &&
          !package.Formats.Exists(pkgef => pkgef.Id.Equals(efi.FormatId)))
        {
          if (await AddFormat(package, efi.FormatId, caption,
            "Existing ElementFormats").ConfigureAwait(false))
            return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Walks an element and all its children, adding each positive FormatId not yet in the package;
    /// true when any of them failed.
    /// </summary>
    private async Task<bool> AddPrerequisiteFormats(PackageContents pkg,
      HierarchyElementRecursive element, string caption, string scope)
    {
      bool failed = false;
      if (element.FormatId > 0 &&
        pkg.Formats.SingleOrDefault(f => f.Id == element.FormatId) == null)
      {
        failed = await AddFormat(pkg, element.FormatId, caption,
          scope + ", Element " + element.WebDavName.FormatValue());
      }

      foreach (HierarchyElementRecursive child in element.Children)
      {
        // The or-assignment keeps walking after a failure, so every failing format in the tree is
        // reported before the caller stops.
        failed |= await AddPrerequisiteFormats(pkg, child, caption,
          scope + ", Element " + child.WebDavName.FormatValue());
      }

      return failed;
    }

    /// <summary>
    /// Loads a format by id into Formats, or AdditionalFormats when asAdditionalFormat is set,
    /// together with its localizations; false means success or already present, true means failure.
    /// </summary>
    private async Task<bool> AddFormat(PackageContents pkg, int formatId,
      string caption, string scope, bool asAdditionalFormat = false)
    {
      List<ElementFormat> formats =
        asAdditionalFormat ? pkg.AdditionalFormats : pkg.Formats;
      // Only the chosen list is checked for duplicates, so the same id can be present in both
      // lists.
      if (formats.Any(a => a.Id == formatId)) return false;

      var formatTask = await _provider.ElementFormat_GetByIdAsync(formatId)
        .ConfigureAwait(false);
      if (formatTask.OperationResult ==
        HierarchyProviderOperationResult.SUCCESS)
      {
        _log.Debug(
          $"{scope}: Loaded element format #{formatId}: {formatTask.Result}",
          formatTask.Exception);
        formats.Add(formatTask.Result);
        return await AddLocalization(pkg, formatTask.Result, caption, scope);
      }

      _log.Error($"{scope}: Cannot load element format #{formatId}",
        formatTask.Exception);
      Show.Error(
        $"Cannot load element format #{formatId}{Environment.NewLine}{scope}",
        caption);
      return true;
    }

    #endregion // Formats

    #region Localization

    /// <summary>
    /// Fetches, for every supported culture, the localization values of a format and stores them in
    /// the package under the format's id; true when any culture failed.
    /// </summary>
    private async Task<bool> AddLocalization(PackageContents pkg,
      ElementFormat format, string caption, string scope)
    {
      if (pkg == null) throw new ArgumentNullException(nameof(pkg));
      if (pkg.Localizations == null)
        throw new ArgumentNullException(nameof(format),
          $"{nameof(pkg.Localizations)} cannot be null");
      if (format == null) throw new ArgumentNullException(nameof(format));

      // Localization areas of element formats use the id "EF-" plus the format id, the same form
      // that TryGetFormatId parses back.
      string locAreaId = $"EF-{format.Id}";
      var loc = new Dictionary<string, List<LocalizationValue>>();
      // The map limits the stored values to localization ids that belong to this format's fields;
      // entries with empty values are dropped as well.
      FieldToLocIdMap locIdMap = new FieldToLocIdMap(format);
      bool failed = false;

      foreach (var language in SupportedCultures.All)
      {
        string scope1 = scope + ", Localization " + language;
        var locTask = await _provider.Localization_GetAllAsync(
          areaId: locAreaId, language: language, contentEditorMode: false);
        if (locTask.OperationResult ==
          HierarchyProviderOperationResult.SUCCESS)
        {
          var allLoc = locTask.Result.Where(a =>
              !string.IsNullOrEmpty(a.Value))
            .Where(a => locIdMap.HasLocId(a.Id)).ToList();

          _log.Debug($"{scope1}: Added localizations for {language} and format #{format.Id}");
          loc.Add(language, allLoc);
        }
        else
        {
          _log.Error($"{scope1}: Cannot get localizations for {language} and format #{format.Id}",
            locTask.Exception);

          // Every failing culture is logged, but only the first one is shown to the user.
          if (!failed)
            Show.Error($"Cannot get localizations for {language} and format #{format.Id}{Environment.NewLine}{scope1}",
              caption);
          failed = true;
        }
      }

      // The values of the cultures that did load are stored even when another culture failed.
      pkg.Localizations.Add(format.Id, loc);

      return failed;
    }

    #endregion // Localization

    #region Package

    /// <summary>
    /// Writes the package to the chosen file, replacing any existing one; serialization or file
    /// errors are logged, shown and reported as false.
    /// </summary>
    private async Task<bool> SavePackage(string packageFilename,
      PackageContents package, string caption, bool xmlFormat)
    {
      try
      {
        using (Stream stream =
          File.Open(packageFilename, FileMode.Create))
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
        _log.Error("Cannot serialize export package " +
          packageFilename.FormatValue(), ex);
        Show.Error("Error while writing export package " +
          packageFilename.FormatValue(), caption);
        return false;
      }
    }

    /// <summary>
    /// Serializes the whole package into one byte array and writes it to the stream.
    /// </summary>
    private static async Task SaveBinary(Stream stream,
      PackageContents package, string packageFile)
    {
      _log.Debug("Saving package to " + packageFile.FormatValue() +
        " in binary format.");
      byte[] data = Storage.SerializeByte(package);
      await stream.WriteAsync(data, 0, data.Length);
      _log.Info("Saved package to " + packageFile.FormatValue() +
        " in binary format.");
    }

    /// <summary>
    /// Writes the package as UTF-8 XML through the DataContract-based helper in Storage.
    /// </summary>
    private static void SaveXml(Stream stream, PackageContents package,
      string packageFile)
    {
      _log.Debug("Saving package to " + packageFile.FormatValue() +
        " in XML format.");
      Storage.SerializeDCS(package, stream, Encoding.UTF8, true, null);
      _log.Info("Saved package to " + packageFile.FormatValue() +
        " in XML format.");
    }

    #endregion Package

    #endregion // Export

    #region Folder Templates

    /// <summary>
    /// Loads all folder templates and those available for the current hierarchy, keeps both in
    /// fields, and offers the available ones all selected.
    /// </summary>
    private async Task Initialize_AvailableFolderTemplates(
      HierarchyDetails currentHierarchy)
    {
      (List<FolderTemplate> allFolderTemplates,
        List<FolderTemplate> availableFolderTemplates) =
        await FolderTemplatesTools.LoadAvailableFolderTemplates(
          currentHierarchy, false);
      _allFolderTemplates = allFolderTemplates;
      _availableFolderTemplates = availableFolderTemplates;
      if (availableFolderTemplates.Any())
      {
        DispatcherHelper.InvokeUi(() =>
        {
          FolderTemplates.AvailableVisuals =
            FolderTemplatesTools.FormatFolderTemplates(
              _availableFolderTemplates,
              currentHierarchy);
          FolderTemplates.Enabled = FolderTemplates.HasAvailable;
          if (FolderTemplates.Enabled) FolderTemplates.SelectAll.Execute(null);
        });
      }
    }

    /// <summary>
    /// Stops with a warning when selected folder templates share a name; otherwise adds them and
    /// the formats their folder trees use to the package.
    /// </summary>
    private async Task<bool> Export_FolderTemplates(string caption,
      PackageContents package)
    {
      var selected = FolderTemplates.SelectedVisuals
        .Select(a => a.Template).ToList();
      var duplicates =
        FolderTemplatesTools.TemplatesWithDuplicateName(selected).ToArray();
      if (duplicates.Any())
      {
        LogAndShow.Warn(
          () =>
            "Cannot export Folder Templates with duplicate names: " +
            duplicates.JoinNotNull(", "), caption);
        // Marks the duplicates in the list so the user can see which entries must be deselected.
        UpdateDuplicateFolderTemplateNames(duplicates);
        return false;
      }

      // Called with no names, this clears any duplicate marks left from an earlier attempt.
      UpdateDuplicateFolderTemplateNames();

      package.FolderTemplates = selected ?? new List<FolderTemplate>();
      foreach (FolderTemplate folderTemplate in package.FolderTemplates)
      {
        if (await AddPrerequisiteFormats(package, folderTemplate.Folder,
          caption, "FolderTemplate " + folderTemplate.Name.FormatValue()))
          return false;
      }
      
      return true;
    }

    /// <summary>
    /// Sets the DupName reason on visuals whose name is listed and clears it on the others; visuals
    /// marked with any other reason are left unchanged.
    /// </summary>
    private void UpdateDuplicateFolderTemplateNames(
      params string[] duplicates)
    {
      foreach (FolderTemplateSelectionVisual visual in FolderTemplates
        .AvailableVisuals)
      {
        if (duplicates.Contains(visual.Name))
        {
          if (visual.Exists == FolderTemplateExistsReasons.None)
            visual.Exists = FolderTemplateExistsReasons.DupName;
        }
        else if (visual.Exists == FolderTemplateExistsReasons.DupName)
            visual.Exists = FolderTemplateExistsReasons.None;
      }
    }

    #endregion // Folder Templates

    #region Search Forms

    /// <summary>
    /// Lists all search forms and offers them all selected; a failed listing is shown and thrown,
    /// ending Initialize.
    /// </summary>
    private async Task Initialize_SearchForms(string caption)
    {
      var sfTask = await
        _provider.Search_ListFormsInfoAsync();
      if (sfTask.OperationResult !=
        HierarchyProviderOperationResult.SUCCESS)
      {
        Show.Error("Error loading search forms", caption);
        throw new Exception("Error loading search forms");
      }

      DispatcherHelper.InvokeUi(() =>
      {
        SearchForms.AvailableVisuals = sfTask.Result
          ?.Select(
            a => SearchFormInfoSelectionVisual.Create(a));
        SearchForms.Enabled = SearchForms.HasAvailable;
        if (SearchForms.Enabled) SearchForms.SelectAll.Execute(null);
      });
    }

    /// <summary>
    /// Collects the selected search forms with their paths and field-label formats; false ends the
    /// export.
    /// </summary>
    private async Task<bool> Export_SearchForms(string caption,
      PackageContents package)
    {
      var selectedSearchForms = new List<FullSearchForm>();
      var exportResult =
        await ExportSearchForms(package, caption, selectedSearchForms);
      // Localization problems show the option to allow invalid localizations, so the user can
      // retry with it set.
      if (exportResult.hasLocErrors)
        DispatcherHelper.InvokeUi(() =>
          AllowInvalidLocalizationsVisibility = Visibility.Visible);

      if (exportResult.hasErrors == true)
      {
        // After a missing path, only the forms without that problem are kept selected, and the
        // null marks this step as failed.
        RemoveSelectedSearchForm(a => !a.NoPath);
        exportResult.hasErrors = null;
      }

      if (exportResult.hasLocErrors && !AllowInvalidLocalizations)
      {
        // Without permission to ignore them, forms with invalid localizations or paths are
        // deselected and the step fails.
        RemoveSelectedSearchForm(a => !a.InvalidLocalization.Any());
        RemoveSelectedSearchForm(a => !a.InvalidPath.Any());
        exportResult.hasErrors = null;
      }

      // Null means failure: either the lookup ended early with null or one of the branches above
      // reset it.
      if (!exportResult.hasErrors.HasValue)
        return false;

      package.SearchForms = selectedSearchForms;

      return true;
    }

    /// <summary>
    /// Fetches each selected search form, resolves its item path, and adds the formats and folder
    /// paths needed to restore its field labels; returns null on a failed download, and otherwise
    /// the error flags, which the Yes choices return early.
    /// </summary>
    private async Task<(bool? hasErrors, bool hasLocErrors)> ExportSearchForms(PackageContents package,
      string caption, List<FullSearchForm> selectedSearchForms)
    {
      bool hasErrors = false;
      bool hasLocErrors = false;
      bool ignoreNoPath = false;
      bool ignoreInvalidLocalizations = false;
      bool ignoreInvalidPath = false;
      // Each prompt treats Yes as abort and No as "ignore all further messages" of that kind.
      string cancelInfo = Environment.NewLine + Environment.NewLine + "Click Yes to abort the export." + Environment.NewLine +
        "Click No to ignore all further messages.";
      var forms = this.SearchForms.SelectedVisuals.ToArray();

      for (int i = 0; i < forms.Length; i++)
      {
        SearchFormInfoSelectionVisual formVisual = forms[i];
        ProcessingText =
          $"Exporting form: {formVisual.Header} ({i + 1} of {forms.Length})";
        var formTask = await _provider.Search_GetFormAsync(formVisual.FormID);
        if (formTask.OperationResult !=
          HierarchyProviderOperationResult.SUCCESS)
        {
          LogAndShow.Error(
            () =>
              $"Could not download search form '{formVisual.Header}' (#{formVisual.FormID})",
            caption, formTask.Exception);
          return (null, false);
        }

        var form = formTask.Result;
        FullSearchForm fullSearchForm = new FullSearchForm()
          { SearchForm = formTask.Result };
        // A form with an ItemURI needs a WebDav path; a form without one is exported without a
        // path.
        if (form.ItemURI != null)
        {
          fullSearchForm.ItemUriPath =
            await GetWebDavPath(form.ItemURI);

          if (fullSearchForm.ItemUriPath == null)
          {
            // The form is marked and skipped; after Yes the loop stops with the flags collected so
            // far.
            formVisual.NoPath = true;
            hasErrors = true;
            var nextStep = LogAndShow.ErrorYesNoCancel(() =>
              $"Could not get path for search form: {form.Header.FormatValue()}{Environment.NewLine}{Environment.NewLine}" +
              $"Form ID: #{form.ID}{Environment.NewLine}" +
              $"Form ItemURI: {form.ItemURI.FormatValue()}" +
              cancelInfo, caption, null, !ignoreNoPath);
            switch (nextStep.messagebox)
            {
              case MessageBoxResult.Yes:
                return (hasErrors, hasLocErrors);
              case MessageBoxResult.No:
                ignoreNoPath = true;
                break;
            }

            continue;
          }
        }

        // Marks from an earlier attempt are cleared before this form is checked again.
        formVisual.InvalidLocalization = null;
        formVisual.InvalidPath = null;

        if (form.Attributes?.Any() == true)
        {
          foreach (SearchFormAttribute formAttribute in form.Attributes)
          {
            if (formAttribute.SearchFormAttributeType !=
              SearchFormAttributeType.Field)
              continue;

            var localizationId = formAttribute.LocalizationID;
            // Fields with no localization id, or whose label is already found in the package, need
            // no further lookup.
            if (localizationId <= 0 ||
              FindLabelInfo(package, localizationId).Any())
              continue;

            string label = formAttribute.Caption;
            string commonName = formAttribute.FieldCommonName;
            string scope =
              $"{Environment.NewLine}{Environment.NewLine}It would not be possible to restore the search form field label!{Environment.NewLine}{Environment.NewLine}Form: {form.Header.FormatValue()}" +
              $"{Environment.NewLine}FommID: #{form.ID}){Environment.NewLine}Field: {label.FormatValue()}{Environment.NewLine}" +
              $"Field common name: {commonName.FormatValue()}{Environment.NewLine}Field localization ID: #{localizationId}{Environment.NewLine}";

            // The localization area tells which element format owns the label, via its "EF-" form.
            var areaTask =
              await this._provider.Localization_GetAreaAsync(localizationId);
            if (areaTask.OperationResult !=
              HierarchyProviderOperationResult.SUCCESS)
            {
              formVisual.AddInvalidLocalization(commonName);
              hasLocErrors = true;
              LogAndShow.Warn(
                () =>
                  $"Cannot find localization area for localizationId #{localizationId}.{scope}",
                caption, areaTask.Exception);
              continue;
            }

            if (!TryGetFormatId(areaTask.Result, out int formatId))
            {
              AllowInvalidLocalizationsVisibility = Visibility.Visible;
              formVisual.AddInvalidLocalization(commonName);
              hasLocErrors = true;
              // With invalid localizations allowed, the form keeps its mark and the next field is
              // checked without a prompt.
              if (AllowInvalidLocalizations) continue;

              var nextStep = LogAndShow.WarnYesNoCancel(
                () => (areaTask.Result == null
                  ? "Cannot load element format: No localization area found for the localization ID specified in the form field." +
                    cancelInfo + scope
                  : $"Cannot read element format id from area {areaTask.Result.FormatValue()}.{cancelInfo}{scope}"),
                caption, null, !ignoreInvalidLocalizations);
              switch (nextStep.messagebox)
              {
                case MessageBoxResult.Yes:
                  return (true, hasLocErrors);
                case MessageBoxResult.No:
                  ignoreInvalidLocalizations = true;
                  break;
              }

              continue;
            }

            // Formats already in either list are not added again, and their folder paths are not
            // checked here.
            if (!package.Formats.Concat(package.AdditionalFormats)
              .Any(a => a.Id == formatId))
            {
              // The result is not checked: if loading failed, format below is null and
              // SaveFolderPath returns true, so only the scope text shows the missing caption.
              await AddFormat(package, formatId, caption, scope, true)
                .ConfigureAwait(false);
              
              ElementFormat format = package.AdditionalFormats
                .FirstOrDefault(a => a.Id == formatId);
              scope +=
                (format != null
                  ? $"ElementFormat {format.Caption.FormatValue()} (ID #{formatId}){Environment.NewLine}"
                  : $"ElementFormat ID #{formatId}{Environment.NewLine}");
              (string folderPathError, Exception folderPathEx) folderPathError = (null, null);
              // The callback captures the message and exception so the prompt can show the
              // specific reason.
              if (!await SaveFolderPath(package.FolderPaths, format,
                (m, e) => folderPathError = (m, e)))
              {
                AllowInvalidLocalizationsVisibility = Visibility.Visible;
                formVisual.AddInvalidPath(commonName);
                hasLocErrors = true;
                if (AllowInvalidLocalizations) continue;

                Func<string> getMessage =
                  string.IsNullOrEmpty(folderPathError.folderPathError)
                    ? () => "Cannot get WebDavPath for format." + cancelInfo + scope
                    : () => "Cannot get WebDavPath for format: " + folderPathError.folderPathError +
                      cancelInfo + scope;
                var nextStep = LogAndShow.WarnYesNoCancel(getMessage,
                  caption, folderPathError.folderPathEx,
                  !ignoreInvalidPath);
                switch (nextStep.messagebox)
                {
                  case MessageBoxResult.Yes:
                    return (true, hasLocErrors);
                  case MessageBoxResult.No:
                    ignoreInvalidPath = true;
                    break;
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
    /// Makes sure the package has a folder path for the format's site and hierarchy; true when one
    /// exists, was added, or there is no format.
    /// </summary>
    private async Task<bool> SaveFolderPath(List<FolderPath> folderPaths,
      ElementFormat format, Action<string, Exception> error = null)
    {
      if (format == null) return true;

      if (folderPaths.Any(a => a.IsSameSiteAndHierarchy(format))) return true;

      FolderPath folderPath = await CalculateFolderPath(format, error);
      if (folderPath == null) return false;

      folderPaths.Add(folderPath);
      return true;
    }

    /// <summary>
    /// Finds the first child of the format's hierarchy that belongs to the same hierarchy and site,
    /// and builds the folder path from its WebDav path; null after reporting through error.
    /// </summary>
    private async Task<FolderPath> CalculateFolderPath(ElementFormat format,
      Action<string, Exception> error)
    {
      ItemURI parent = new ItemURI(format.HierarchyId);
      ItemURI[] children =
        await GetChildren(format.HierarchyId, error).ConfigureAwait(false);
      if (children == null) return null;

      ItemURI[] sameSite = children.Where(a =>
          a.HierarchyID == format.HierarchyId &&
          a.GetSiteIdOriginal() == format.SiteId)
        .ToArray();
      if (sameSite.Length == 0)
      {
        error?.Invoke(
          $"Cannot find child element for hierarchy #{format.HierarchyId} and site #{format.SiteId}.",
          null);
        return null;
      }

      string myItemUri = sameSite.First().ToString();
      string webDavName = await GetWebDavPath(myItemUri,
        ex => error?.Invoke("Cannot get WebDavName from " + myItemUri.FormatValue(), ex))
        .ConfigureAwait(false);
      if (string.IsNullOrEmpty(webDavName)) return null;

      return FolderPath.FromElementFormat(format, webDavName);
    }

    /// <summary>
    /// Returns the child item URIs of a hierarchy, reading each hierarchy from the provider only
    /// once.
    /// </summary>
    private async Task<ItemURI[]> GetChildren(int hierarchyId, Action<string, Exception> error)
    {
      if (_folderChildren.TryGetValue(hierarchyId, out ItemURI[] list))
        return list;

      ItemURI itemUri = new ItemURI(hierarchyId);
      var childrenTask = await _provider.TreeItem_GetChildsWithLinksAsync(itemUri)
        .ConfigureAwait(false);
      if (childrenTask.OperationResult != HierarchyProviderOperationResult.SUCCESS)
      {
        error?.Invoke($"Cannot fetch elements for hierarchy #{hierarchyId}. ItemURI={itemUri.FormatValue()}",
          childrenTask.Exception);
        // Failures are not cached, so a later call for the same hierarchy asks the provider again.
        return null;
      }

      list = childrenTask.Result.Select(a => new ItemURI(a.ItemURI)).ToArray();
      _folderChildren[hierarchyId] = list;
      return list;
    }

    /// <summary>
    /// Child lists by hierarchy id, kept for the life of this view model, so later changes in the
    /// tree are not seen during an export.
    /// </summary>
    private readonly Dictionary<int, ItemURI[]> _folderChildren =
      new Dictionary<int, ItemURI[]>();

    /// <summary>
    /// Parses the format id from an area id such as "EF-42", giving 42; a null area, another prefix
    /// or a non-numeric rest gives false and -1.
    /// </summary>
    private bool TryGetFormatId(string area, out int formatId)
    {
      if ((area ?? "").StartsWith("EF-",
        StringComparison.OrdinalIgnoreCase))
      {
        try
        {
          formatId = int.Parse(area.Substring("EF-".Length));
          return true;
        }
        catch (Exception ex)
        {
          _log.Error(
            "Cannot parse format Id from area " + area.FormatValue(),
            ex);
        }
      }

      formatId = -1;
      return false;
    }

    #endregion // Search Forms
  }
}
