using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.API;
using Nornenia.Unify.Common;

namespace cyroRel.API.Breadcrumb;

/// <summary>
/// Interface for the BreadcrumbProvider class.
/// Extended with AI capabilities.
/// </summary>
public interface IBreadcrumbProviderEx : IBreadcrumbProvider
{
    /// <summary>
    /// Uses the AI to analyze a property's breadcrumb structure.
    /// </summary>
    /// <param name="rootURI">The root URI for the breadcrumb.</param>
    /// <param name="textualTaxonomyStructure">An optional textual meta-taxonomy structure associated with the breadcrumb analysis.</param>
    /// <param name="options">The options.</param>
    /// <param name="afterPatch">A function executed after the AI response is obtained.</param>
    HierarchyProviderResult<AIPropertyResponse> AIPropertyAnalysis(
        string rootURI,
        string textualTaxonomyStructure,
        PropertyAnalysisOptions options = null,
        IReadOnlyDictionary<string, object> afterPatch = null);

    /// <summary>
    /// Uses the AI to analyze a property's breadcrumb structure.
    /// </summary>
    /// <param name="rootURI">The root URI for the breadcrumb.</param>
    /// <param name="textualTaxonomyStructure">An optional textual meta-taxonomy structure associated with the breadcrumb analysis.</param>
    /// <param name="options">The options.</param>
    /// <param name="afterPatch">A function executed after the AI response is obtained.</param>
    Task<HierarchyProviderResult<AIPropertyResponse>> AIPropertyAnalysisAsync(
        string rootURI,
        string textualTaxonomyStructure,
        PropertyAnalysisOptions options = null,
        IReadOnlyDictionary<string, object> afterPatch = null);
}
