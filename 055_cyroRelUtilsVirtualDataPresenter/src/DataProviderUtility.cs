/*
 * Describes which properties of T are exposed and turns T instances into name-to-value
 * dictionaries. SelectProperties stores the wanted names and rebuilds TypeMap, which resolves each
 * name by reflection on T, converts its CLR type through the type converter and caches the list
 * until ResetCache. GetByFieldName and ToDictionary both read that cached map, while subclasses
 * supply sample items and the identity used as the item key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

[DebuggerDisplay( "MapType({FieldName}='{Caption}', {FieldType})" )]
public class MapType
{
	[Obsolete( "No localization is done here -> always same as FieldName" )]
	[SuppressMessage( "ReSharper", "ConvertToAutoProperty" ), SuppressMessage( "ReSharper", "UnusedMember.Global" )]
	public string Caption => FieldName;

	public string FieldName { get; }

	public VirtualPresenterPropertyType FieldType { get; }

	public MapType( string fieldName, VirtualPresenterPropertyType type )
	{
		FieldName = fieldName;
		FieldType = type;
	}
}

public abstract class DataProviderUtility<T> : IDataProviderUtility<T>
{
	private List<MapType>? _typeMap;

	protected ILogger? Log { get; }

	protected IVirtualPresenterPropertyTypeConverter TypeConverter { get; }

	public string[] PropertyNames { get; protected set; }

	public abstract List<T>? GetSampleReminderItems();

	public abstract object? Identity( T item );

	public DataProviderUtility(
		ILogger? log
		, IVirtualPresenterPropertyTypeConverter typeConverter
	)
	{
		Log           = log;
		TypeConverter = typeConverter ?? throw new ArgumentNullException( nameof( typeConverter ) );
	}

	public string[] SelectProperties( params string[] newPropertyNames )
	{
		var previousPropertyNames = PropertyNames;
		PropertyNames = newPropertyNames ?? [];
		ResetCache();
		// Reading the property rebuilds the map at once, so unknown or duplicate names are logged
		// during selection rather than on first use.
		var _ = TypeMap;
		return previousPropertyNames;
	}

	public List<MapType> TypeMap
	{
		get
		{
			if( _typeMap != null )
			{
				return _typeMap;
			}

			// Example: names Name, Age, Name, Foo where T has no Foo give Name and Age; Foo is
			// logged as missing and the second Name as a duplicate. The duplicate check compares
			// names case-sensitively.
			var typeMap = new List<MapType>();
			foreach( var propertyName in PropertyNames ?? [] )
			{
				var propertyInfo = typeof(T).GetProperty( propertyName );
				if( propertyInfo == null )
				{
					Log.WithError( "Cannot add property {propertyName}: Not found!" ).Args( propertyName ).Log();
					continue;
				}

				var fieldName = propertyName;
				var mapType = TypeConverter.PropertyTypeToElementType( propertyInfo.PropertyType );

				// only add distinct
				var found = typeMap.FirstOrDefault( i => propertyName == i.FieldName );
				if( found == null )
				{
					typeMap.Add( new MapType( fieldName, mapType ) );
				}
				else
				{
					Log
						.WithError( "Cannot add duplicate property ({fieldName}, {type}). Already exists: ({fieldName}, {existingType})!" )
						.Args( fieldName, mapType, found.FieldName, found.FieldType )
						.Log();
				}
			}

			_typeMap = typeMap;
			return typeMap;
		}
	}

	/// <summary>
	/// Lookup ignores case, so 'name' finds the entry 'Name', whose stored spelling callers can
	/// then use.
	/// </summary>
	public MapType? GetByFieldName( string fieldName )
		=> TypeMap.FirstOrDefault( i =>
			string.Equals( i?.FieldName, fieldName, StringComparison.OrdinalIgnoreCase ) );

	public Dictionary<string, object?>? ToDictionary( T? dto, string? uri, CultureInfo? culture = null )
	{
		if( dto == null )
		{
			return null;
		}

		// Each dictionary starts with the ITEMURI key holding the uri, then one entry per mapped
		// field; values are read from the runtime type of dto, and a field missing there yields
		// null.
		var dicty = new Dictionary<string, object?>
			{ { nameof(IVirtualPresenterItem.ITEMURI), uri } };
		var type = dto.GetType();
		foreach( var mapping in TypeMap )
		{
			var value =
				// ReSharper disable once PossibleNullReferenceException
				type.GetProperty( mapping.FieldName )?.GetValue( dto, null );
			dicty.Add( mapping.FieldName, value );
		}

		return dicty;
	}

	public virtual void ResetCache()
		=> _typeMap = null;
}
