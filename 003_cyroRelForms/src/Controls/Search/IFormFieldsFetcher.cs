/*
 * Loads form field view models for a site type and filters a form list by form URI, scope and site
 * type. It also applies an element format filter to form fields and, optionally, to wizard
 * attribute fields.
 */
using cyroRel.Forms.Controls.SearchFormWizard;
using System.Collections.ObjectModel;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.Search;

public interface IFormFieldsFetcher
{
    Task<List<FormFieldViewModel>> FetchAllFormFieldModels(HierarchySiteType currentSiteType);
    Task<FilterFormListResult> FilterFormList(string formItemUri, SearchScope searchScope, HierarchySiteType siteType);
    void SetElementFormatFilterProperty(List<int> elementFormatFilter, List<FormFieldViewModel> formFields, ObservableCollection<SearchFormAttributeWizardViewModel> searchFormFields = null);
}
