/*
 * Get-only snapshot of what last had focus: its kind, one element URI and the document URIs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.Utils;
using JetBrains.Annotations;
using Prism.Events;

namespace cyroRel.Forms
{
	[DebuggerDisplay("{LastFocused}, e:{ElementItemUri}, d:{DocumentItemUris}")]
	public class LastFocusedData
	{
		public LastFocused LastFocused { get; }
		public string ElementItemUri { get; }
		public IReadOnlyCollection<string> DocumentItemUris { get; }


		public LastFocusedData(LastFocused lastFocused, string elementItemUri, [CanBeNull] ICollection<string> documentItemUris)
		{
			LastFocused = lastFocused;
			ElementItemUri = elementItemUri;
			// documentItemUris may be null; the extension helper deals with that case, and the
			// property exposes the result only as a read-only collection.
			DocumentItemUris = documentItemUris.ToReadOnlyCollectionOrDefault();
		}
	}
}
