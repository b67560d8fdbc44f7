/*
 * Immutable pair of a relation type and a non-null ItemURI, stored in lists by the relation
 * caches.
 */
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Related.Utils
{
	public class RelationsHelperResult
	{
		public RelationType RelationType { get; }

		public ItemURI ItemURI { get; }

		public RelationsHelperResult(RelationType relationType, ItemURI itemURI)
		{
			this.ItemURI = itemURI ?? throw new System.ArgumentNullException(nameof(itemURI));
			this.RelationType = relationType;
		}

		public override string ToString()
		{
			// Prints as (RelationType ItemURI), which is what the cache debug logs show.
			return $"({RelationType} {ItemURI})";
		}

	}
}
