/*
 * Serves the form endpoints for an item URI: it shows, saves and validates forms and fetches the
 * values offered by lookup fields. For showing and saving, it asks the document service whether
 * the URI is a document and then hands the work to either the document service or the folder
 * service. Showing a form outside offline sync also records the item as recent and, if that works,
 * sends an add event. Lookups dispatch on the request's lookup type to one of three private
 * fetchers. The extra-attributes lookup paths and validation all use
 * prepareExtraAttributesConversion to find the enabled extra-attributes plugin on a format.
 */
using cyroRel.API;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace cyroRel.Web.EnterpriseServices.Services
{
    /// <summary>
    /// Holds no per-request state of its own; every call works only from its arguments and the
    /// injected services.
    /// </summary>
    public class FormService : IFormService
    {
        /// <summary>
        /// A single static logger shared by all instances, tagged with this class as its source
        /// context.
        /// </summary>
        private readonly static Serilog.ILogger logger = Serilog.Log.ForContext<FormService>();

        /// <summary>
        /// cyroRel service provider
        /// </summary>
        private readonly IProvider provider;
        /// <summary>
        /// Notifcation service
        /// </summary>
        private readonly INotificationService notificationService;
        /// <summary>
        /// The HTTP context accessor and secure params handler are used only by GetForm, to build
        /// the item URI placed in the add event.
        /// </summary>
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly ISecureParamsHandler secureParamsHandler;
        private readonly IFolderService folderService;
        private readonly IDocumentService documentService;
        private readonly IPlugins plugins;

        /// <summary>
        /// Stores the injected services as given; nothing is checked for null here.
        /// </summary>
        public FormService(IProvider provider, INotificationService notificationService, IHttpContextAccessor httpContextAccessor, ISecureParamsHandler secureParamsHandler, IFolderService folderService, IDocumentService documentService, IPlugins plugins)
        {
            this.provider = provider;  
            this.notificationService = notificationService;
            this.httpContextAccessor = httpContextAccessor;
            this.secureParamsHandler = secureParamsHandler;
            this.folderService = folderService;
            this.documentService = documentService;
            this.plugins = plugins;
        }

        /// <summary>
        /// returns a form for any itemUri
        /// </summary>
        /// <param name="itemUri">item Uri</param>
        /// <returns></returns>
        public async Task<FormResultDTO> GetForm(string itemUri, bool isOfflineSync, CancellationToken cancellationToken = default)
        {
            // The IsDoc answer chooses the service, so a document URI gets GetDocForm and any
            // other URI gets GetFolderForm.
            var result = await this.documentService.IsDoc(itemUri, cancellationToken) ?
                         await this.documentService.GetDocForm(itemUri, cancellationToken) :
                         await this.folderService.GetFolderForm(itemUri, cancellationToken);

            // only add a recent item if we are not in offline mode
            if (!isOfflineSync && result != null)
            {
                // Only reached with a non-null form; an item whose form has no Name is recorded
                // under "N/A".
                var recentResult = await provider.U.ElementLink_AddRecentAsync(itemUri, result?.Name ?? "N/A");
                // A failed recent registration is only logged and no event is sent, but the form
                // is still returned to the caller.
                if (recentResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Failure)
                {
                    logger.LogError(LoggingEvents.GetForm, recentResult.Exception, "while adding a recent for {itemUri}", itemUri);
                }
                else
                {
                    // ok, we made it -- send events that this thing is present!
                    await this.notificationService.SendAsync(new ServerEventMessageDTO
                    {
                        Item = await provider.U.IsDoc(itemUri) ? ServerEventItemType.document : ServerEventItemType.Element,
                        Action = ServerEventActionType.add,
                        Data = new ServerEventItemUriDataDTO(provider.U.GetCurrentUserIdSync().Value, httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri))
                    });
                }
            }

            // Null when the chosen service found no form; in that case no recent item or event was
            // produced.
            return result;
        }

        /// <summary>
        /// Saves through the same document-or-folder split as GetForm and passes on that service's
        /// boolean result unchanged.
        /// </summary>
        public async Task<bool> SaveForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default)
        {
            // A null request fails at once, before either service is called.
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            var result = (await this.documentService.IsDoc(dto.ItemUri, cancellationToken)) ?
                await this.documentService.SaveDocForm(dto, cancellationToken):
                await this.folderService.SaveFolderForm(dto, cancellationToken);

            return result;
        }

        /// <summary>
        /// Callers pass either a loaded elementFormat or a formatId. It returns the plugin info and
        /// a helper, both null when the format has no matching enabled plugin. item is only handed
        /// to the helper and may be null.
        /// </summary>
        private async Task<ValueTuple<ElementFormatPluginInfo, ExtraAttributesPluginHelper>> prepareExtraAttributesConversion(int formatId = -1, bool isDoc = false, ElementFormat elementFormat = null, HierarchyItem item = null)
        {
            // get the format to get the extrat attributes
            if(elementFormat == null)
            {
                // -1 is the default, so a call with neither a format nor a formatId throws
                // ArgumentOutOfRangeException here instead of loading a format.
                ArgumentOutOfRangeException.ThrowIfEqual(formatId, -1);
                elementFormat = await provider.U.GetFormat(formatId, true);
            }

            // look for the plugin
            var pluginName = isDoc ? "ExtraDocumentAttributes" : "ExtraAttributes";
            // Documents and folders use different plugin names; the match ignores case, and if
            // several enabled plugins match, the first in the list wins.
            var plugin = elementFormat.Plugins.FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals(pluginName, StringComparison.OrdinalIgnoreCase));
            ExtraAttributesPluginHelper pluginHelper = null;

            // Without a plugin the helper stays null, and callers test the helper to decide
            // whether extra attributes apply.
            if (plugin != null)
            {
                pluginHelper = new ExtraAttributesPluginHelper(provider.U, plugin.PluginName, item, elementFormat, plugins);
            }

            return new ValueTuple<ElementFormatPluginInfo, ExtraAttributesPluginHelper>(plugin, pluginHelper);
        }

        /// <summary>
        /// Returns the dependent lookup values for one field from the given current values. Only
        /// ea_lookup gets a converter; the full-text and ip types throw, and any other type returns
        /// null.
        /// </summary>
        public async Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependencies(GetLookupDependenciesRequestDTO lookupDependenciesRequestDTO, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(lookupDependenciesRequestDTO, nameof(lookupDependenciesRequestDTO));
            logger.LogInformation(LoggingEvents.GetLookupValues, "GetLookupDependencies {formatId}", lookupDependenciesRequestDTO.FormatId);
            IExtraAttributesLookupFieldConversion lookupConverter = null;
            // Loads the format by id, so FormatId must not be -1.
            var (plugin, extraAttributesPluginHelper) = await prepareExtraAttributesConversion(formatId: lookupDependenciesRequestDTO.FormatId, isDoc: lookupDependenciesRequestDTO.IsDoc);

            cancellationToken.ThrowIfCancellationRequested();

            switch (lookupDependenciesRequestDTO.LookupType)
            {
                case LookupTypeDTO.ea_lookup:
                    // Unlike getEALookupValues, the converter is built even when no plugin was
                    // found; the null-conditionals then pass null UI state and a null attribute
                    // list.
                    lookupConverter = new ExtraAttributesLookupConversion(provider.U, extraAttributesPluginHelper?.UIStateInstance, extraAttributesPluginHelper?.GetConfig(plugin)?.Attributes);
                    break;
                case LookupTypeDTO.ea_ftlookup:
                case LookupTypeDTO.sf_ftlookup:
                case LookupTypeDTO.ip:
                    throw new NotImplementedException("Not implemented");
            }

            if (lookupConverter != null)
            {
                // CurrentLookupValues must not be null, since ToList on a null sequence throws.
                return await lookupConverter.GetLookupDependenciesAsync(lookupDependenciesRequestDTO.Name, lookupDependenciesRequestDTO.CurrentLookupValues.ToList());
            }

            return null;
        }

        /// <summary>
        /// Dispatches on LookupType to the matching fetcher. Keyword is trimmed first, so a null
        /// Keyword throws here.
        /// </summary>
        public async Task<LookupValuesResultDTO> GetLookupValues(GetLookupValuesRequestDTO lookupValuesRequestDTO, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(lookupValuesRequestDTO, nameof(lookupValuesRequestDTO));
            logger.LogInformation(LoggingEvents.GetLookupValues, "GetLookupValues {formatId}", lookupValuesRequestDTO.FormatId);
            switch (lookupValuesRequestDTO.LookupType)
            {
                case LookupTypeDTO.ip:
                    return await getIPLookupValues(lookupValuesRequestDTO.Keyword.Trim(), lookupValuesRequestDTO.PageNum, lookupValuesRequestDTO.IsDoc, lookupValuesRequestDTO.FormatId, lookupValuesRequestDTO.Name, cancellationToken);
                case LookupTypeDTO.ea_lookup:
                case LookupTypeDTO.ea_ftlookup:
                    return await getEALookupValues(lookupValuesRequestDTO.Keyword.Trim(), lookupValuesRequestDTO.PageNum, lookupValuesRequestDTO.IsDoc, lookupValuesRequestDTO.FormatId, lookupValuesRequestDTO.Name, lookupValuesRequestDTO.LookupType, lookupValuesRequestDTO.Filters, otherValues: lookupValuesRequestDTO.Values, cancellationToken);
                case LookupTypeDTO.sf_ftlookup:
                    return await getSFLookupValues(lookupValuesRequestDTO.Keyword.Trim(), lookupValuesRequestDTO.PageNum, lookupValuesRequestDTO.Name, lookupValuesRequestDTO.Id, lookupValuesRequestDTO.Filters, lookupValuesRequestDTO.ItemUri);
            }

            // Reached only for a lookup type not listed above.
            return null;
        }

        /// <summary>
        /// Fetches values for extra-attribute lookups, plain or full-text. It returns null when the
        /// format has no enabled extra-attributes plugin or when the type is neither of those two.
        /// </summary>
        private async Task<LookupValuesResultDTO> getEALookupValues(string keyword, int pageNum, bool isDoc, int formatId, string name, LookupTypeDTO lookupType, IList<SearchFilterDTO> filters = null, IDictionary<string, object> otherValues = null, CancellationToken cancellationToken = default)
        {
            logger.LogInformation(LoggingEvents.GetLookupValues, "GetEALookupValues {formatId}", formatId);

            var elementFormat = await provider.U.GetFormat(formatId, true);
            // No stored item is loaded; a new empty document or element object of the right kind
            // is passed to the converters.
            var item = isDoc ? new HierarchyDocument() as HierarchyItem: new HierarchyElement();

            cancellationToken.ThrowIfCancellationRequested();

            var (plugin, extraAttributesPluginHelper) = await prepareExtraAttributesConversion(elementFormat: elementFormat, isDoc: isDoc);

            // No plugin on the format means there are no extra attributes to look up.
            if (extraAttributesPluginHelper != null)
            {
                IExtraAttributesLookupFieldConversion lookupConverter = null;

                switch (lookupType)
                {
                    case LookupTypeDTO.ea_lookup:
                        lookupConverter = new ExtraAttributesLookupConversion(provider.U, extraAttributesPluginHelper.UIStateInstance, extraAttributesPluginHelper.GetConfig(plugin).Attributes);
                        break;
                    case LookupTypeDTO.ea_ftlookup:
                        lookupConverter = new ExtraAttributesFullTextLookupConversion(provider.U, extraAttributesPluginHelper.UIStateInstance, extraAttributesPluginHelper.GetConfig(plugin).Attributes);
                        break;
                }

                if (lookupConverter != null)
                {
                    var extraAttributeConverter = new ExtraAttributesConversion(provider.U, plugin, item, elementFormat, plugins);
                    // Fills the plugin's attributes with the other field values sent in the
                    // request, so the lookup can use them.
                    var extraAttributes = await extraAttributeConverter.GetAttributesWithValues(otherValues, false, cancellationToken);

                    // The filter list is copied, and a missing list is passed as null.
                    return await lookupConverter.GetLookupValuesAsync(item, extraAttributes, name, keyword, pageNum, filters?.ToList());
                }
            }

            return null;
        }

        /// <summary>
        /// Handles lookups on standard fields, found by name in the document or element field
        /// settings of the format. Text-list fields come from the field's own ExtendedData, lookup
        /// fields from the lookup repository; any other format throws.
        /// </summary>
        private async Task<LookupValuesResultDTO> getIPLookupValues(string keyword, int pageNum, bool isDoc, int formatId, string name, CancellationToken cancellationToken = default)
        {
            logger.LogInformation(LoggingEvents.GetLookupValues, "GetIPLookupValues {formatId}", formatId);

            // get the lookup id of the control, get the format to get lookupid by name
            var elementFormat = await provider.U.GetFormat(formatId, true);

            cancellationToken.ThrowIfCancellationRequested();

            FieldViewSettings viewSetting = !isDoc ? elementFormat.ElementFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(name, StringComparison.OrdinalIgnoreCase)) :
                                                     elementFormat.DocumentFieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(name, StringComparison.OrdinalIgnoreCase));

            if (viewSetting == null)
            {
                // An unknown field name is reported as an ApiException with status 500 rather than
                // an empty result.
                throw new ApiException("Cannot find field named '" + name + "'", LoggingEvents.GetLookupValues, 500);
            }

            // Text lists ignore keyword and page and always return the whole list. For example,
            // ExtendedData "Red; Blue;;Green " gives Red, Blue and Green.
            if (viewSetting.Format == CustomFormats.TextList)
            {
                var extendedValues = new List<LookupValueDTO>();

                foreach (var v in viewSetting.ExtendedData.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()))
                {
                    // Needed after the split: an entry of only spaces, such as " " in "a; ;b",
                    // survives RemoveEmptyEntries and is empty only after Trim.
                    if (!string.IsNullOrWhiteSpace(v))
                    {
                        extendedValues.Add(new LookupValueDTO { Text = v });
                    }
                }

                return new LookupValuesResultDTO
                {
                    Values = extendedValues,
                    HasMore = false
                };
            }

            //Else a standard Lookup type Field (see FieldFormatList)
            if (viewSetting.Format == CustomFormats.Lookup)
            {
                // pageNum counts from zero, but the repository's Page counts from one, so pageNum
                // 0 asks for page 1; each page holds 10 rows, and the trimmed keyword is the
                // filter.
                var lookupResult = await provider.U.Lookup_GetRowsFiltered(
                        viewSetting.LookupRepositoryId,
                        new LookupOptionsWithFilters()
                        {
                            FilterString = keyword,
                            SearchOptions = new SearchOptions
                            {
                                Page = pageNum + 1,
                                PageSize = 10,
                                SortedColumns = new List<SortOptions>()
                            }
                        });

                // A failed repository query gives null, not an exception, and nothing is logged.
                if (lookupResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Failure)
                {
                    return null;
                }

                var values = new List<LookupValueDTO>();

                foreach (var row in lookupResult.Result)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var dto = new LookupValueDTO();

                    //ValueEntry is a MaskedComboBox so it has more info
                    if (!viewSetting.IsMultipleSelection)
                    {
                        var others = new Dictionary<string, object>();

                        // The VALUE column becomes the text. Another column is kept only when its
                        // name matches an element field's common name, ignoring case; this is
                        // checked against element fields even for document lookups.
                        foreach (var item in row)
                        {
                            if (item.Key == "VALUE")
                            {
                                dto.Text = item.Value.ToString();
                            }
                            // We accept only keys of matching standard form elements.
                            else if (elementFormat.ElementFieldViewSettings.Any(field => field.CommonName.Equals(item.Key, StringComparison.OrdinalIgnoreCase)))
                            {
                                others.Add(item.Key, item.Value);
                            }
                        }

                        // Others stays unset rather than empty when no column matched.
                        if (others.Count > 0)
                        {
                            dto.Others = others;
                        }
                    }
                    else
                    {
                        //for multiple selection ValueEntry is a MaskedTextBox so there is less info there - just the built query
                        // where it's a the range of the lookup value
                        // it still sends the "Value" of the MaskCriteria that was used to build that query!
                        var text = row["VALUE"]?.ToString()?.Trim();
                        // Blank values are skipped, so a page can hold fewer than 10 values.
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            continue; // from the foreach, no dto
                        }

                        dto.Text = text;
                    }

                    values.Add(dto);
                }

                // HasMore counts raw rows, not kept values. 10 rows gives true even if no further
                // row exists, while 7 rows gives false.
                return new LookupValuesResultDTO
                {
                    Values = values,
                    HasMore = lookupResult.Result.Count >= 10
                };
            }

            // Reached when the field exists but is neither a text list nor a lookup.
            throw new ApiException($"Field named '" + name + "' is not a Lookup!", LoggingEvents.GetLookupValues, 500);
        }

        /// <summary>
        /// Gives the distinct values of one search field, with their counts, from a custom search.
        /// The field's filter in the request must be present, and its value is replaced by the
        /// typed keyword.
        /// </summary>
        private async Task<LookupValuesResultDTO> getSFLookupValues(string keyword, int pageNum, string name, int formId, IList<SearchFilterDTO> filters = null, string itemUri = null)
        {
            // The filter is matched by name, ignoring case; with no filters or no match, an
            // ApiException with status 500 is thrown.
            var ourFilter = filters?.FirstOrDefault(v => v.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? throw new ApiException($"Cannot find filter '" + name + "' in filters collection", LoggingEvents.Search, 500);
            // This changes the object inside filters itself, so the search query built below
            // already carries the keyword.
            ourFilter.Value = keyword;
            // Only Contains is kept; any other operator becomes StartsWith.
            ourFilter.Op = ourFilter.Op == SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Contains ?
                SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.Contains : SearchFilterDTO.SearchFormFieldDisplayTypeEnumDTO.StartsWith;
            
            // lets first assemble the search query
            var sc = new SearchQueryConversion(provider.U);

            // formId is sent as an invariant-culture string for a custom search, scoped by the
            // item URI.
            var query = await sc.CreateSearchQuery(new SearchRequestDTO
            {
                Id = formId.ToString(CultureInfo.InvariantCulture),
                IsCustom = true,
                PageNum = pageNum,
                SearchType = SearchRequestType.Custom,
                Filters = filters,
                ItemUri = itemUri,
                Scope = itemUri.ToSearchScope()
            });
            // Overrides whatever page size the query conversion chose.
            query.PageSize = 100; // static for now

            // Asks for term aggregation on the chosen filter's field within the query's scope.
            var lookupResults = await provider.U.SearchScopedTermsAggregationAsync(query, ourFilter);
            var values = new List<LookupValueDTO>();

            // Values are taken only when exactly one aggregation result comes back; none, several
            // or null give an empty list.
            if (lookupResults != null && lookupResults.Count == 1)
            {

                foreach (var bucket in lookupResults[0].Buckets)
                {
                    // Each bucket becomes one value, and its count is cast to int.
                    var dto = new LookupValueDTO()
                    {
                        Text = bucket.Value.ToString(),
                        Count = (int)bucket.Count
                    };

                    values.Add(dto);
                }
            }

            return new LookupValuesResultDTO
            {
                Values = values,
                HasMore = false
            };
        }

        /// <summary>
        /// Runs the format's standard field validation and then, if the format has an enabled
        /// extra-attributes plugin, the plugin's validation. The results are merged into one
        /// dictionary of string keys and messages.
        /// </summary>
        public async Task<Dictionary<string, string>> ValidateForm(ValidateFormRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.ValidateForm, "ValidateDocForm {@dto}", dto);

            var result = new Dictionary<string, string>();
            // Parses the incoming URI so that a share wrapper can be removed before the format is
            // looked up.
            ItemURI originalItemUri = new(dto.ItemUri);
            // For a shared item, RemoveShare strips the share part from the parsed URI.
            if(originalItemUri.IsShare)
            {
                var linkedItemUri = originalItemUri.GetLinkedItemUri();
                originalItemUri.RemoveShare();
            }
            // The request now carries the URI without the share part, and both validators below
            // see that URI.
            dto.ItemUri = originalItemUri; // overwrite with the clean item URI
            var elementFormat = await provider.U.GetFormat(dto.ItemUri, true);
            var fieldValidation = new FieldValidation(provider.U, elementFormat);

            // The empty dictionary made above is replaced by the standard validator's result.
            result = await fieldValidation.Validate(dto, cancellationToken);

            // A URI with an eid is treated as a document, which selects the document plugin name.
            var (plugin, extraAttributesPluginHelper) = await prepareExtraAttributesConversion(elementFormat: elementFormat, isDoc: originalItemUri.HasEid);
            if (extraAttributesPluginHelper != null)
            {
                // No item is passed; the converter reuses the already built plugin helper.
                var extraAttributeConverter = new ExtraAttributesConversion(provider.U, plugin, null, elementFormat, plugins, extraAttributesPluginHelper);

                var validator = new ExtraAttributesValidationPluginHelper(extraAttributesPluginHelper, extraAttributeConverter);
                var validationDictionary = await validator.Validate(dto, cancellationToken);
                // Plugin results overwrite standard ones with the same key; other keys from both
                // are kept.
                if (validationDictionary?.Count > 0)
                {
                    // plugin values overwrite old values from the same key
                    foreach (var kv in validationDictionary) { result[kv.Key] = kv.Value; }
                }
            }

            // Returns the merged dictionary, which holds only the standard result when the format
            // has no extra-attributes plugin.
            return result;
        }
    }
}
