using System.Reflection;
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices;
using cyroRel.Web.EnterpriseServices.Services;
using Microsoft.AspNetCore.Http;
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
    public class OneHitProvider : DispatchProxy
    {
        public object Hierarchy;
        public SearchQuery Query;
        protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "get_U" => Hierarchy,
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
        using var scope = server.Host.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        var hierarchy = DispatchProxy.Create<IHierarchyProvider, OneHitProvider>();
        var provider = DispatchProxy.Create<IProvider, OneHitProvider>();
        ((OneHitProvider)(object)provider).Hierarchy = hierarchy;
        var search = ActivatorUtilities.CreateInstance<SearchService>(scope.ServiceProvider, provider);

        var link = await search.SearchSuggestion(new SearchSuggestionDTO
        {
            Provider = "DocSearchProvider",
            Filters = new List<SearchFilterDTO> { new() { Name = "SearchText", Value = "invoice" }, new() { Name = "DOC.Amount", Value = "12" } }
        });

        Assert.Equal("documents:om-0x4b-0x2@eid=0x7", link);
        var query = ((OneHitProvider)(object)hierarchy).Query;
        Assert.Equal("invoice", query.SearchText);
        Assert.Contains(query.Parameters, p => p.CommonName == "ItemType" && Equals(p.Values, ItemType.Document));
        var amount = Assert.Single(query.Parameters, p => p.CommonName == "Amount");
        Assert.Equal(12m, amount.Values); // the field's own type (decimal) when the key names none
        Assert.Equal(SearchNodeType.Store, amount.NodeType);
    }
}
