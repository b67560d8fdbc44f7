/*
 * Builds an array of ElementTypeVisual wrappers for the child types that a parent element type
 * allows. Each array is cached per parent, so later lookups for that parent return the same array.
 */
using System.Collections.Generic;
using System.Linq;
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;

namespace cyroRel.Common.WPF.Controls
{
	public static class ElementFormatHelper
	{
		private static readonly Dictionary<ElementType, ElementTypeVisual[]> _elementTypeVisualMap =
			new Dictionary<ElementType, ElementTypeVisual[]>();

		/// <summary>
		/// The element formats associated with a given parent element type.
		/// </summary>
		public static ElementTypeVisual[] GetElementTypeVisuals(ElementType? parentType = null)
		{
			// A null parent is read as Folder, so calls without an argument share Folder's cache
			// entry.
			var parent = parentType ?? ElementType.Folder;
			if (_elementTypeVisualMap.TryGetValue(parent, out var visuals))
				return visuals;

			visuals = HierarchyElement.AllowedChildTypes(parent)
				.Select(a => new ElementTypeVisual(a)).ToArray();
			return _elementTypeVisualMap[parent] = visuals;
		}
	}
}
