/*
 * Sends a shorthand declaration on to its sub-properties. Both entry points ask the derived
 * GetSubDeclarations for property/value pairs and hand each value to its sub-property: raw values
 * go to the cascader's declaration list, and already-converted values go onto a style block. The
 * constructor links each sub-property back to this shorthand, so membership is fixed when the
 * shorthand is built. A single value is accepted if any sub-property accepts it. Derived classes
 * can override TryMergeSubProperties to fold longhand declarations back into the shorthand.
 */
using System.Collections.Generic;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Selectors;

namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	/// <summary>
	/// Base class for a property that represents a set of sub properties 
	/// (or a set of values that all sub properties can map to). For example, 
	/// the border shorthand property from DORMELIA whose values model the
	/// one for the border-width, border-sytle and border-color properties.
	/// </summary>
	internal abstract class ShorthandPropertyDefinitionBase : PropertyDefinitionBase
	{
		#region Public Member Variables

        /// <summary>
        /// Gets the sub-properties.
        /// </summary>
        /// <value>
        /// The sub-properties.
        /// </value>
		public readonly PropertyDefinitionBase[] SubProperties;

		#endregion // Public Member Variables

		#region Private Methods/Properties

		protected abstract IEnumerable<KeyValuePair<PropertyDefinitionBase, object>> GetSubDeclarations( object value, bool isValueRaw );

		#endregion // Private Methods/Properties

		#region Base class overrides

		/// <summary>
		/// Because this is sealed, derived shorthands change only GetSubDeclarations; the true flag
		/// marks the input as raw parse output.
		/// </summary>
		public sealed override void AddDeclaredValues( List<DORMELIACascader.DeclarationInfo> declarations, object valueRaw, DeclarationOrigin origin, SelectorSpecificity specificity, int scopeLevel )
		{
			var subValues = this.GetSubDeclarations( valueRaw, true );
			foreach ( var subDeclaration in subValues )
			{
				// A sub-property can itself be a shorthand, in which case the expansion recurses.
				subDeclaration.Key.AddDeclaredValues( declarations, subDeclaration.Value, origin, specificity, scopeLevel );
			}
		}

		protected sealed override void AddDeclaredValuesOnStyleAttributeCore( StyleDeclarationBlock style, object declaredValue, bool isImportant )
		{
			var subValues = this.GetSubDeclarations( declaredValue, false );
			foreach ( var subDeclaration in subValues )
			{
				subDeclaration.Key.AddDeclaredValuesOnStyle( style, subDeclaration.Value, isImportant );
			}
		}

		public override bool CanConvertSingleValueToDORMELIAValue( object declaredValue )
		{
			// Arrays are rejected because these checks test one value at a time against each
			// sub-property in turn.
			if ( declaredValue is object[] ) return false;

			for ( int i = 0; i < this.SubProperties.Length; i++ )
				if ( this.SubProperties[ i ].CanConvertSingleValueToDORMELIAValue( declaredValue ) )
					return true;

			return false;
		}

		public override bool CanParseSingleValue( object value )
		{
			if ( value is object[] ) return false;

			for ( int i = 0; i < this.SubProperties.Length; i++ )
				if ( this.SubProperties[ i ].CanParseSingleValue( value ) )
					return true;

			return false;
		}

		#endregion // Base class overrides

		#region Constructor

		/// <summary>
		/// Each sub-property records this shorthand, which is what IsInShorthandProperty and
		/// GetOwningShorthandProperties later report.
		/// </summary>
		protected ShorthandPropertyDefinitionBase( string name, params PropertyDefinitionBase[] subProperties )
			: base( name )
		{
			this.SubProperties = subProperties;

			foreach ( var property in this.SubProperties )
				property.OnAddedToShorthandProperty( this );
		}

		#endregion // Constructor

		#region Public Methods

		/// <summary>
		/// Null means no merge took place; this base never merges.
		/// </summary>
		public virtual StyleDeclaration TryMergeSubProperties( DORMELIACascader cascader, StyleDeclarationBlock style, DORMELIAComputedStyleBase computedStyle )
		{
			return null;
		}

		#endregion // Public Methods
	}
}
