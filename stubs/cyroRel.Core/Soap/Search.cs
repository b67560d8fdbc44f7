// Stand-in for the cyroRel.Core server's document services: the search over the store — the folders and documents
// whose names, field values and text content hold the words of the search text and that match the query's parameters
// (a "lat,lon" field within a circle or polygon for the geo values), scope and deleted state, sorted and paged (SearchFreeText); the formats of the hits with their fields
// (SearchFreeTextFormats); the values of fields over all hits with their counts (SearchTermsAggregation); the users'
// saved searches (recent and favourite search terms) and the mail field view settings.
using System.Diagnostics;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.Common.Search.Geo;
using Nornenia.Unify.CommonItemURI;
using static cyroRel.Core.Store;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    /// <summary>
    /// One searchable item: a folder (Document null) or a document, with its properties by common name (the list
    /// properties of Folders.cs and the search's own names: Name, ItemType, itemUri, Erstellt_am, Geaendert_am,
    /// Groesse, Dateityp), its text and the words of the text.
    /// </summary>
    private sealed class Hit
    {
        public required Area Area { get; init; }
        public required Folder Folder { get; init; }
        public Document? Document { get; init; }
        public required List<Folder> Path { get; init; }
        public required string ItemUri { get; init; }
        public required string Name { get; init; }
        public required Dictionary<string, object?> Properties { get; init; }
        public required string Text { get; init; }
        public required List<string> Words { get; init; }
        public bool Deleted => Document?.Deleted == true || Path.Any(f => f.Deleted);
    }

    /// <summary>A word or a quoted phrase of a search text; '-' in front excludes it, '*' at the end matches word beginnings.</summary>
    private sealed record Term(List<string> Words, bool Excluded, bool Prefix);

    private static readonly Regex wordPattern = new(@"[\p{L}\p{N}]+", RegexOptions.Compiled);

    private static List<string> WordsOf(string text) => wordPattern.Matches(text).Select(m => m.Value.ToLowerInvariant()).ToList();

    private static List<Term> TermsOf(string? searchText) =>
        Regex.Matches(searchText ?? "", "[+-]?(\"[^\"]*\"|\\S+)")
            .Select(m => m.Value)
            .Select(t => new Term(WordsOf(t.TrimStart('+', '-')), t.StartsWith('-'), t.TrimEnd('"').EndsWith('*')))
            .Where(t => t.Words.Count > 0)
            .ToList();

    /// <summary>Where the term's words stand one after another in the words (the last one as a beginning for a prefix term).</summary>
    private static IEnumerable<int> Occurrences(List<string> words, Term term)
    {
        for (var i = 0; i + term.Words.Count <= words.Count; i++)
        {
            var found = true;
            for (var j = 0; j < term.Words.Count && found; j++)
                found = term.Prefix && j == term.Words.Count - 1 ? words[i + j].StartsWith(term.Words[j], StringComparison.Ordinal) : words[i + j] == term.Words[j];
            if (found)
                yield return i;
        }
    }

    private static bool MatchesText(Hit hit, List<Term> terms) =>
        terms.All(t => Occurrences(hit.Words, t).Any() != t.Excluded);

    /// <summary>Every folder and document of the store as a hit.</summary>
    private List<Hit> AllHits()
    {
        var hits = new List<Hit>();
        foreach (var folder in Store.Folders)
        {
            var area = Store.FindArea(folder.AreaId);
            if (area == null)
                continue;
            var path = Store.FolderPath(folder);
            var properties = new Dictionary<string, object?>(FolderRow(folder), StringComparer.OrdinalIgnoreCase)
            {
                ["ItemType"] = "Folder",
                ["itemUri"] = Items.FolderUri(Store, folder),
                ["Erstellt_am"] = folder.Created,
                ["Geaendert_am"] = folder.Modified,
            };
            var text = string.Join("\n", new[] { folder.Name, folder.Description }.Concat(folder.Fields.Values).Where(v => !string.IsNullOrEmpty(v)));
            hits.Add(new Hit { Area = area, Folder = folder, Path = path, ItemUri = (string)properties["itemUri"]!, Name = folder.Name, Properties = properties, Text = text, Words = WordsOf(text) });

            var format = Store.FindFormat(folder.FormatId) ?? new Format { Id = folder.FormatId };
            foreach (var document in Store.Documents.Where(d => d.FolderId == folder.Id))
            {
                var row = new Dictionary<string, object?>(DocumentRow(format, document), StringComparer.OrdinalIgnoreCase)
                {
                    ["Name"] = document.Name,
                    ["ItemType"] = "Document",
                    ["Erstellt_am"] = document.Created,
                    ["Geaendert_am"] = document.Modified,
                    ["Groesse"] = (long)document.Current.Content.Length,
                    ["Dateityp"] = System.IO.Path.GetExtension(document.Name).TrimStart('.').ToLowerInvariant(),
                    ["FormatId"] = folder.FormatId,
                };
                row["itemUri"] = row["ITEMURI"];
                var content = document.Current.Content;
                // text content is searched; binary content (NUL bytes) is not
                var contentText = Array.IndexOf(content, (byte)0) < 0 ? System.Text.Encoding.UTF8.GetString(content) : "";
                var documentText = string.Join("\n", new[] { document.Name }.Concat(document.Fields.Values).Append(contentText).Where(v => !string.IsNullOrEmpty(v)));
                hits.Add(new Hit
                {
                    Area = area, Folder = folder, Document = document, Path = path, ItemUri = (string)row["ITEMURI"]!, Name = document.Name,
                    Properties = row, Text = documentText, Words = WordsOf(documentText),
                });
            }
        }
        return hits;
    }

    /// <summary>The part of the store the query's scope covers, from its current item (none given: everything).</summary>
    private Func<Hit, bool> ScopeOf(SearchQuery query)
    {
        var noItem = string.IsNullOrEmpty(query.CurrentItemUri) || !query.CurrentItemUri.StartsWith(ItemURI.Prefix, StringComparison.OrdinalIgnoreCase);
        var item = noItem ? null : Items.Find(Store, query.CurrentItemUri);
        bool below(Hit h) => item!.Folder == null ? h.Area == item.Area : h.Path.Contains(item.Folder) && !(h.Document == null && h.Folder == item.Folder);
        bool children(Hit h) => item!.Folder == null
            ? h.Area == item.Area && h.Document == null && h.Folder.ParentId == 0
            : h.Document == null ? h.Folder.ParentId == item.Folder.Id : h.Folder == item.Folder;
        if (noItem)
            return h => query.SiteType == HierarchySiteType.NotSet || h.Area.SiteType == query.SiteType;
        if (item == null)
            return _ => false;
        if (item.Document != null)
            return query.Scope is SearchScope.Site or SearchScope.CurrentSite ? h => h.Area == item.Area : h => h.Document == item.Document;
        return query.Scope switch
        {
            SearchScope.CurrentDocument => _ => false,
            SearchScope.Site or SearchScope.CurrentSite => h => h.Area == item.Area,
            SearchScope.CurrentFolder or SearchScope.CurrentNode or SearchScope.Folder or SearchScope.InSiteCurrentFolder => children,
            SearchScope.AllFolders or SearchScope.CurrentBranch or SearchScope.ItemUri or SearchScope.Hierarchy or SearchScope.InSiteAllFolders
                or SearchScope.Global or SearchScope.FolderId or SearchScope.LocationFolderPath or SearchScope.ViewFolder => below,
            _ => _ => true,
        };
    }

    /// <summary>The parameters as a boolean query: every Must/Filter holds, no MustNot holds, and one Should holds when there are any; groups nest.</summary>
    private static bool MatchesParameters(Hit hit, List<SearchParam> parameters, ref int next)
    {
        var required = true;
        var shoulds = 0;
        var should = false;
        while (next < parameters.Count)
        {
            var p = parameters[next++];
            var marker = string.IsNullOrWhiteSpace(p.CommonName);
            if (marker && p.Operator == SearchOperator.GroupEnd)
                break;
            var matched = marker && p.Operator == SearchOperator.GroupBegin ? MatchesParameters(hit, parameters, ref next) : Matches(hit, p);
            switch (p.Occurance)
            {
                case SearchOccurance.MustNot:
                    required &= !matched;
                    break;
                case SearchOccurance.Should or SearchOccurance.None:
                    shoulds++;
                    should |= matched;
                    break;
                default:
                    required &= matched;
                    break;
            }
        }
        return required && (shoulds == 0 || should);
    }

    /// <summary>The point of a "lat,lon" field value (none: no value or no point).</summary>
    private static GeoPointValue? PointOf(object? value)
    {
        try
        {
            return GeoPointValue.FromInvariantString(Rows.Text(value));
        }
        catch (Exception e) when (e is ArgumentException or FormatException)
        {
            return null;
        }
    }

    /// <summary>The great-circle distance of two points in metres (haversine, mean earth radius).</summary>
    private static double MetresBetween(GeoPointValue a, double latitude, double longitude)
    {
        static double radians(double degrees) => degrees * Math.PI / 180;
        var h = Math.Pow(Math.Sin(radians(latitude - a.Latitude) / 2), 2)
            + Math.Cos(radians(a.Latitude)) * Math.Cos(radians(latitude)) * Math.Pow(Math.Sin(radians(longitude - a.Longitude) / 2), 2);
        return 2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
    }

    /// <summary>Whether the point lies inside the polygon of the corners (even-odd rule, latitude and longitude as plane coordinates).</summary>
    private static bool Inside(GeoPointValue point, List<GeoPointValue> corners)
    {
        var inside = false;
        for (int i = 0, j = corners.Count - 1; i < corners.Count; j = i++)
            if ((corners[i].Latitude > point.Latitude) != (corners[j].Latitude > point.Latitude)
                && point.Longitude < corners[j].Longitude + (point.Latitude - corners[j].Latitude) * (corners[i].Longitude - corners[j].Longitude) / (corners[i].Latitude - corners[j].Latitude))
                inside = !inside;
        return inside;
    }

    /// <summary>
    /// One parameter against the hit's property of its common name ("ipAll": the hit's text, as search words; a circle
    /// or shape value: the property's point within it).
    /// </summary>
    private static bool Matches(Hit hit, SearchParam parameter)
    {
        var p = parameter.ConvertPredefined();
        if (string.Equals(p.CommonName, "ipAll", StringComparison.OrdinalIgnoreCase))
            return MatchesText(hit, TermsOf(Rows.Text(p.Values)));
        if (p.Values is GeoCircle or GeoShape)
            return PointOf(hit.Properties.GetValueOrDefault(p.CommonName)) is { } point
                && (p.Values is GeoCircle circle ? MetresBetween(point, circle.Latitude, circle.Longitude) <= circle.Radius : Inside(point, ((GeoShape)p.Values).Coordinates));
        var values = p.Values is System.Collections.IEnumerable list and not string ? list.Cast<object?>().ToList() : new List<object?> { p.Values };
        bool test(DocListFilterOperator op, object? value) =>
            Rows.Query(new[] { hit.Properties }, new[] { new DocListFilter { PropertyName = p.CommonName, Operator = op, Value = value } }, null, p.CommonName).Count == 1;
        // '*' and '?' are the search's wildcards, '%' and '_' those of the rows' patterns
        object? pattern(object? v) => Rows.Text(v).Replace('*', '%').Replace('?', '_');
        bool wildcard(object? v) => v is string s && (s.Contains('*') || s.Contains('?'));
        bool equal(object? v) => wildcard(v) ? test(DocListFilterOperator.Contains, pattern(v)) : test(DocListFilterOperator.Equal, v);
        var text = Rows.Text(hit.Properties.GetValueOrDefault(p.CommonName));
        return p.Operator switch
        {
            SearchOperator.Equal or SearchOperator.Is or SearchOperator.Keyword or SearchOperator.SearchAsYouTypeEqual or SearchOperator.TextEqualAny
                or SearchOperator.In or SearchOperator.SearchAsYouTypeIn => values.Any(equal),
            SearchOperator.NotEquals or SearchOperator.IsNot or SearchOperator.NotIn => !values.Any(equal),
            SearchOperator.Like or SearchOperator.LikeKeyword or SearchOperator.Wildcard or SearchOperator.KeywordWildcard
                or SearchOperator.Contains or SearchOperator.TextContains or SearchOperator.SearchAsYouTypeContains or SearchOperator.FullText
                => values.Any(v => test(DocListFilterOperator.Contains, pattern(v))),
            SearchOperator.NotContains => !values.Any(v => test(DocListFilterOperator.Contains, pattern(v))),
            SearchOperator.SearchAsYouTypeStartsWith => values.Any(v => test(DocListFilterOperator.StartsWith, Rows.Text(v).TrimEnd('*'))),
            // an item without a value in the field matches no comparison
            SearchOperator.Between or SearchOperator.GreaterThanEqualTo_LessThanEqualTo or SearchOperator.Greater or SearchOperator.GreaterOrEqual
                or SearchOperator.Less or SearchOperator.LessOrEqual when text.Length == 0 => false,
            SearchOperator.Between or SearchOperator.GreaterThanEqualTo_LessThanEqualTo when values.Count == 2 =>
                test(DocListFilterOperator.GreaterOrEqual, values[0]) && test(DocListFilterOperator.LessOrEqual, values[1]),
            SearchOperator.Greater => test(DocListFilterOperator.Greater, values[0]),
            SearchOperator.GreaterOrEqual => test(DocListFilterOperator.GreaterOrEqual, values[0]),
            SearchOperator.Less => test(DocListFilterOperator.Less, values[0]),
            SearchOperator.LessOrEqual => test(DocListFilterOperator.LessOrEqual, values[0]),
            SearchOperator.Empty => text.Length == 0,
            SearchOperator.Exists => text.Length > 0,
            _ => throw new SoapFault(cyroRelStatus.InvalidArgument, $"The search operator {p.Operator} of '{p.CommonName}' is not supported."),
        };
    }

    /// <summary>The hits of the query, best first (or in the query's sort order), with their scores; no paging.</summary>
    private List<(Hit Hit, int Score)> Search(SearchQuery query)
    {
        if (query == null)
            throw new SoapFault(cyroRelStatus.InvalidArgument, "No search query given.");
        var terms = TermsOf(query.SearchText);
        var scope = ScopeOf(query);
        var parameters = query.Parameters ?? new List<SearchParam>();
        bool state(Hit h) => query.DelStatus switch
        {
            DeletedStatus.Deleted => h.Deleted,
            DeletedStatus.Both => true,
            _ => !h.Deleted,
        };
        var found = AllHits().Where(h => state(h) && scope(h) && MatchesText(h, terms)).Where(h =>
        {
            var next = 0;
            return MatchesParameters(h, parameters, ref next);
        }).ToList();

        // relevance: occurrences of the search words, those in the name counting three times
        var scores = found.ToDictionary(h => h, h =>
        {
            var nameWords = WordsOf(h.Name);
            return terms.Where(t => !t.Excluded).Sum(t => Occurrences(h.Words, t).Count() + 2 * Occurrences(nameWords, t).Count());
        });
        var rows = found.ToDictionary(h => h.Properties, h => h);
        foreach (var (hit, score) in scores)
            hit.Properties["__score"] = score;
        var sorts = query.Sorting?.Where(s => !string.IsNullOrEmpty(s.CommonName)).Select(s => new DocListSort { PropertyName = s.CommonName, Direction = s.Direction }).ToList();
        if (sorts == null || sorts.Count == 0)
            sorts = new List<DocListSort> { new() { PropertyName = "__score", Direction = System.ComponentModel.ListSortDirection.Descending } };
        return Rows.Query(rows.Keys, null, sorts, "Name").Select(r => (rows[r], scores[rows[r]])).ToList();
    }

    /// <summary>The text around the first place a search word stands, the words marked as the clients show them.</summary>
    private static string? HighlightOf(Hit hit, SearchQuery query)
    {
        var words = TermsOf(query.SearchText).Where(t => !t.Excluded).SelectMany(t => t.Words).Distinct().ToList();
        if (words.Count == 0)
            return null;
        var marked = new Regex(@"(?<![\p{L}\p{N}])(" + string.Join("|", words.Select(Regex.Escape)) + @")[\p{L}\p{N}]*", RegexOptions.IgnoreCase);
        var first = marked.Match(hit.Text);
        if (!first.Success)
            return null;
        var start = Math.Max(0, first.Index - 60);
        var end = Math.Min(hit.Text.Length, first.Index + first.Length + 100);
        var snippet = hit.Text[start..end].Replace('\n', ' ');
        return (start > 0 ? "…" : "") + marked.Replace(snippet, m => SearchQuery.HighlightPreTag + m.Value + SearchQuery.HighlightPostTag) + (end < hit.Text.Length ? "…" : "");
    }

    /// <summary>The hit's fields as its format's view settings show them, with the hit's values.</summary>
    private List<SearchResultItemExtraField> ExtraFieldsOf(Hit hit)
    {
        var format = Formats.ToElementFormat(Store.FindFormat(hit.Folder.FormatId) ?? new Format { Id = hit.Folder.FormatId });
        var fields = new List<SearchResultItemExtraField>();
        if (hit.Document != null)
        {
            foreach (var settings in format.DocumentFieldViewSettings)
            {
                var field = new SearchResultItemExtraField();
                field.SetFieldsFromViewSettings(settings);
                field.Value = hit.Properties.GetValueOrDefault(settings.CommonName);
                fields.Add(field);
            }
            return fields;
        }
        foreach (var settings in format.ElementFieldViewSettings)
        {
            var field = new SearchResultItemExtraField();
            field.SetFieldsFromViewSettings(settings);
            field.Value = settings.Field switch
            {
                ElementField.WebDavName => hit.Folder.Name,
                ElementField.Description => hit.Folder.Description,
                ElementField.CreatorName => Items.UserName(Store, hit.Folder.CreatorId),
                ElementField.CreationDate => hit.Folder.Created,
                ElementField.ModifiedName => Items.UserName(Store, hit.Folder.ModifierId),
                ElementField.ModifiedDate => hit.Folder.Modified,
                _ => FieldValue(settings.Field.ToString(), hit.Folder.Fields.GetValueOrDefault(settings.Field.ToString())),
            };
            fields.Add(field);
        }
        return fields;
    }

    /// <summary>
    /// The page of the query's hits (Page from 0, PageSize; none given: every hit), with the total count and the time
    /// taken. Each hit has its name, breadcrumb, extension, format, the text around the found words and its fields.
    /// </summary>
    public SearchResult SearchFreeText(SearchQuery query)
    {
        var watch = Stopwatch.StartNew();
        lock (Store.Sync)
        {
            var hits = Search(query);
            var page = query.PageSize > 0 ? hits.Skip(Math.Max(query.Page, 0) * query.PageSize).Take(query.PageSize) : hits;
            var result = new SearchResult { TotalCount = hits.Count };
            foreach (var (hit, _) in page)
                result.Items.Add(new SearchResultItem
                {
                    Title = hit.Name,
                    ItemUri = hit.ItemUri,
                    Breadcrumb = string.Join("/", new[] { hit.Area.Name }.Concat(hit.Path.Select(f => f.Name)).Concat(hit.Document == null ? Array.Empty<string>() : new[] { hit.Name })),
                    FileExtension = hit.Document == null ? null : System.IO.Path.GetExtension(hit.Name),
                    ElementType = hit.Document == null ? hit.Folder.ElementType : null,
                    FormatId = hit.Folder.FormatId,
                    Highlight = HighlightOf(hit, query),
                    ExtraFields = ExtraFieldsOf(hit),
                });
            result.TotalTime = watch.ElapsedMilliseconds;
            return result;
        }
    }

    /// <summary>The formats of all hits of the query, each with its number of hits and the fields of its folders and/or documents.</summary>
    public List<SearchResultFormat> SearchFreeTextFormats(SearchQuery query)
    {
        lock (Store.Sync)
        {
            static TypeEnum typeOf(string field) =>
                field.Contains("Date", StringComparison.OrdinalIgnoreCase) ? TypeEnum.DateTime
                : field.StartsWith("Number", StringComparison.OrdinalIgnoreCase) || field is "Version" or "FileSize" ? TypeEnum.Decimal
                : TypeEnum.String;
            return Search(query).GroupBy(h => h.Hit.Folder.FormatId).Select(g =>
            {
                var stored = Store.FindFormat(g.Key) ?? new Format { Id = g.Key };
                var format = Formats.ToElementFormat(stored);
                var fields = new List<SearchResultField>();
                if (g.Any(h => h.Hit.Document == null))
                    fields.AddRange(format.ElementFieldViewSettings.Select(s => new SearchResultField
                    {
                        CommonName = s.CommonName, Caption = s.Caption, DataType = typeOf(s.Field.ToString()), Format = s.Format, ColumnWidth = s.ColumnWidth,
                        Visible = s.SearchVisible, Order = s.Order, FieldType = SearchResultFieldType.Folder,
                    }));
                if (g.Any(h => h.Hit.Document != null))
                    fields.AddRange(format.DocumentFieldViewSettings.Select(s => new SearchResultField
                    {
                        CommonName = s.CommonName, Caption = s.Caption, DataType = typeOf(s.Field.ToString()), Format = s.Format, ColumnWidth = s.ColumnWidth,
                        Visible = s.SearchVisible, Order = s.Order, FieldType = SearchResultFieldType.Document,
                    }));
                return new SearchResultFormat { FormatId = g.Key, Name = stored.Caption, Count = g.Count(), Fields = fields };
            }).ToList();
        }
    }

    /// <summary>
    /// Per field, the values the query's hits have in it with the number of hits having each value (most frequent
    /// first; at most PageSize values when given). Hits without a value in the field are not counted.
    /// </summary>
    public List<ResultBuckets> SearchTermsAggregation(SearchQuery query, List<NamedField> fields)
    {
        lock (Store.Sync)
        {
            var hits = Search(query);
            return (fields ?? new List<NamedField>()).Select(field =>
            {
                var buckets = hits.Select(h => Rows.Text(h.Hit.Properties.GetValueOrDefault(field.Name)))
                    .Where(v => v.Length > 0)
                    .GroupBy(v => v, StringComparer.OrdinalIgnoreCase)
                    .Select(g => new Bucket { Value = g.Key, Count = g.Count() })
                    .OrderByDescending(b => b.Count).ThenBy(b => b.Value, StringComparer.OrdinalIgnoreCase);
                return new ResultBuckets
                {
                    Name = field.Name, FieldType = field.FieldType,
                    Buckets = (query.PageSize > 0 ? buckets.Take(query.PageSize) : buckets).ToList(),
                };
            }).ToList();
        }
    }

    // ----- saved searches -----

    /// <summary>Keeps a search the caller ran: the same search again moves to the front. Answers its id.</summary>
    public int SaveSearchTermAsRecent(string term)
    {
        if (string.IsNullOrWhiteSpace(term))
            throw new SoapFault(cyroRelStatus.InvalidArgument, "No search term given.");
        lock (Store.Sync)
        {
            var saved = Store.SearchTerms.FirstOrDefault(t => t.UserId == UserId && !t.Favorite && t.Term == term);
            if (saved == null)
                Store.SearchTerms.Add(saved = new SearchTerm { Id = Store.NextId(), UserId = UserId, Term = term });
            saved.Created = DateTime.UtcNow;
            return saved.Id;
        }
    }

    /// <summary>Saves a search among the caller's favourites under a name (the same search again takes the new name). Answers its id.</summary>
    public int SaveSearchTermAsFavorite(string term, string name)
    {
        if (string.IsNullOrWhiteSpace(term))
            throw new SoapFault(cyroRelStatus.InvalidArgument, "No search term given.");
        lock (Store.Sync)
        {
            var saved = Store.SearchTerms.FirstOrDefault(t => t.UserId == UserId && t.Favorite && t.Term == term);
            if (saved == null)
                Store.SearchTerms.Add(saved = new SearchTerm { Id = Store.NextId(), UserId = UserId, Term = term, Favorite = true, Created = DateTime.UtcNow });
            saved.Name = name;
            return saved.Id;
        }
    }

    /// <summary>The caller's last searches, newest first (at most count).</summary>
    public List<RecentSearchItem> GetRecentSearchTerms(int count)
    {
        lock (Store.Sync)
            return Store.SearchTerms.Where(t => t.UserId == UserId && !t.Favorite).OrderByDescending(t => t.Created).Take(Math.Max(count, 0))
                .Select(t => new RecentSearchItem { ID = t.Id, SearchTerm = t.Term, CreatedOn = t.Created }).ToList();
    }

    /// <summary>The caller's favourite searches, newest first (at most count; null: all).</summary>
    public List<FavoriteSearchItem> GetFavoriteSearchTerms(int? count)
    {
        lock (Store.Sync)
            return Store.SearchTerms.Where(t => t.UserId == UserId && t.Favorite).OrderByDescending(t => t.Created).Take(count ?? int.MaxValue)
                .Select(t => new FavoriteSearchItem { ID = t.Id, SearchTerm = t.Term, CreatedOn = t.Created, Name = t.Name }).ToList();
    }

    /// <summary>Removes one of the caller's favourite searches; an id that is none of them is refused.</summary>
    public void RemoveSearchTermFromFavorites(int linkId)
    {
        lock (Store.Sync)
        {
            if (Store.SearchTerms.RemoveAll(t => t.Id == linkId && t.UserId == UserId && t.Favorite) == 0)
                throw new SoapFault(cyroRelStatus.NotFound, $"The caller has no favourite search {linkId}.");
        }
    }

    /// <summary>The view settings of the mail fields: the store holds no mailboxes, so there are none (as in Bundle_InitProvider).</summary>
    public List<MailFieldViewSettings> GetMailFieldViewSettings() => new();
}
