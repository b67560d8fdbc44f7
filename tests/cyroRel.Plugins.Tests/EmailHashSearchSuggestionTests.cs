using System.Reflection;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Plugins.ArchiveSuggestion.Search;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Plugins.Tests;

public class EmailHashSearchSuggestionTests
{
    /// <summary>Test stand-in for the client API: records the free-text query and fails the search.</summary>
    public class RecordingProvider : DispatchProxy
    {
        public List<object> Queries = new();
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == "Search_FreeTextAsync") { Queries.Add(args[0]); throw new InvalidOperationException("no server"); }
            if (targetMethod.ReturnType.IsGenericType && targetMethod.ReturnType.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(targetMethod.ReturnType); // e.g. the site list: empty
            return null;
        }
    }

    [Fact]
    public async Task GetTargets_searches_the_conversation_hash_in_the_fileHashes_field()
    {
        var provider = DispatchProxy.Create<IHierarchyProvider, RecordingProvider>();
        var suggestion = new EmailHashSearchSuggestion();
        suggestion.Initialize(provider, null);

        var targets = await suggestion.GetTargets(new Dictionary<string, object> { [CommonSourceProperties._Mail.ConversationIndex] = "01D9A3F2" }, CancellationToken.None);

        Assert.Empty(targets); // the search failed: no suggestions, no exception
        var query = Assert.IsType<SearchQuery>(Assert.Single(((RecordingProvider)(object)provider).Queries));
        var hashParam = Assert.Single(query.Parameters, p => p.CommonName == "fileHashes");
        Assert.Equal("01D9A3F2", hashParam.Values);
        Assert.Equal(SearchOccurance.Must, hashParam.Occurance);
        // the search stays within the hierarchy's sites: their itemUri filter is sent together with the hash parameter
        Assert.Contains(query.Parameters, p => p.CommonName == "itemUri" && p.Operator == SearchOperator.SearchAsYouTypeStartsWith);
        // no hash in the mail: no search at all
        Assert.Null(await suggestion.GetTargets(new Dictionary<string, object>(), CancellationToken.None));
    }
}
