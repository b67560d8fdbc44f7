// Stand-in for the cyroRel.Core server: what the search keeps per user — the saved search terms (recent ones and
// favourites, as the clients store them: the search query as JSON).
using System.Text.Json;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>A search a user ran (recent) or saved under a name (favourite).</summary>
    public sealed class SearchTerm
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        /// <summary>The search as the client serialised it (a SearchQuery as JSON).</summary>
        public string Term { get; set; } = "";
        /// <summary>The favourite's name; null for a recent search.</summary>
        public string? Name { get; set; }
        public bool Favorite { get; set; }
        public DateTime Created { get; set; }
    }

    public List<SearchTerm> SearchTerms { get; } = new();

    private void SeedSearch(JsonElement seed)
    {
        SearchTerms.AddRange(ReadDocumentList<SearchTerm>(seed, "searchTerms"));
        lastId = Math.Max(lastId, SearchTerms.Select(t => t.Id).DefaultIfEmpty(0).Max());
    }
}
