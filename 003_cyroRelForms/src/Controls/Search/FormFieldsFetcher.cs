/*
 * Loads form field definitions and format-id aggregations from the hierarchy provider and turns
 * them into view models. FetchAllFormFieldModels awaits the provider's field list, and
 * BuildFormFieldModels wraps each field; on mailbox sites it keeps only fields that match a
 * provider mail field and renames them to that field's caption. FilterFormList runs a terms
 * aggregation over "formatId", and FilterReceived turns the first bucket set into an int list.
 * SetElementFormatFilterProperty pushes that list into the field view models, so the selector view
 * model fetches fields first, then the filter, then applies it. Provider failures are logged and
 * returned as null rather than thrown.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Forms.Controls.SearchFormWizard;

namespace cyroRel.Forms.Controls.Search
{
    public class FormFieldsFetcher : IFormFieldsFetcher
    {
        private IHierarchyProvider HierarchyProvider { get; }
        private ILogger Log { get; }

        public FormFieldsFetcher(IHierarchyProvider hierarchyProvider, ILogger log)
        {
            HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            Log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public async Task<List<FormFieldViewModel>> FetchAllFormFieldModels(HierarchySiteType currentSiteType)
        {
            // The continuation may resume off the calling context, which is why
            // BuildFormFieldModels touches no UI state.
            var result = await HierarchyProvider.Search_GetFormFieldsAsync().ConfigureAwait(false);

            return BuildFormFieldModels(currentSiteType, result);
        }

        private List<FormFieldViewModel> BuildFormFieldModels(HierarchySiteType currentSiteType, HierarchyProviderResult<List<FormField>> formFieldResult)
        {
            // Returns null, not an empty list, so callers must check for null.
            if (formFieldResult.IsFailure || formFieldResult.Result == null)
            {
                Log.Error("FormFieldsReceivedCallback: error when receiving form fields");
                return null;
            }

            var newFormFields = new List<FormFieldViewModel>();
            if (currentSiteType == HierarchySiteType.MailBox)
            {
                var mailFields = HierarchyProvider.MailFields;
                foreach (var formField in formFieldResult.Result) // check for correct Items in Combobox. Mail contains Daten Codes and general, which dont found a FormField
                {
                    // The match ignores case and takes the first mail field; fields without a
                    // matching mail field are dropped from the list.
                    var mailInfo = mailFields.FirstOrDefault(mi => string.Equals(formField.FieldCommonName, mi.CommonName, StringComparison.InvariantCultureIgnoreCase));
                    if (mailInfo != null)
                    {
                        // This changes the FormField object from the provider result in place
                        // before it is wrapped.
                        formField.FieldName = mailInfo.Caption;
                        newFormFields.Add(new FormFieldViewModel(formField));
                    }
                }
            }
            else
            {
                foreach (var field in formFieldResult.Result)
                    newFormFields.Add(new FormFieldViewModel(field));
            }

            return newFormFields;
        }

        public async Task<FilterFormListResult> FilterFormList(string formItemUri, SearchScope searchScope, HierarchySiteType siteType)
        {
            var query = new SearchQuery
            {
                CurrentItemUri = formItemUri,
                Scope = searchScope,
                SiteType = siteType,
                PageSize = 500
            };

            var namedFields = new List<NamedField>
            {
                new NamedField { FieldType = TypeEnum.Int, Name = "formatId" }
            };

            // This await has no ConfigureAwait(false), so it resumes on the captured context.
            var result = await HierarchyProvider.Search_TermsAggregationAsync(query, namedFields);

            return FilterReceived(result, siteType);
        }

        private FilterFormListResult FilterReceived(HierarchyProviderResult<List<ResultBuckets>> result, HierarchySiteType siteType)
        {
            if (result.IsSuccess && result.Result != null)
            {
                List<int> formatFilter;
                var resultBucket = result.Result.FirstOrDefault();
                // Each bucket value becomes an int, so buckets "3" and "7" give [3, 7]; a
                // non-numeric value makes Convert.ToInt32 throw. With no buckets the list is [0],
                // so a successful result never has an empty filter.
                if (resultBucket != null && resultBucket.Buckets != null && resultBucket.Buckets.Count > 0)
                    formatFilter = resultBucket.Buckets.Select(b => Convert.ToInt32(b.Value)).ToList();
                else
                    formatFilter = new List<int> { 0 };

                // The filter is visible on every site type except MailBox.
                var filter = siteType != HierarchySiteType.MailBox;
                var isLoaded = true;
                return new FilterFormListResult(formatFilter, filter, isLoaded);
            }

            Log.Error("FilterReceived: error receiving element format filter");
            return null;
        }

        /// <summary>
        /// Both lists are optional; wizard entries without a FormField are skipped.
        /// </summary>
        public void SetElementFormatFilterProperty(List<int> elementFormatFilter, List<FormFieldViewModel> formFields, ObservableCollection<SearchFormAttributeWizardViewModel> searchFormFields = null)
        {
            if (formFields != null)
                foreach (var formField in formFields)
                    formField.SetElementFormatFilterProperty(elementFormatFilter);

            if (searchFormFields != null)
                foreach (var searchFormField in searchFormFields)
                {
                    if (searchFormField.FormField != null)
                        searchFormField.FormField.SetElementFormatFilterProperty(elementFormatFilter);
                }
        }
    }
}
