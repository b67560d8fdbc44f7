/*
 * Checks the deep folder tree of the server's own FolderService by running it with a scripted user
 * provider in place of the real client API. FolderHitsProvider records the SearchQuery that the
 * service builds and answers with a total of 25000 hits containing the same folder twice. The test
 * then inspects the recorded query, the deduplicated items and the capped total.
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
public class FolderTreeTests
{
    private readonly ServerFixture server;

    public FolderTreeTests(ServerFixture server)
    {
        this.server = server;
    }

    /// <summary>Test stand-in for the signed-in user's client API: the search records its query and finds the same folder twice among 25000 hits.</summary>
    public class FolderHitsProvider : UserProviderStandIn
    {
        /// <summary>
        /// Set only when the search runs, so it is read after GetFolderTree has returned.
        /// </summary>
        public SearchQuery Query;
        /// <summary>
        /// Only these two calls are answered; any other call throws NotSupportedException, so the
        /// test fails if the service calls something else.
        /// </summary>
        protected override object Answer(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "GetUserSetting" => args[2], // the caller's default (page size 20)
            "Search_FreeTextAsync" => Task.FromResult(new HierarchyProviderResult<SearchResult>(TaskResultTools.NewSuccessTaskResult(
                ((Func<SearchResult>)(() =>
                {
                    Query = (SearchQuery)args[0];
                    return new SearchResult
                    {
                        TotalCount = 25000,
                        Items =
                        {
                            new SearchResultItem { ItemUri = "nornenia-item://hierarchy=50@path=7", Title = "Invoices" },
                            new SearchResultItem { ItemUri = "nornenia-item://hierarchy=50@path=7", Title = "Invoices (link)" }
                        }
                    };
                }))()))),
            _ => throw new NotSupportedException(targetMethod.Name)
        };
    }

    [Fact]
    public async Task Deep_folder_tree_below_a_site_root_searches_folders_by_name_and_returns_each_folder_once()
    {
        // the server's own FolderService (registered by AddEnterpriseServices), with the user's provider replaced by the stand-in
        using var scope = server.RequestScope();
        // Confirms that the registered IFolderService is FolderService, so the instance built
        // below is the same kind the server uses.
        Assert.IsType<FolderService>(scope.ServiceProvider.GetRequiredService<cyroRel.Web.Domain.Services.IFolderService>());
        var (provider, hierarchy) = UserProviderStandIn.Create<FolderHitsProvider>();
        // ActivatorUtilities takes the provider from the explicit argument and resolves the other
        // constructor parameters from the scope.
        var folders = ActivatorUtilities.CreateInstance<FolderService>(scope.ServiceProvider, provider);

        // The empty path after path= makes this a site root; IsDeep with Filter inv turns the tree
        // request into a folder search by name.
        var tree = await folders.GetFolderTree(new GetFolderTreeRequestDTO { ItemUri = "nornenia-item://hierarchy=50@path=", IsDeep = true, Filter = "inv" });

        var query = hierarchy.Query;
        Assert.Equal(SearchScope.CurrentBranch, query.Scope); // a site root: the whole branch
        Assert.Contains(query.Parameters, p => p.CommonName == "Name" && p.Operator == SearchOperator.Wildcard && Equals(p.Values, "*inv*"));
        Assert.Contains(query.Parameters, p => p.CommonName == "ItemType" && Equals(p.Values, ItemType.Folder));
        var item = Assert.Single(tree.Items); // the same folder found twice comes back once
        Assert.Equal("Invoices", item.WebDavName);
        // The provider reports 25000 hits, and the tree reports 10000.
        Assert.Equal(10000, tree.TotalCount); // capped
    }
}
