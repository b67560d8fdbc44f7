/*
 * Tracks which kind of item last had focus, and publishes LastFocusedChangedEvent through the
 * shared event aggregator only when that kind changes. Each setter replaces the whole
 * LastFocusedData snapshot.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using cyroRel.API;
using cyroRel.Utils;
using JetBrains.Annotations;
using Prism.Events;

namespace cyroRel.Forms
{
	[DebuggerDisplay("{Item}")]
	public class LastFocusedItem
	{
		private LastFocusedData Item { get; set; }


		public LastFocusedItem()
		{
			Item = new LastFocusedData(LastFocused.Element, null, null);
		}


		private void Update(LastFocused lastFocused = LastFocused.Element, [CanBeNull] string elementItemUri = null, [CanBeNull] ICollection<string> documentItemUris = null)
		{
			// Compared before Item is replaced, so Element to Element with a new URI publishes
			// nothing.
			bool sameType = Item.LastFocused == lastFocused;
			Item = new LastFocusedData(lastFocused, elementItemUri, documentItemUris);
			if (!sameType)
				EventAggregatorService.Instance.EventAggregator.GetEvent<LastFocusedChangedEvent>().Publish(Item);
		}


		public LastFocused LastFocused => Item.LastFocused;


		public void SetDocumentItemUris(ICollection<string> documentItemUris)
		{
			if (documentItemUris?.Any() == true)
			{
				if (documentItemUris.Count == 1)
				{
					// The current element URI is carried over so a later empty document list can
					// fall back to it.
					Update(LastFocused.OneDocument, Item.ElementItemUri, documentItemUris);
					return;
				}
				else if (documentItemUris.Count > 1)
				{
					Update(LastFocused.MultipleDocuments, Item.ElementItemUri, documentItemUris);
					return;
				}
			}
			
			// A null or empty list reuses the stored element URI, which gives Element if one is
			// known and None otherwise.
			SetElementItemUri(Item.ElementItemUri);
		}


		public void SetElementItemUri(string itemUri)
		{
			if (!string.IsNullOrEmpty(itemUri))
				Update(LastFocused.Element, itemUri);
			else
				Update(LastFocused.None);
		}
	}
}
