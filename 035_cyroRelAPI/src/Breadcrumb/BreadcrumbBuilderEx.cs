/*
 * Builds a breadcrumb for an item URI through an IBreadcrumbProviderEx. BreadCrumb_GetExAsync
 * first reads the item itself through Me. When that read yields nothing, it climbs toward the
 * root, and the first readable ancestor becomes the breadcrumb, with the unreadable item attached
 * as a leaf that carries a localized message. The explicit interface method turns the provider's
 * result into a data-or-exception pair for that loop.
 */
namespace cyroRel.API.Breadcrumb
{
	using System;
	using System.Threading.Tasks;
	using Common;
	using Common.Breadcrumb;
	using Common.Resources;
	using Nornenia.Unify.CommonItemURI;
	using Nornenia.Unify.Common;

	public class BreadcrumbBuilderEx : IBreadcrumbBuilderEx, IIBreadcrumbBuilderExInternal
	{
		internal IBreadcrumbProviderEx Backend { get; }
		/// <summary>
		/// Every read in BreadCrumb_GetExAsync goes through Me rather than this, so another
		/// implementation passed to the internal constructor can take over the per-URI read; it
		/// defaults to this instance.
		/// </summary>
		internal IIBreadcrumbBuilderExInternal Me { get; }

		public BreadcrumbBuilderEx(IBreadcrumbProviderEx provider)
			: this(provider, null)
		{
		}

		internal BreadcrumbBuilderEx(IBreadcrumbProviderEx backend, IIBreadcrumbBuilderExInternal meForTest)
		{
			Backend = backend ?? throw new ArgumentNullException(nameof(backend));
			Me = meForTest ?? this;
		}

		public async Task<BreadCrumb_GetExResult> BreadCrumb_GetExAsync(string itemUri, string webDavName, BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN)
		{
			(BreadcrumbData content, Exception parentReadException) readParent = await Me.BreadCrumb_GetDataExAsync(itemUri, true);

			BreadcrumbData parentData = readParent.content;
			Exception exception = readParent.parentReadException;

			if (parentData != null)
			{
				return new BreadCrumb_GetExResult(parentData, parentNotFound: false);
			}

			bool parentNotFound = false;
			ItemURI toRead = new ItemURI(itemUri);
			bool isDocument = toRead.HasEid;

			while (parentData == null)
			{
				// A URI with an Eid first steps to the same URI with the Eid cleared, and later
				// steps use Parent; for example, a document's first ancestor read is its own
				// container.
				var parentUri = toRead.HasEid ? new ItemURI((string) toRead) {Eid = null} : (ItemURI) toRead.Parent;
				toRead = parentUri;
				readParent = await Me.BreadCrumb_GetDataExAsync((string) parentUri, true);
				parentData = readParent.content;
				exception = readParent.parentReadException;
				if (parentData != null)
				{
					string format = isDocument
						? Localization.CannotMoveReasonsWindow_CannotReadDocumentFormat
						: Localization.CannotMoveReasonsWindow_CannotReadElementFormat;

					string formattedForElement = string.Format(format, webDavName);

					BreadcrumbData crumb = BreadcrumbData.New(
						parentData.Text,
						parentData.ItemUri,
						parentData.Error,
						BreadcrumbData.NewLeaf(itemUri, webDavName, formattedForElement, isDeleted),
						parentData.SiteType);

					return new BreadCrumb_GetExResult(crumb, parentNotFound);
				}

				// Stays false only when the very first ancestor read succeeds, so the result shows
				// whether more than one level had to be skipped.
				parentNotFound = true;

				// The walk ends once a URI with an empty hierarchy path has been tried and failed.
				if (String.IsNullOrEmpty(parentUri.HierarchyPath))
					break;
			}

			// Only the exception from the last read is rethrown, because each loop pass overwrites
			// the earlier one.
			if (exception != null)
				throw exception;

			return new BreadCrumb_GetExResult(null, true);
		}


		async Task<(BreadcrumbData result, Exception ex)> IIBreadcrumbBuilderExInternal.BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails)
		{
			HierarchyProviderResult<BreadcrumbData> readParent = await Backend.BreadCrumb_GetDataExAsync(itemUri, includeDeletedDetails);

			// A failure becomes (null, exception) and an empty result becomes (null, null), so the
			// caller treats both as not found but can keep the exception to rethrow.
			if (readParent.IsFailure)
				return (null, readParent.Exception);

			if (readParent.Result == null)
				return (null, null);

			return (readParent.Result, null);
		}
	}
}
