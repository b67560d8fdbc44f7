/*
 * Maps a shorthand of one to four values onto four side sub-properties in top, right, bottom, left
 * order, and folds those four back into one declaration. GetSubDeclarations fills in any missing
 * sides by repeating the given values, the way box shorthands work. TryMergeSubProperties does the
 * reverse on a StyleDeclarationBlock: it replaces the four longhand declarations with one
 * shorthand declaration placed where the earliest of them stood. Both methods rely on
 * SubProperties holding the four sides at indexes 0 to 3, in the order the constructor received
 * them.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Values;


namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	/// <summary>
	/// A shorthand property with a single value to specify in Top-Right-Bottom-Left order 
	/// (or by a minimum of 1 value through a maximum of 4 values in the MSDN value description syntax)(e.g.: border-width)
	/// where each side has 1 sub-property
	/// </summary>
	internal sealed class FourSidesPropertyDefinition : ShorthandPropertyDefinitionBase
	{
		public FourSidesPropertyDefinition( string name, PropertyDefinitionBase topProperty, PropertyDefinitionBase rightProperty, PropertyDefinitionBase bottomProperty, PropertyDefinitionBase leftProperty )
			: base( name, topProperty, rightProperty, bottomProperty, leftProperty )
		{
		}

		protected override IEnumerable<KeyValuePair<PropertyDefinitionBase, object>> GetSubDeclarations( object value, bool isValueRaw )
		{
			// A single value may arrive unwrapped; wrapping it lets the length switch below treat
			// both forms alike.
			var values = value as object[];
			if ( values == null ) values = new[] { value };

			// A DORMELIA-wide keyword is only allowed as the sole value; mixed with others, nothing is
			// produced.
			if ( 1 != values.Length )
			{
				for ( int i = 0; i < values.Length; i++ )
				{
					if (DORMELIAUtilities.IsDORMELIAWideValue(values[i], true))
					{
						yield break;
					}
				}
			}

			var topProperty = SubProperties[ 0 ];
			var rightProperty = SubProperties[ 1 ];
			var bottomProperty = SubProperties[ 2 ];
			var leftProperty = SubProperties[ 3 ];

			object topPropertyValue, rightPropertyValue, bottomPropertyValue, leftPropertyValue;

			switch ( values.Length )
			{
				case 1: leftPropertyValue = bottomPropertyValue = rightPropertyValue = topPropertyValue = values[ 0 ]; break;
				// Two values: for "1px 2px", top and bottom get 1px and right and left get 2px.
				case 2: bottomPropertyValue = topPropertyValue = values[ 0 ]; leftPropertyValue = rightPropertyValue = values[ 1 ]; break;
				// Three values: for "a b c", top is a, left and right are b, and bottom is c.
				case 3: topPropertyValue = values[ 0 ]; leftPropertyValue = rightPropertyValue = values[ 1 ]; bottomPropertyValue = values[ 2 ]; break;
				case 4: topPropertyValue = values[ 0 ]; rightPropertyValue = values[ 1 ]; bottomPropertyValue = values[ 2 ]; leftPropertyValue = values[ 3 ]; break;
				// Zero values or more than four produce no sub-declarations at all.
				default: yield break;
			}

			yield return new KeyValuePair<PropertyDefinitionBase, object>( topProperty, topPropertyValue );
			yield return new KeyValuePair<PropertyDefinitionBase, object>( rightProperty, rightPropertyValue );
			yield return new KeyValuePair<PropertyDefinitionBase, object>( bottomProperty, bottomPropertyValue );
			yield return new KeyValuePair<PropertyDefinitionBase, object>( leftProperty, leftPropertyValue );
		}

		public override StyleDeclaration TryMergeSubProperties( DORMELIACascader cascader, StyleDeclarationBlock style, DORMELIAComputedStyleBase computedStyle )
		{
			// All four sides must be declared in this block; if any is missing, the block is left
			// unchanged and null is returned.
			int topIndex = style.IndexOf( SubProperties[ 0 ].Name );
			if ( topIndex < 0 ) return null;
			int rightIndex = style.IndexOf( SubProperties[ 1 ].Name );
			if ( rightIndex < 0 ) return null;
			int bottomIndex = style.IndexOf( SubProperties[ 2 ].Name );
			if ( bottomIndex < 0 ) return null;
			int leftIndex = style.IndexOf( SubProperties[ 3 ].Name );
			if ( leftIndex < 0 ) return null;

			var topStyle = style[ topIndex ];
			var rightStyle = style[ rightIndex ];
			var bottomStyle = style[ bottomIndex ];
			var leftStyle = style[ leftIndex ];

			// A shorthand carries one importance flag, so sides with mixed !important cannot be
			// merged.
			if ( topStyle.IsImportant != rightStyle.IsImportant
				|| topStyle.IsImportant != bottomStyle.IsImportant
				|| topStyle.IsImportant != leftStyle.IsImportant )
			{
				return null;
			}

			// The merged form uses at most three values, and in each of those forms left equals
			// right, so blocks where they differ stay unmerged.
			if ( !DORMELIAValueEqualityComparer.Instance.Equals( leftStyle.Value, rightStyle.Value ) ) return null;

			object newValue;
			// For top=1, right=2, bottom=1, left=2 the result is {1, 2}; if all four are 1 it is
			// just 1; if bottom is 3 instead it is {1, 2, 3}.
			if ( DORMELIAValueEqualityComparer.Instance.Equals( topStyle.Value, bottomStyle.Value ) )
			{
				if ( DORMELIAValueEqualityComparer.Instance.Equals( topStyle.Value, leftStyle.Value ) )
				{
					newValue = topStyle.Value;
				}
				else
				{
					newValue = new[] { topStyle.Value, leftStyle.Value };
				}
			}
			else
			{
				newValue = new[] { topStyle.Value, leftStyle.Value, bottomStyle.Value };
			}

			// Only entries at or after the earliest side are removed, so this position is still
			// valid for the insert after the removals.
			int insertIndex = Math.Min( topIndex, Math.Min( leftIndex, Math.Min( bottomIndex, rightIndex ) ) );
			style.Remove( SubProperties[ 0 ].Name );
			style.Remove( SubProperties[ 1 ].Name );
			style.Remove( SubProperties[ 2 ].Name );
			style.Remove( SubProperties[ 3 ].Name );

			var result = new StyleDeclaration( Name, newValue, topStyle.IsImportant );
			style.Insert( insertIndex, result );
			return result;
		}
	}
}
