/*
 * Builds the list of creation actions ("item flows") offered for a folder URI, and turns a chosen
 * action into a form. GetItemFlows merges flows and categories from the general config, built-in
 * defaults and per-item user defaults. It then runs them through the visibility and rights check
 * and expands three reserved flow IDs into concrete entries through the private doc-template,
 * folder-template and folder-format helpers. Each expanded entry carries a template type and
 * template id. GetTemplateForm later receives that pair and dispatches on it to the folder or
 * document service.
 */
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Helpers;
using Microsoft.Extensions.Caching.Memory;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Services
{
  /// <summary>
  /// Keeps no per-request state in fields; each call builds its own helpers and result DTOs from
  /// the injected services, so one instance can serve many calls.
  /// </summary>
  public class TemplateService : ITemplateService
  {
    #region implementation

    #region fields

    /// <summary>
    /// Static logger shared by all instances and tagged with this class as source context.
    /// </summary>
    private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<TemplateService>();

    private readonly IConfigService configService;
    private readonly IProvider provider;
    private readonly IMemoryCache memoryCache;
    private readonly IPrincipalService principalService;
    private readonly ILocalizationService localizationService;
    private readonly IFolderService folderService;
    private readonly IDocumentService documentService;

    #endregion fields

    #region constructors

    public TemplateService(
       IConfigService configService,
       IProvider provider,
       IMemoryCache memoryCache,
       IPrincipalService principalService,
       ILocalizationService localizationService,
       IFolderService folderService,
       IDocumentService documentService)
    {
      // Every dependency is rejected when null, so the methods below use the fields without
      // further null checks.
      this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
      this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
      this.memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
      this.principalService = principalService ?? throw new ArgumentNullException(nameof(principalService));
      this.localizationService = localizationService ?? throw new ArgumentNullException(nameof(localizationService));
      this.folderService = folderService ?? throw new ArgumentNullException(nameof(folderService));
      this.documentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
    }

    #endregion constructors

    #region methods

    /// <summary>
    /// read general default flows from config or take them from .dll
    /// check suggestions and relate to current folder path via api
    /// plus check type rights
    /// </summary>
    public async Task<ItemFlowsConfigDTO> GetItemFlows(
        string itemUri,
        ItemFlowConfig.ItemFlowDirection dir = ItemFlowConfig.ItemFlowDirection.@out,
        CancellationToken cancellationToken = default)
    {
      logger.LogInformation(LoggingEvents.UIProcessing, "GetItemFlows");

      #region compose result

      var itemFlowsConfigDTO = new ItemFlowsConfigDTO();

      // get config template with user actions
      var element = await provider.U.GetFolder(itemUri);

      // Only general flows matching the requested direction are kept; with the default argument
      // that is the outgoing set.
      IList<ItemFlowConfig> generalFlows = configService.GeneralConfig.ItemFlows.GetByDirection(dir);
      IList<ItemFlowConfig> defaultItems = ItemFlowsConfigDTO.GetDefault(dir);
      // The folder's format is loaded so the built-in defaults can be adjusted by
      // HandleDocInNewFolderPlugin before merging.
      ElementFormat format = await provider.U.GetFormat(element.FormatId, true);

      // handle plugin
      IList<ItemFlowConfig> itemFlows = ItemConfigHelpers.MergeTwoConfigs(generalFlows, defaultItems.HandleDocInNewFolderPlugin(format, logger));

      // delete members to free mem space
      generalFlows = null;
      defaultItems = null;

      // Categories are merged from the same two sources as flows, but without any direction
      // filter.
      IList<ItemFlowCategoryConfig> defaultCategories = ItemConfigHelpers.MergeTwoConfigs(
          configService.GeneralConfig.ItemFlows.Categories, ItemFlowsConfigDTO.GetDefaultCategories());


      // read doctemplates, folder templates, folder formats

      // read user default from config
      var userDefaults = configService.GeneralConfig.GetDefaultForItemUriWithoutEid(itemUri, element.FormatId);

      // Without user defaults for this URI and format, flows stay as the merged general and
      // built-in list and categories as the merged defaults.
      if (userDefaults == null)
      {
        itemFlowsConfigDTO.Categories = defaultCategories;
      }
      else
      {
        // Replace discards the merged general and built-in flows and categories entirely and uses
        // only the user defaults for this direction, taken through Clone().
        if (userDefaults.ItemFlows.Replace)
        {
          itemFlows = userDefaults.ItemFlows.GetByDirection(dir)
                                            .ToList()
                                            .ConvertAll(t => t.Clone());
          itemFlowsConfigDTO.Categories = userDefaults.ItemFlows.Categories.ToList()
                                      .ConvertAll(c => c.Clone());
        }
        else
        {
          // Otherwise user defaults are passed as the first argument and the already merged list
          // as the second, so three sources end up combined.
          itemFlows = ItemConfigHelpers.MergeTwoConfigs(userDefaults.ItemFlows.GetByDirection(dir), itemFlows);
          itemFlowsConfigDTO.Categories =
                        ItemConfigHelpers.MergeTwoConfigs(userDefaults.ItemFlows.Categories, defaultCategories);
        }
      }

      // check visible and rights
      itemFlows = await ItemConfigHelpers.CheckConfigsAsync(itemFlows, localizationService, principalService, cancellationToken);
      // Categories pass through the same localization and rights check as flows, using the same
      // cancellation token.
      itemFlowsConfigDTO.Categories =
                    await ItemConfigHelpers.CheckConfigsAsync(itemFlowsConfigDTO.Categories, localizationService,
                                                                                  principalService, cancellationToken);


      // complete ItemFlowActionConfigs with ActionDynamicSettingsDTO
      foreach (ItemFlowConfig f in itemFlows)
      {

        // Boolean values in command props are normalized before the flow is handed out.
        var c = f.CommandAction;
        if (c != null && c.Props != null)
          c.Props.FixBooleanConversion();

        // IDs are compared upper-cased with the invariant culture, so "sys-doctemplates" also
        // matches; a null Id reaches the null case.
        switch (f.Id?.ToUpperInvariant())
        {
          // set ItemFlow flows in itemFlowsConfigDTO
          case "SYS-DOCTEMPLATES":
            // For the three reserved IDs the placeholder flow itself is never added; only the
            // entries it expands into go into Flows.
            var listDocTemplates = itemFlowsConfigDTO.Flows;
            listDocTemplates.AddRange(await getDocTemplates(f, element));
            break;

          case "SYS-FOLDERTEMPLATES":
            var listFolderTemplates = itemFlowsConfigDTO.Flows;
            listFolderTemplates.AddRange(await getFolderTemplates(f, element));
            break;

          case "SYS-FOLDERFORMATS":
            var listFolderFormats = itemFlowsConfigDTO.Flows;
            listFolderFormats.AddRange(await getFolderFormats(f, element));
            break;

          // A flow without Id gets a random GUID in "N" format, which is 32 hex digits without
          // hyphens, and then falls through to default so it is still added.
          case null:
            logger.LogWarning("Flows MUST have predefined IDs!");
            f.Id = Guid.NewGuid().ToString("N");
            goto default;

          default:
            // Flow from config file
            itemFlowsConfigDTO.Flows.Add(f);
            break;
        }
      }

      // Only visible entries survive, sorted by Order and then Name; this also applies to the
      // expanded template and format entries, which skipped CheckConfigsAsync.
      itemFlowsConfigDTO.Flows = itemFlowsConfigDTO.Flows
                                                          .Where(t => t.Visible)
                                                          .OrderBy(t => t.Order)
                                                          .ThenBy(t => t.Name)
                                                          .ToList();

      // Categories get the same visibility filter and Order-then-Name sort as flows.
      itemFlowsConfigDTO.Categories = itemFlowsConfigDTO.Categories
                                                          .Where(c => c.Visible)
                                                          .OrderBy(c => c.Order)
                                                          .ThenBy(t => t.Name)
                                                          .ToList();
      return itemFlowsConfigDTO;
      #endregion compose result
    }

    /// <summary>
    /// read doc templates depending on folder path
    /// </summary>
    private async Task<IEnumerable<ItemFlowConfig>> getDocTemplates(ItemFlowConfig itemFlow, HierarchyElement element)
    {
      // Timing covers only the awaited template fetch, because Select below is deferred.
      var stopwatch = Stopwatch.StartNew();
      var docTemplatesHelper = new DocTemplatesPluginHelper(provider.U, memoryCache);
      // The projection runs lazily when the caller enumerates it with AddRange. Each Id is the
      // placeholder Id plus "-" plus the template Id, e.g. "SYS-DOCTEMPLATES" and "invoice" give
      // "SYS-DOCTEMPLATES-invoice"; the template Id alone becomes the template id used by
      // GetTemplateForm.
      var templates = (await docTemplatesHelper.GetTemplates(element.ItemUri)).Select(t => new ItemFlowConfig(itemFlow, ItemFlowConfig.ItemFlowTemplateType.DocTemplate, t.Id)
      {
        Id = itemFlow.Id + "-" + t.Id,
        Name = t.Name,
        Desc = t.Description,
        Icon = t.Icon
      });
      stopwatch.Stop();
      logger.LogDebug("{ns} took {ms} ms", nameof(getDocTemplates), stopwatch.Elapsed.TotalMilliseconds);
      return templates;
    }

    private async Task<IEnumerable<ItemFlowConfig>> getFolderTemplates(ItemFlowConfig itemFlow, HierarchyElement element)
    {
      var stopwatch = Stopwatch.StartNew();
      // Folder templates are read for this element; the template id passed to the constructor is
      // the template Name, while the flow Id is "FolderTemplate." plus the template ID.
      var folderTemplatesHelper = new FolderTemplatesPluginHelper(provider.U, element);
      var templates = (await folderTemplatesHelper.GetTemplates()).Select(t => new ItemFlowConfig(itemFlow,
                                                               ItemFlowConfig.ItemFlowTemplateType.FolderTemplate,
                                                               t.Name)
      {
        Id = "FolderTemplate." + t.ID,
        Name = t.Name,
        Desc = t.Description,
        Icon = t.Icon
      });
      stopwatch.Stop();
      logger.LogDebug("{ns} took {ms} ms", nameof(getFolderTemplates), stopwatch.Elapsed.TotalMilliseconds);
      return templates;
    }

    /// <summary>
    /// Collects folder-format entries in three passes: suggested formats, then every format of each
    /// allowed child type, then a default-format fallback per type. Entries are deduplicated by Id,
    /// so an earlier pass wins.
    /// </summary>
    private async Task<IEnumerable<ItemFlowConfig>> getFolderFormats(ItemFlowConfig itemFlow, HierarchyElement element)
    {
      var stopwatch = Stopwatch.StartNew();
      var formats = new List<ItemFlowConfig>();

      // get elements rights
      var canCreate = (await provider.U.Security_IsAllowedAsync(element.ItemUri, Nornenia.Security.FolderRights.Create)).Result;

      if (!canCreate)
      {
        logger.LogInformation("{ns} user has no create rights", nameof(getFolderFormats));
        return formats;
      }

      // The hierarchy id parsed from the URI is passed alongside element.SiteId to every format
      // listing below.
      int siteId = new ItemURI(element.ItemUri).HierarchyID;

      // if element is a container (folders), plus their rights, then we need to get only users allowed allowedChildTypes
      var allowedChildTypes = element != null ? HierarchyElement.AllowedChildTypes(element.ElementType) : HierarchyElement.AllowedChildTypes(ElementType.Folder);

      {
        // first, try from suggestions
        try
        {
          // Format usage info for the element is sorted by Count descending, so the most
          // frequently used format's element type is the one considered.
          var suggestions = (await provider.U.ElementFormat_ListMultipleForElementAsync(element, element.ElementType, true)).Result;
          var elementFormatInfo = suggestions.OrderByDescending(x => x.Count).FirstOrDefault();
          ElementType suggestedType;
          if (elementFormatInfo != null)
          {
            // A matching type is used only when it is neither Undefined nor Folder; otherwise the
            // first allowed child type is taken instead.
            ElementType elementtype = allowedChildTypes.FirstOrDefault(x => x == elementFormatInfo.ElementType);
            if (elementtype != ElementType.Undefined && elementtype != ElementType.Folder)
            {
              suggestedType = elementtype;
            }
            else
            {
              suggestedType = allowedChildTypes.FirstOrDefault();
            }
          }
          else
          {
            suggestedType = allowedChildTypes.FirstOrDefault();
          }

          // All formats of the suggested type are listed and marked IsSuggested; a failed
          // operation result adds nothing.
          HierarchyProviderResult<List<ElementFormatInfo>> suggestedList =
                  await provider.U.ElementFormat_ListMultipleAsync(suggestedType, element.SiteId, siteId);

          if (suggestedList.OperationResult == HierarchyProviderOperationResult.Success)
          {
            foreach (ElementFormatInfo elt in suggestedList.Result)
            {
              // FormatId 0 stands for the type's default format and gets Id
              // "DefaultFormat.{type}", otherwise "Format.{id}", e.g. 17 gives "Format.17". The
              // template id is the FormatId in invariant culture and the icon is the type's
              // numeric value.
              formats.Add(new ItemFlowConfig(itemFlow, ItemFlowConfig.ItemFlowTemplateType.Folder,
                                             elt.FormatId.ToString(System.Globalization.CultureInfo.InvariantCulture), elt.ElementType.ToDto())
              {
                IsSuggested = true,
                Id = elt.FormatId == 0 ? $"DefaultFormat.{elt.ElementType}" : $"Format.{elt.FormatId}",
                Name = elt.Caption,
                Desc = string.Empty,
                Icon = ((int)elt.ElementType).ToString(System.Globalization.CultureInfo.InvariantCulture)
              });
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception in the suggestion pass is logged and swallowed, so the two following
          // passes still run and only the suggested entries are lost.
          logger.LogError(ex, "getFormatTemplates()");
        }
      }

      // Adds the remaining formats of every allowed type; exceptions here are not caught and
      // propagate to GetItemFlows.
      foreach (ElementType type in allowedChildTypes)
      {
        HierarchyProviderResult<List<ElementFormatInfo>> list =
                await provider.U.ElementFormat_ListMultipleAsync(type, element.SiteId, siteId);

        if (list.OperationResult == HierarchyProviderOperationResult.Success)
        {
          // A null or empty result adds nothing for that type.
          if (list.Result?.Count > 0)
          {
            foreach (ElementFormatInfo elt in list.Result)
            {
              string id = elt.FormatId == 0 ? $"DefaultFormat.{elt.ElementType}" : $"Format.{elt.FormatId}";

              // Skipping existing Ids keeps the suggested copy with IsSuggested true instead of
              // adding a duplicate.
              if (!formats.Any(f => f.Id == id))
              {
                // ToString("D") yields the decimal number of the element type, the same icon text
                // as the int cast used in the suggestion pass.
                formats.Add(new ItemFlowConfig(itemFlow, ItemFlowConfig.ItemFlowTemplateType.Folder,
                                               elt.FormatId.ToString(System.Globalization.CultureInfo.InvariantCulture), elt.ElementType.ToDto())
                {
                  IsSuggested = false,
                  Id = id,
                  Name = elt.Caption,
                  Icon = elt.ElementType.ToString("D")
                });
              }
            }
          }
        }
      }

      // Ensures each allowed child type ends with a "DefaultFormat.{type}" entry with template id
      // "0", even when the provider listed no formats or failed.
      foreach (ElementType type in allowedChildTypes)
      {
        {
          string id = $"DefaultFormat.{type}";

          if (!formats.Any(f => f.Id == id))
          {
            formats.Add(new ItemFlowConfig(itemFlow, ItemFlowConfig.ItemFlowTemplateType.Folder,
                                           "0", type.ToDto())
            {
              IsSuggested = false,
              Id = id,
              Name = "Default Format",
              Icon = type.ToString("D")
            });
          }
        }
      }

      stopwatch.Stop();
      logger.LogDebug("{ns} took {ms} ms", nameof(getFolderFormats), stopwatch.Elapsed.TotalMilliseconds);
      return formats;
    }

    /// <summary>
    /// create a new document or element via templateType
    /// </summary>
    public async Task<FormResultDTO> GetTemplateForm(ItemFlowConfig.ItemFlowTemplateType templateType, string templateId, string itemUri, string tusFileId = null, CancellationToken cancellationToken = default)
    {
      // Mailbox URIs get no form; the caller receives null.
      if (provider.U.IsMailbox(itemUri)) return null;

      switch (templateType)
      {
        case ItemFlowConfig.ItemFlowTemplateType.Folder:
          {
            // The template id is the FormatId string produced by getFolderFormats, so "0" requests
            // the default format; non-numeric text makes int.Parse throw FormatException.
            int formatId = int.Parse(templateId, System.Globalization.CultureInfo.InvariantCulture);
            return await folderService.GetNewFolderForm(formatId, cancellationToken);
          }

        case ItemFlowConfig.ItemFlowTemplateType.FolderTemplate:
          {
            // The folder template id and target URI are forwarded unchanged.
            return await folderService.GetFolderTemplateForm(itemUri, templateId, cancellationToken);
          }

        case ItemFlowConfig.ItemFlowTemplateType.Document:
          {
            // A plain new document form, optionally tied to an uploaded file by tusFileId.
            return await documentService.GetNewDocForm(itemUri, tusFileId, cancellationToken);
          }

        case ItemFlowConfig.ItemFlowTemplateType.DocTemplate:
          {
            // A doc template starts from a blank new-document form without an uploaded file. Its
            // "$NAME$" value is then overwritten with the name computed for the template at this
            // location.
            FormResultDTO result = await documentService.GetNewDocForm(itemUri, null, cancellationToken);

            var docTemplatesHelper = new DocTemplatesPluginHelper(provider.U, memoryCache);
            DocTemplate docTemplate = await docTemplatesHelper.GetTemplateById(templateId);
            // A fresh auto-id generator is created for each call and handed to the name
            // calculation.
            IAutoIdGenerator autoIdGenerator = new HierarchyProvider.AutoIdGeneratorFactory(provider.U).Create();
            HierarchyProviderResult<string> calculatedName = await provider.U.DocTemplate_CalculateTargetDocumentName(
                docTemplate, itemUri, autoIdGenerator);

            // On failure the provider's exception is rethrown, so the caller gets no form.
            if (calculatedName.OperationResult == HierarchyProviderOperationResult.Failure)
            {
              throw calculatedName.Exception;
            }

            result["$NAME$"].Value = calculatedName.Result;

            return result;
          }
        default:
          // Any template type other than the four handled above throws NotImplementedException.
          throw new NotImplementedException($"Template.type {templateType} unknown");
      }
    }
    #endregion methods
    #endregion implementation
  }
}
