/*
 * Base for named property definitions. Subclasses decide how values are checked and how they are
 * added, either to the cascader's declaration list or to a style block. The base keeps a list,
 * created only when first needed, of the shorthands that contain this property.
 */
using System.Collections.Generic;
using System.Linq;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Selectors;
using Infragistics.Documents.Core.DORMELIA.Values;

namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	internal abstract class PropertyDefinitionBase
	{
		#region Member Variables

		/// <summary>
		/// Stays null until a shorthand registers this property, and that null is what
		/// IsInShorthandProperty tests.
		/// </summary>
		private List<ShorthandPropertyDefinitionBase> _owningShorthandProperties;

		#endregion // Member Variables

		#region Base class overrides

		public override string ToString()
		{
			return "Property: " + this.Name;
		}

		#endregion // Base class overrides

		#region Constructor

		protected PropertyDefinitionBase( string name )
		{
			this.Name = name;
		}

		#endregion // Constructor

		#region Public Properties/Methods

		public readonly string Name;

		public void AddDeclaredValuesOnStyle( StyleDeclarationBlock style, object declaredValue, bool isImportant = false )
		{
			// Null values are dropped here, so the core override never receives one.
			if ( declaredValue != null )
				this.AddDeclaredValuesOnStyleAttributeCore( style, declaredValue, isImportant );
		}

		public IEnumerable<ShorthandPropertyDefinitionBase> GetOwningShorthandProperties()
		{
			if ( this._owningShorthandProperties != null )
				return this._owningShorthandProperties;

			// Properties that no shorthand owns get an empty sequence rather than null.
			return Enumerable.Empty<ShorthandPropertyDefinitionBase>();
		}

		/// <summary>
		/// Called by the ShorthandPropertyDefinitionBase constructor for each of its
		/// sub-properties; a property can belong to several shorthands and is appended once per
		/// call.
		/// </summary>
		public void OnAddedToShorthandProperty( ShorthandPropertyDefinitionBase property )
		{
			if ( this._owningShorthandProperties == null )
				this._owningShorthandProperties = new List<ShorthandPropertyDefinitionBase>();

			this._owningShorthandProperties.Add( property );
		}

		#endregion // Public Properties/Methods

		#region Public Abstract Methods

		public abstract void AddDeclaredValues( List<DORMELIACascader.DeclarationInfo> declarations, object valueRaw, DeclarationOrigin origin, SelectorSpecificity specificity, int scopeLevel );
		protected abstract void AddDeclaredValuesOnStyleAttributeCore( StyleDeclarationBlock style, object declaredValue, bool isImportant );
		public abstract bool CanConvertSingleValueToDORMELIAValue( object declaredValue );
		public abstract bool CanParseSingleValue( object valueRaw );

		#endregion // Public Abstract Methods

		#region Intenal Properties

		/// <summary>
		/// True here; overrides can report a definition as unknown.
		/// </summary>
		public virtual bool IsKnown
		{
			get { return true; }
		}

		public bool IsInShorthandProperty
		{
			get { return this._owningShorthandProperties != null; }
		}

		#endregion // Intenal Properties
	}
}
