/*
 * Caches the four relation searches of another relations helper, each in its own string-keyed
 * dictionary, via BaseCache.GetOrFetch. Each method turns its arguments into a string key. On a
 * miss it calls Parent with the original arguments, because the lambdas ignore the key they
 * receive. Clear and Dispose empty all four maps.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;
using static Nornenia.Unify.Common.NorneniaStopWatch;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Forms.Controls.Related.Utils
{
	public class CachedRelationsHelper : BaseCache, IRelationsHelper
	{
		private readonly Dictionary<string, List<RelationsHelperResult>> _searchFromLinksMap = new Dictionary<string, List<RelationsHelperResult>>();
		private readonly Dictionary<string, List<RelationsHelperResult>> _searchToLinksMap = new Dictionary<string, List<RelationsHelperResult>>();
		private readonly Dictionary<string, List<RelationsHelperResult>> _searchHashRelationsMap = new Dictionary<string, List<RelationsHelperResult>>();
		private readonly Dictionary<string, List<RelationsHelperResult>> _searchRelHashRelationsMap = new Dictionary<string, List<RelationsHelperResult>>();

		private static readonly ILogger __log = Log.ForContext<CachedRelationsHelper>();
		private static readonly SwLog __swLog = new SwLog(typeof(CachedRelationsHelper).FullName);
		protected override ILogger _log => __log;
		protected override SwLog _swLog => __swLog;

		public IRelationsHelper Parent { get; }

		public CachedRelationsHelper(IRelationsHelper parent)
		{
			Parent = parent ?? throw new System.ArgumentNullException(nameof(parent));
		}

		public override void Clear()
		{
			_searchFromLinksMap.Clear();
			_searchToLinksMap.Clear();
			_searchHashRelationsMap.Clear();
			_searchRelHashRelationsMap.Clear();
		}


		public Task<List<RelationsHelperResult>> SearchFromLinks(ItemURI documentItemURIorShortcut)
		{
			// The key here comes from ToStringEx, while SearchToLinks uses the explicit string
			// conversion; each map only ever sees its own form.
			return GetOrFetch(documentItemURIorShortcut.ToStringEx(), _searchFromLinksMap, async _ => await Parent.SearchFromLinks(documentItemURIorShortcut));
		}

		public Task<List<RelationsHelperResult>> SearchToLinks(ItemURI documentItemURIorShortcut)
		{
			return GetOrFetch((string)documentItemURIorShortcut, _searchToLinksMap, async _ => await Parent.SearchToLinks(documentItemURIorShortcut));
		}

		public Task<List<RelationsHelperResult>> SearchHashRelations(string documentHash)
		{
			// The hash itself is the key; a null hash makes the dictionary lookup throw
			// ArgumentNullException.
			return GetOrFetch(documentHash, _searchHashRelationsMap, async _ => await Parent.SearchHashRelations(documentHash));
		}

		public Task<List<RelationsHelperResult>> SearchRelHashRelations(HierarchyDocument doc, HierarchyElement element)
		{
			// The key joins both URIs with a space. For example, document "D" and element "E" give
			// "D E", so one document paired with different elements gets separate entries.
			return GetOrFetch((doc?.ItemUri).ToStringEx() + " " + (element?.ItemUri).ToStringEx(), _searchRelHashRelationsMap, async _ => await Parent.SearchRelHashRelations(doc, element));

		}

	}
}
