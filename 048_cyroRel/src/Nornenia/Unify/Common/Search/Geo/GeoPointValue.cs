/*
 * Models a single latitude/longitude point with range-checked setters, exact value equality and a
 * culture-independent "lat,lon" text form. GeoShape parses each of its vertices through
 * FromInvariantString, so any change to the format here also changes how shapes are read.
 */
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search.Geo
{
	[DataContract]
	[ProtoContract]
	[SuppressMessage("Sonar", "CS1591", Justification = "Proto file doesn't allow these chars in variable names")]
	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1104:Fields should not have public accessibility", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1210:Equals and the comparison operators should be overridden when implementing 'IComparable'", Justification = "Intentional for this project")]
	public class GeoPointValue : IEquatable<GeoPointValue>
	{
		private double _latitude;
		private double _longitude;


		[DataMember]
		[ProtoMember(1)]
		public double Latitude
		{
			get
			{
				return _latitude;
			}
			set
			{
				// The range is inclusive: -90 and 90 are accepted, while -90.01 throws.
				if (value < -90 || value > 90)
				{
					throw new ArgumentOutOfRangeException("The Latitude must be between -90 and 90!");
				}

				_latitude = value;
			}
		}

		[DataMember]
		[ProtoMember(2)]
		public double Longitude
		{
			get
			{
				return _longitude;
			}
			set
			{
				// The range is inclusive: -180 and 180 are accepted, while 181 throws.
				if (value < -180 || value > 180)
				{
					throw new ArgumentOutOfRangeException("The Longitude must be between -180 and 180!");
				}

				_longitude = value;
			}
		}

		public override string ToString()
		{
			return $"{nameof(GeoPointValue)}: {nameof(Latitude)}='{Latitude}', {nameof(Longitude)}='{Longitude}'";
		}

		public bool Equals(GeoPointValue? other)
		{
			if (other is null) { return false; }
			// The comparison is exact, with no tolerance for rounding differences.
			return Latitude == other.Latitude && Longitude == other.Longitude;
		}

		public override bool Equals([AllowNull] object other) => Equals(other as GeoPointValue);
		/// <summary>
		/// Two nulls are equal and one null is not. The same instance short-circuits to true.
		/// </summary>
		public static bool operator ==(GeoPointValue? emp1, GeoPointValue? emp2)
		{
			if (emp1 is null && emp2 is null) { return true; }
			if (emp1 is null) { return false; }
			if (emp2 is null) { return false; }
			if (ReferenceEquals(emp1, emp2)) { return true; }
			return emp1.Equals(emp2);
		}

		public static bool operator !=(GeoPointValue? emp1, GeoPointValue? emp2)
		{
			if (emp1 is null && emp2 is null) { return false; }
			if (emp1 is null) { return true; }
			if (emp2 is null) { return true; }
			if (ReferenceEquals(emp1, emp2)) { return false; }
			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			// Swapped coordinates collide: (10, 20) and (20, 10) hash alike even though they are
			// not equal.
			int hash = Latitude.GetHashCode() ^ Longitude.GetHashCode();
			return hash;
		}

		public static GeoPointValue FromInvariantString(string coords)
		{
			// Whitespace-only input is not caught here and fails later in the split or in parsing.
			if (coords == null || string.IsNullOrEmpty(coords))
			{
				throw new ArgumentException("null or empty coords='" + coords.ToStringEx() + "' are not allowed!");
			}
			// "1,2,3" splits into 3 parts and throws. A trailing comma, as in "1,", gives an empty
			// second part that double.Parse rejects.
			string[] splitted = coords.Split(',');
			if (splitted.Length != 2)
			{
				throw new ArgumentException($"After split by ',' the {nameof(splitted.Length)}='{splitted.Length}' is not 2!");
			}

			// Text that is not a number throws FormatException straight from double.Parse. A
			// parsed value outside the ranges throws ArgumentOutOfRangeException from the setters.
			GeoPointValue gpv = new GeoPointValue
			{
				Latitude = double.Parse(splitted[0], CultureInfo.InvariantCulture),
				Longitude = double.Parse(splitted[1], CultureInfo.InvariantCulture)
			};

			return gpv;
		}

		public string ToInvariantString()
		{
			// For example, this yields "48.2,16.37", which FromInvariantString reads back.
			return Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture);
		}
	}
}
