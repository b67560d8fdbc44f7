/*
 * Pairs bool, string, string array, Uri and Uri array values with an optional source text. Each
 * type derives from the generic ValueWithSource base and implements its matching interface. Each
 * type converts implicitly in both directions: a raw value becomes a wrapper whose source is null,
 * and a wrapper becomes its raw value by reading Value, so plain values can be passed wherever a
 * wrapper is expected.
 */
using System;
using System.Runtime.Serialization;

namespace cyroRel.Utils.ValuesWithSource
{
    [ DataContract ]
    public class BoolSource :
        ValueWithSource<bool>,
        IBoolSource
    {
        public BoolSource( bool value, string source = null ) : base( value, source ) { }

        /// <summary>
        /// Reads s.Value directly, so converting a null BoolSource throws NullReferenceException;
        /// the outward conversions of the other four types behave the same way.
        /// </summary>
        public static implicit operator bool( BoolSource s ) { return s.Value; }

        /// <summary>
        /// An implicit conversion cannot carry a source, so the constructor's null default is used;
        /// call the constructor directly to record where the value came from.
        /// </summary>
        public static implicit operator BoolSource( bool value )
        {
            return new BoolSource( value );
        }
    }

    [ DataContract ]
    public class StringSource :
        ValueWithSource<string>,
        IStringSource
    {
        public StringSource( string value, string source = null ) : base( value, source ) { }

        public static implicit operator string( StringSource s ) { return s.Value; }

        public static implicit operator StringSource( string value )
        {
            return new StringSource( value );
        }
    }

    [ DataContract ]
    public class StringArraySource :
        ValueWithSource<string[]>,
        IStringArraySource
    {
        public StringArraySource( string[] value, string source = null ) : base( value, source ) { }

        public static implicit operator string[]( StringArraySource s ) { return s.Value; }

        public static implicit operator StringArraySource( string[] value )
        {
            return new StringArraySource( value );
        }
    }

    [ DataContract ]
    public class UriSource :
        ValueWithSource<Uri>,
        IUriSource
    {
        public UriSource( Uri value, string source = null ) : base( value, source ) { }

        public static implicit operator Uri( UriSource s ) { return s.Value; }

        public static implicit operator UriSource( Uri value )
        {
            return new UriSource( value );
        }
    }

    [ DataContract ]
    public class UriArraySource :
        ValueWithSource<Uri[]>,
        IUriArraySource
    {
        public UriArraySource( Uri[] values, string source = null ) : base( values, source ) { }

        public static implicit operator Uri[]( UriArraySource s ) { return s.Value; }

        public static implicit operator UriArraySource( Uri[] values )
        {
            return new UriArraySource( values );
        }
    }
}
