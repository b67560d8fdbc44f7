/*
 * Keeps a registry of property definitions looked up by name, ignoring case under the invariant
 * culture, plus a list of the single-value properties in the order they were registered. Derived
 * tables register their definitions through Add and the AddProp overloads; MSOPropertyTable, for
 * one, does this from its static constructor. AddProp gives each new single property its position
 * in that list as its index, so the list order and those indexes stay in step. GetProperty then
 * resolves names and falls back to a shared unknown-property definition instead of returning null.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Selectors;
using Infragistics.Documents.Core.DORMELIA.Values;

namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	internal abstract class DORMELIAPropertyTableBase
	{
		/// <summary>
		/// Case-insensitive, so "MSO-Style-Name" and "mso-style-name" resolve to the same
		/// definition.
		/// </summary>
		private Dictionary<string, PropertyDefinitionBase> _allProperties = new Dictionary<string, PropertyDefinitionBase>( StringUtilities.StringComparerInvariantCultureIgnoreCase );
        /// <summary>
        /// Holds only single properties, in registration order, and each one's index argument
        /// equals its position here.
        /// </summary>
        private List<SinglePropertyDefinitionBase> _singleProperties = new List<SinglePropertyDefinitionBase>();

		public IEnumerable<SinglePropertyDefinitionBase> GetSingleProperties()
		{
			return _singleProperties;
		}

		public PropertyDefinitionBase GetProperty( string name )
		{
			PropertyDefinitionBase prop;
			// Unregistered names give the shared unknown definition, so callers never have to
			// handle null.
			if ( _allProperties.TryGetValue( name, out prop ) ) return prop;

			return UnknownPropertyDefinition.Instance;
		}

		#region Methods for use by derived classes.

		/// <summary>
		/// Builds a converter that hands the parsed value out as-is, boxed to object.
		/// </summary>
		protected static Func<T, object> IdentityConversion<T>()
		{
			return v => v;
		}

		protected T Add<T>( T definition )
			where T : PropertyDefinitionBase
		{
			// The indexer overwrites, so registering a name a second time replaces the earlier
			// definition in this dictionary.
			_allProperties[ definition.Name ] = definition;
			return definition;
		}

		protected SinglePropertyDefinition<T> AddProp<T>( string name, T initialValue, bool isInherited, TryParseValueDelegate<T> tryParseCallback, Func<T, object> toDORMELIAValueCallback )
		{
			return AddProp( name, initialValue, isInherited, tryParseCallback, toDORMELIAValueCallback, null, true );
		}

		protected SinglePropertyDefinition<T> AddProp<T>( string name, T initialValue, bool isInherited, TryParseValueDelegate<T> tryParseCallback, Func<T, object> toDORMELIAValueCallback, Func<DORMELIACascader, SinglePropertyDefinition<T>, T, T> getComputedValueCallback, bool isComputedValueContextAgnostic )
		{
			// The count is read before the Add below, so the first property gets index 0, the
			// second gets 1, and so on.
			var prop = new SinglePropertyDefinition<T>( this._singleProperties.Count, name, initialValue, isInherited, tryParseCallback, toDORMELIAValueCallback, getComputedValueCallback, isComputedValueContextAgnostic );
            this._singleProperties.Add( prop );
			return Add( prop );
		}

		protected SinglePropertyDefinition<T> AddProp<T>(string name, SinglePropertyDefinition<T> initialValueProperty, bool isInherited, TryParseValueDelegate<T> tryParseCallback, Func<T, object> toDORMELIAValueCallback)
		{
			// The initial value comes from another property definition rather than a literal, and
			// no computed-value callback is passed.
			var prop = new SinglePropertyDefinition<T>(this._singleProperties.Count, name, initialValueProperty, isInherited, tryParseCallback, toDORMELIAValueCallback, null);
			this._singleProperties.Add(prop);
			return Add(prop);
		}

		#endregion // Methods for use by derived classes.
	}
}
