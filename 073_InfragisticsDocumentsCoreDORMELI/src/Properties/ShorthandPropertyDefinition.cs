/*
 * Turns one shorthand value into declarations for its sub-properties, and folds a block's separate
 * sub-property declarations back into one shorthand declaration. Expansion matches values to
 * sub-properties left to right and fills unmatched ones with "initial". When order is optional, it
 * retries permutations of the values until one ordering fits. Merging first checks, using
 * per-thread scratch collections, that the block's declarations can be written as the shorthand.
 * It then removes them and inserts the shorthand at the earliest removed position. Required
 * sub-properties and dependent pairs, set fluently after construction, constrain both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Values;

namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	/// <summary>
	/// A property that represents a set of sub properties that can be set in a certain order or in any order.
	/// </summary>
	internal class ShorthandPropertyDefinition : ShorthandPropertyDefinitionBase
	{
		#region Base class overrides

		/// <summary>
		/// A lone DORMELIA-wide keyword is copied to every sub-property. Otherwise values are matched in
		/// order, and when order is optional each permutation is tried until one fits.
		/// </summary>
		protected override IEnumerable<KeyValuePair<PropertyDefinitionBase, object>> GetSubDeclarations( object value, bool isValueRaw )
		{
			// A non-array value is treated as a one-item list, so scalar and multi-value
			// shorthands share the path below.
			var values = value as object[];
			if ( values == null ) values = new[] { value };

			if ( 0 == values.Length ) yield break;

			if ( 1 == values.Length )
			{
				var onlyValue = values[ 0 ];
				// A lone keyword of this kind goes unchanged to each sub-property, e.g. three
				// sub-properties yield three pairs that all hold it.
				if ( DORMELIAUtilities.IsDORMELIAWideValue( onlyValue, true ) )
				{
					for ( int i = 0; i < SubProperties.Length; i++ )
					{
						yield return new KeyValuePair<PropertyDefinitionBase, object>( SubProperties[ i ], onlyValue );
					}

					yield break;
				}
			}
			else
			{
				// When such a keyword appears among several values, the shorthand yields no
				// sub-declarations at all.
				for ( int i = 0; i < values.Length; i++ )
				{
					if ( DORMELIAUtilities.IsDORMELIAWideValue( values[ i ], true ) )
					{
						yield break;
					}
				}
			}

			// ExpandValues returns null when the values cannot be assigned in this order, and that
			// null is what triggers the permutation retry below.
			var subDeclarationValues = this.ExpandValues( values, isValueRaw );
			if ( subDeclarationValues != null )
			{
				foreach ( var keyValuePair in subDeclarationValues )
				{
					yield return keyValuePair;
				}
			}
			else if ( !this._isOrderRequired && 1 < values.Length )
			{
				// Only the first permutation that expands is used, and nothing is yielded if none
				// fits; this can cost up to n! expansions, e.g. 24 for four values.
				foreach ( var permutation in PermuteValues( values ) )
				{
					subDeclarationValues = this.ExpandValues( permutation.ToArray(), isValueRaw );
					if ( subDeclarationValues != null )
					{
						foreach ( var keyValuePair in subDeclarationValues )
						{
							yield return keyValuePair;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Yields each of the n! orderings by inserting items one at a time at positions chosen by
		/// p mod m. Aggregate needs at least one element, so a single item throws; that case never
		/// reaches here because the caller only permutes two or more values.
		/// </summary>
		private static IEnumerable<IEnumerable<T>> PermuteValues<T>( IEnumerable<T> items )
		{
			// Range(2, n-1).Aggregate multiplies 2..n to give n!, e.g. 2*3 = 6 for three items.
			// Trace for p = 1 with items a, b, c: mods = [1%2, 1%3] = [1, 1]. Starting from [a], b
			// is inserted at 1 to give [a, b], then c is inserted at 1 to give [a, c, b].
			return from p in Enumerable.Range( 0, Enumerable.Range( 2, items.Count() - 1 ).Aggregate( ( a, b ) => a * b ) )
				   let mods = ( from m in Enumerable.Range( 2, items.Count() - 1 )
								select p % m ).ToArray()
				   select mods.Aggregate( items.Take( 1 ).ToArray(), ( s, i ) => s.Take( i ).Concat( items.Skip( s.Length ).Take( 1 ) ).Concat( s.Skip( i ) ).ToArray() );
		}

		#endregion // Base class overrides

		#region Member Variables

		/// <summary>
		/// When false, GetSubDeclarations may reorder the values to find an assignment that
		/// expands.
		/// </summary>
		private readonly bool _isOrderRequired;

		/// <summary>
		/// Each pair is stored in both directions so either member can look up its partner.
		/// </summary>
		private readonly Dictionary<PropertyDefinitionBase, PropertyDefinitionBase> _dependentPropertyPairs;

		/// <summary>
		/// Per-thread scratch set reused across calls of CanMergeSubProperties; ThreadStatic keeps
		/// merges on different threads from sharing it.
		/// </summary>
		[ThreadStatic]
		private static HashSet<PropertyDefinitionBase> _pendingDependentPropertiesInMerge;

		/// <summary>
		/// Sub-properties without a declaration that were seen since the last declared one; emptied
		/// whenever a declared value has been checked against them.
		/// </summary>
		[ThreadStatic]
		private static List<SinglePropertyDefinitionBase> _skippedSubPropertiesInMerge;

		/// <summary>
		/// A required sub-property makes expansion fail when it gets no value, and makes merging
		/// fail when it is absent from the block.
		/// </summary>
		private readonly HashSet<PropertyDefinitionBase> _requiredProperties;

		#endregion // Member Variables

		#region Constructors

		/// <summary>
		/// Defaults to expansion in the given order only.
		/// </summary>
		public ShorthandPropertyDefinition( string name, params PropertyDefinitionBase[] subProperties )
			: this( name, true, subProperties )
		{
		}

		public ShorthandPropertyDefinition( string name, bool isOrderRequired, params PropertyDefinitionBase[] subProperties )
			: base( name, subProperties )
		{
			this._isOrderRequired = isOrderRequired;

			this._dependentPropertyPairs = new Dictionary<PropertyDefinitionBase, PropertyDefinitionBase>();
			this._requiredProperties = new HashSet<PropertyDefinitionBase>();
		}

		#endregion // Constructors

		#region Public Methods

		/// <summary>
		/// Indicates the sub-properties that must absolutely be defined when specifying the shorthand value
		/// </summary>
		/// <returns>A reference to this instance of ShorthandPropertyDefinition</returns>
		public ShorthandPropertyDefinition SetRequiredProperties( params PropertyDefinitionBase[] requiredProperties )
		{
			this._requiredProperties.UnionWith( requiredProperties );
			return this;
		}

		/// <summary>
		/// Indicates the sub-properties that must absolutely either be defined together 
		///  or omitted together when specifying the shorthand value
		/// </summary>
		/// <param name="property1">One of sub-properties that must be defined or undefined together with property2</param>
		/// <param name="property2">The other sub-property that must be defined or undefined together with property1</param>
		/// <returns>A reference to this instance of ShorthandPropertyDefinition</returns>
		public ShorthandPropertyDefinition SetDependentPropertyPair( PropertyDefinitionBase property1, PropertyDefinitionBase property2 )
		{
			// Dictionary.Add throws if either property is already paired, so a property can belong
			// to only one pair, and pairing a property with itself throws on the second Add.
			this._dependentPropertyPairs.Add( property1, property2 );
			this._dependentPropertyPairs.Add( property2, property1 );
			return this;
		}

		#endregion // Public Methods

		#region Private methods

		/// <summary>
		/// Greedy assignment. With sub-properties A, B, C and values [x, y]: if A accepts x, the
		/// cursor moves to y; if B rejects y, B gets "initial"; C then takes y as the one leftover.
		/// values must be non-empty because values[0] is read first.
		/// </summary>
		private List<KeyValuePair<PropertyDefinitionBase, object>> ExpandValues( object[] values, bool areValuesRaw )
		{
			var result = new List<KeyValuePair<PropertyDefinitionBase, object>>();
			HashSet<PropertyDefinitionBase> dependentPropertiesToBeDefined = null;

			int index = 0;
			object value = values[ index ];

			for ( int i = 0; i < SubProperties.Length - 1; i++ )
			{
				var property = SubProperties[ i ];
				// The literal "initial" is never matched, so once values run out the cursor stays
				// on it and each later non-last property falls to the else branch.
				if ( !"initial".Equals( value ) && ( areValuesRaw ? property.CanParseSingleValue( value ) : property.CanConvertSingleValueToDORMELIAValue( value ) ) )
				{
					if ( this._dependentPropertyPairs.ContainsKey( property ) )
					{
						if ( dependentPropertiesToBeDefined == null )
							dependentPropertiesToBeDefined = new HashSet<PropertyDefinitionBase>();

						dependentPropertiesToBeDefined.Add( property );
					}

					result.Add( new KeyValuePair<PropertyDefinitionBase, object>( property, value ) );
					if ( ++index < values.Length )
					{
						value = values[ index ];
					}
					else
					{
						// The remaining properties, which typically should have default values, will get assigned 'initial'.
						value = "initial";
					}
				}
				else
				{
					// A required property that the current value does not fit fails the whole
					// expansion.
					if ( this._requiredProperties.Contains( property ) )
						return null;

					result.Add( new KeyValuePair<PropertyDefinitionBase, object>( property, "initial" ) );
				}
			}

			var lastProperty = SubProperties[ SubProperties.Length - 1 ];
			// The last sub-property absorbs every value not consumed above: one leftover is passed
			// alone, and several are passed as an array, e.g. three leftovers become a
			// three-element array.
			int remainingCount = values.Length - index;
			if ( 0 < remainingCount )
			{
				object remainingValue;
				if ( 1 == remainingCount )
					remainingValue = values[ index ];
				else
				{
					var trailingValues = new object[ remainingCount ];
					Array.Copy( values, index, trailingValues, 0, remainingCount );
					remainingValue = trailingValues;
				}

				if ( areValuesRaw ? lastProperty.CanParseSingleValue( remainingValue ) : lastProperty.CanConvertSingleValueToDORMELIAValue( remainingValue ) )
				{
					if ( this._dependentPropertyPairs.ContainsKey( lastProperty ) )
					{
						if ( dependentPropertiesToBeDefined == null )
							dependentPropertiesToBeDefined = new HashSet<PropertyDefinitionBase>();

						dependentPropertiesToBeDefined.Add( lastProperty );
					}

					result.Add( new KeyValuePair<PropertyDefinitionBase, object>( lastProperty, remainingValue ) );
				}
				else
				{
					// Leftover values that the last property rejects fail the expansion rather
					// than being dropped.
					return null;
				}
			}
			else
			{
				if ( this._requiredProperties.Contains( lastProperty ) )
					return null;

				result.Add( new KeyValuePair<PropertyDefinitionBase, object>( lastProperty, "initial" ) );
			}

			// Each defined member of a pair needs its partner defined too; with pair (A, B),
			// defining only A returns null.
			if ( dependentPropertiesToBeDefined != null )
			{
				foreach ( var dependentProperty in dependentPropertiesToBeDefined )
				{
					if ( !dependentPropertiesToBeDefined.Contains( this._dependentPropertyPairs[ dependentProperty ] ) )
						return null;
				}
			}

			return result;
		}

		#endregion // Private methods

		#region Public Methods

		public override StyleDeclaration TryMergeSubProperties( DORMELIACascader cascader, StyleDeclarationBlock style, DORMELIAComputedStyleBase computedStyle )
		{
			// On a failed check the block is left untouched and null is returned; otherwise the
			// sub-declarations are replaced in the block.
			if ( !this.CanMergeSubProperties( cascader, style, computedStyle ) ) return null;

			return this.MergeSubPropertyValues( cascader, style );
		}

		#endregion // Public Methods

		#region Private Methods

		private bool CanMergeSubProperties( DORMELIACascader cascader, StyleDeclarationBlock style, DORMELIAComputedStyleBase computedStyle )
		{
			// Reset on entry because an earlier call may have returned early and left entries
			// behind.
			if ( _pendingDependentPropertiesInMerge == null )
			{
				_pendingDependentPropertiesInMerge = new HashSet<PropertyDefinitionBase>();
			}
			else
			{
				_pendingDependentPropertiesInMerge.Clear();
			}

			if ( _skippedSubPropertiesInMerge == null )
			{
				_skippedSubPropertiesInMerge = new List<SinglePropertyDefinitionBase>();
			}
			else
			{
				_skippedSubPropertiesInMerge.Clear();
			}

			// Null until the first declaration is seen; after that, every declaration must carry
			// the same importance flag.
			bool? hasImportant = null;
			foreach ( var subProperty in SubProperties )
			{
				// Skip delimiter placeholder
				if ( subProperty is DelimiterPlaceholderProperty ) continue;

				// Get declaration and important
				var declaration = style[ subProperty.Name ];

				object declaredValue;
				if ( declaration == null )
				{
					// An absent sub-property can be left out of the shorthand only if it is not
					// required, is a non-inherited single property, and its computed value is
					// unset or equals its computed initial value, because expansion would reset it
					// to "initial".
					if ( _requiredProperties.Contains( subProperty ) ) return false;

					var singleProperty = subProperty as SinglePropertyDefinitionBase;
					if ( singleProperty == null || singleProperty.IsInherited ) return false;

					var initialValue = singleProperty.GetComputedInitialValue( cascader );
					var currentComputedValue = computedStyle != null ? computedStyle.GetValue( singleProperty.Name ) : null;
					if ( currentComputedValue != null && !DORMELIAValueEqualityComparer.Instance.Equals( currentComputedValue, initialValue ) ) return false;

					_skippedSubPropertiesInMerge.Add( singleProperty );
					declaredValue = "initial";
				}
				else
				{
					// Check skipped sub properties to ensure there are no unknown values.
					for ( int j = 0; j < _skippedSubPropertiesInMerge.Count; j++ )
					{
						// If an omitted earlier sub-property could parse this value, greedy
						// expansion could assign the value to that earlier slot, so the merge is
						// refused.
						if ( _skippedSubPropertiesInMerge[ j ].CanParseSingleValue( declaration.Value ) ) return false;
					}

					_skippedSubPropertiesInMerge.Clear();

					if ( !hasImportant.HasValue )
						hasImportant = declaration.IsImportant;
					else if ( hasImportant != declaration.IsImportant )
						return false;

					declaredValue = declaration.Value;
				}

				// Multi-value declarations are accepted only for FontFamily;
				// MergeSubPropertyValues spreads such an array and stops there.
				if ( declaredValue is object[]
					&& subProperty != DORMELIAPropertyTable.FontFamily )
				{
					return false;
				}

				// Check pending sub properties to see if any dependent pairs are mismatched.
				PropertyDefinitionBase matchedProperty;
				// The first member of a pair to be visited records its partner as pending, and
				// visiting the partner removes it. A partner that is a delimiter placeholder is
				// never recorded, since placeholders are skipped above.
				if ( !_pendingDependentPropertiesInMerge.Remove( subProperty )
					&& _dependentPropertyPairs.TryGetValue( subProperty, out matchedProperty )
					&& !( matchedProperty is DelimiterPlaceholderProperty ) )
				{
					_pendingDependentPropertiesInMerge.Add( matchedProperty );
				}
			}

			// Any entry left pending is a partner that was never visited, which refuses the merge;
			// both sets are emptied before returning true or false here.
			var resultValue = _pendingDependentPropertiesInMerge.Count == 0;
			_pendingDependentPropertiesInMerge.Clear();
			_skippedSubPropertiesInMerge.Clear();
			return resultValue;
		}

		private StyleDeclaration MergeSubPropertyValues( DORMELIACascader cascader, StyleDeclarationBlock style )
		{
			var mergedSubValues = new List<object>();
			// Tracks the lowest index of a removed declaration; a removal shifts only later
			// entries, so this stays the right insertion point.
			int insertIndex = int.MaxValue;
			bool isImportant = false;
			for ( int i = 0; i < SubProperties.Length; i++ )
			{
				var property = SubProperties[ i ];

				// A placeholder contributes its own name as a literal value. With sub-properties
				// A, a placeholder named "/" paired with B, and B, the values become [a, "/", b]
				// when B is declared and [a] when it is not.
				if ( property is DelimiterPlaceholderProperty )
				{
					PropertyDefinitionBase dependentProperty;
					if ( !_dependentPropertyPairs.TryGetValue( property, out dependentProperty )
						|| style[ dependentProperty.Name ] != null )
					{
						mergedSubValues.Add( property.Name );
					}

					continue;
				}

				int propertyIndex = style.IndexOf( property.Name );
				// Absent sub-properties are simply omitted, and expansion gives them "initial".
				if ( propertyIndex < 0 ) continue;

				var declaration = style[ propertyIndex ];
				// When reached through TryMergeSubProperties, all declarations share one flag, so
				// keeping the last one is enough.
				isImportant = declaration.IsImportant;
				insertIndex = Math.Min( insertIndex, propertyIndex );
				style.RemoveAt( propertyIndex );
				var values = declaration.Value as object[];
				if ( values != null )
				{
					mergedSubValues.AddRange( values );
					// An array value is spread into the result and ends the loop, so later
					// sub-properties are neither collected nor removed from the block.
					break;
				}
				mergedSubValues.Add( declaration.Value );
			}

			if ( mergedSubValues.Count == 0 ) return null;

			var declarationResult = new StyleDeclaration( Name, mergedSubValues.ToArray(), isImportant );

			style.Insert( insertIndex, declarationResult );
			return declarationResult;
		}

		#endregion // Private Methods
	}
}
