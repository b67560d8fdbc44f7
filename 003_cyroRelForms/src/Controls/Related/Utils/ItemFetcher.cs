/*
 * Loads documents, elements and element formats straight from an IHierarchyProvider, with no
 * caching. Each method awaits one provider call. If the call reports failure or yields a null
 * result, it shows a failure message box over the given window and returns null. Callers must
 * therefore handle null, and CachedItemFetcher stores that null as well.
 */
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Related.Utils
{
	public class ItemFetcher : IItemFetcher
	{
		private readonly IHierarchyProvider _hierarchyProvider;

		public ItemFetcher(IHierarchyProvider hierarchyProvider)
		{
			_hierarchyProvider = hierarchyProvider ?? throw new System.ArgumentNullException(nameof(hierarchyProvider));
		}

		public async Task<HierarchyDocument> GetDocument(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			var resultDoc = await _hierarchyProvider.Document_GetByItemUriAsync((string)documentItemURIorShortcut, false);
			if (resultDoc.IsFailure || resultDoc.Result == null)
			{
				CommonService.MessageBoxHelper.ShowFailure(window, $"Error loading document {documentItemURIorShortcut}. See logs for details.");
				return null;
			}
			return resultDoc.Result;
		}

		public async Task<HierarchyElement> GetShortCutElement(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			string itemUri = documentItemURIorShortcut.ShortItemUrl;
			var resultElem = await _hierarchyProvider.Element_GetAsync(itemUri);
			if (resultElem.IsFailure || resultElem.Result == null)
			{
				CommonService.MessageBoxHelper.ShowFailure(window, $"Error loading the shortcut element {itemUri}. See logs for details.");
				return null;
			}
			return resultElem.Result;
		}

		public async Task<HierarchyElement> GetOriginalElement(System.Windows.Window window, ItemURI documentItemURIorShortcut)
		{
			// A linked URI resolves to its link target; otherwise a clone is used, so clearing Eid
			// below never alters the caller's ItemURI in that branch.
			var original = documentItemURIorShortcut.HasLink ? documentItemURIorShortcut.GetLinkedItemUri() : documentItemURIorShortcut.Clone();
			// With Eid cleared, the string sent to the provider is built from a URI without Eid.
			original.Eid = null;
			var resultElem = await _hierarchyProvider.Element_GetAsync((string)original);
			if (resultElem.IsFailure || resultElem.Result == null)
			{
				CommonService.MessageBoxHelper.ShowFailure(window, $"Error loading the original element {original}. See logs for details.");
				return null;
			}
			return resultElem.Result;
		}

		public async Task<ElementFormat> GetElementFormat(System.Windows.Window window, int formatId)
		{
			var resultElemFormat = await _hierarchyProvider.ElementFormat_GetByIdAsync(formatId);
			if (resultElemFormat.IsFailure || resultElemFormat.Result == null)
			{
				// Format ids appear in the message with a '#' prefix; for example, format 7 shows
				// as #7.
				CommonService.MessageBoxHelper.ShowFailure(window, $"Error loading the element format #{formatId}. See logs for details.");
				return null;
			}
			return resultElemFormat.Result;
		}
	}
}
