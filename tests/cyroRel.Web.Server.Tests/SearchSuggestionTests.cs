/*
 * Runs the server's SearchService against a DispatchProxy of the user's client API. The proxy
 * knows one decimal form field, "Amount", answers every free-text search with a single hit, and
 * records the SearchQuery it was given. A DocSearchProvider suggestion with free text "invoice"
 * and a "DOC.Amount" filter of "12" is expected to return that hit's item URI. The recorded query
 * is expected to hold the search text, a document item-type parameter, and an Amount store
 * parameter converted to decimal 12.
 */
using System.Reflection;
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices;
using cyroRel.Web.EnterpriseServices.Services;
using Microsoft.Extensions.DependencyInjection;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.Server.Tests;

[Collection(nameof(ServerCollection))]
public class SearchSuggestionTests
{
    private readonly ServerFixture server;

    public SearchSuggestionTests(ServerFixture server)
    {
        this.server = server;
    }

    /// <summary>Test stand-in for the signed-in user's client API: one form field "Amount" (decimal); the search records its query and finds one document.</summary>
    public class OneHitProvider : UserProviderStandIn
    {
        /// <summary>
        /// Set by the Search_FreeTextAsync answer so the test can inspect the query the service
        /// built.
        /// </summary>
        public SearchQuery Query;
        /// <summary>
        /// The Func is invoked on the spot so the query can be recorded inside an expression-bodied
        /// switch arm while the one-item result is built.
        /// </summary>
        protected override object Answer(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "Search_GetFormFieldsAsync" => Task.FromResult(new HierarchyProviderResult<List<FormField>>(TaskResultTools.NewSuccessTaskResult(new List<FormField>
            {
                new("Amount", "Amount") { FieldDescriptions = { new ElementFormatFieldDescription { FieldType = TypeEnum.Decimal } } }
            }))),
            "Search_FreeTextAsync" => Task.FromResult(new HierarchyProviderResult<SearchResult>(TaskResultTools.NewSuccessTaskResult(
                ((Func<SearchResult>)(() => { Query = (SearchQuery)args[0]; return new SearchResult { Items = { new SearchResultItem { ItemUri = "documents:om-0x4b-0x2@eid=0x7" } } }; }))()))),
            _ => throw new NotSupportedException(targetMethod.Name)
        };
    }

    [Fact]
    public async Task Document_suggestion_builds_a_typed_document_query_and_returns_the_single_hit()
    {
        // the server's own SearchService and registrations, with the user's provider replaced by the stand-in
        using var scope = server.RequestScope();
        var (provider, hierarchy) = UserProviderStandIn.Create<OneHitProvider>();
        // The explicit provider replaces the registered user provider; every other dependency
        // comes from the request scope.
        var search = ActivatorUtilities.CreateInstance<SearchService>(scope.ServiceProvider, provider);

        var link = await search.SearchSuggestion(new SearchSuggestionDTO
        {
            Provider = "DocSearchProvider",
            Filters = new List<SearchFilterDTO> { new() { Name = "SearchText", Value = "invoice" }, new() { Name = "DOC.Amount", Value = "12" } }
        });

        // With exactly one hit, the suggestion is expected to be that item's URI.
        Assert.Equal("documents:om-0x4b-0x2@eid=0x7", link);
        var query = hierarchy.Query;
        Assert.Equal("invoice", query.SearchText);
        // The static Equals compares the stored value with the enum value rather than by
        // reference.
        Assert.Contains(query.Parameters, p => p.CommonName == "ItemType" && Equals(p.Values, ItemType.Document));
        var amount = Assert.Single(query.Parameters, p => p.CommonName == "Amount");
        Assert.Equal(12m, amount.Values); // the field's own type (decimal) when the key names none
        // The filter is expected to become a store-field node.
        Assert.Equal(SearchNodeType.Store, amount.NodeType);
    }
}
