/*
 * Models a circle on the globe as a center latitude and longitude plus an integer radius,
 * serialized through both DataContract and protobuf members. The property setters enforce the
 * coordinate and radius ranges, so a parsed circle is range-checked too. Equality compares all
 * three values exactly, and the operators and hash code are built on it. ToInvariantString writes
 * a culture-independent "lat,lon,radius" text, which is the form FromInvariantString reads.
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
	public class GeoCircle : IEquatable<GeoCircle>
	{
		private double _latitude;
		private double _longitude;
		private int _radius;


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
				// The range is inclusive: -90 and 90 are accepted, while 90.5 throws.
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
				// The range is inclusive: -180 and 180 are accepted, while -180.1 throws.
				if (value < -180 || value > 180)
				{
					throw new ArgumentOutOfRangeException("The Longitude must be between -180 and 180!");
				}

				_longitude = value;
			}
		}

		[DataMember]
		[ProtoMember(3)]
		public int Radius
		{
			get
			{
				return _radius;
			}
			set
			{
				// Zero passes this check and only negative values throw, so a circle of radius 0
				// is valid.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("The radius must be positive!");
				}

				_radius = value;
			}
		}

		public override string ToString()
		{
			return $"{nameof(GeoCircle)}: {nameof(Latitude)}='{Latitude}', {nameof(Longitude)}='{Longitude}', {nameof(Radius)}='{Radius}'";
		}

		public bool Equals(GeoCircle? other)
		{
			if (other is null) { return false; }
			// The doubles are compared exactly with no tolerance, so 48.1 and 48.1000001 make
			// unequal circles.
			return Latitude == other.Latitude
				&& Longitude == other.Longitude
				&& Radius == other.Radius;
		}

		public override bool Equals([AllowNull] object other) => Equals(other as GeoCircle);
		/// <summary>
		/// Two nulls are equal and one null is not. The same instance returns true before any field
		/// is compared.
		/// </summary>
		public static bool operator ==(GeoCircle? emp1, GeoCircle? emp2)
		{
			if (emp1 is null && emp2 is null) { return true; }
			if (emp1 is null) { return false; }
			if (emp2 is null) { return false; }
			if (ReferenceEquals(emp1, emp2)) { return true; }
			return emp1.Equals(emp2);
		}

		/// <summary>
		/// This mirrors == case by case, so the two operators always give opposite results.
		/// </summary>
		public static bool operator !=(GeoCircle? emp1, GeoCircle? emp2)
		{
			if (emp1 is null && emp2 is null) { return false; }
			if (emp1 is null) { return true; }
			if (emp2 is null) { return true; }
			if (ReferenceEquals(emp1, emp2)) { return false; }
			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			// Equal circles give equal hashes. XOR is order-blind, though, so (10, 20, 5) and (20,
			// 10, 5) share a hash while not being equal.
			int hash =
				Latitude.GetHashCode()
				^ Longitude.GetHashCode()
				^ Radius.GetHashCode();
			return hash;
		}

		/// <summary>
		/// Only the center is written and the radius is left out, for example "48.2,16.37". The
		/// result has two parts and cannot be read back by FromInvariantString.
		/// </summary>
		public string ToInvariantStringCoordinates()
		{
			return Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture);
		}

		public static GeoCircle FromInvariantString(string circle)
		{
			// Whitespace-only text passes this check and then fails at the split count or the
			// number parsing.
			if (circle == null || string.IsNullOrEmpty(circle))
			{
				throw new ArgumentException("null or empty circle='" + circle.ToStringEx() + "' are not allowed!");
			}

			// There must be exactly three comma-separated parts: "48.2,16.37" gives 2 and
			// "1,2,3,4" gives 4, and both throw ArgumentException.
			string[] splitted = circle.Split(',');
			if (splitted.Length != 3)
			{
				throw new ArgumentException($"After split by ',' the {nameof(splitted.Length)}='{splitted.Length}' is not 3 (value: {circle.ToStringEx()})!");
			}

			// Invariant culture makes "." the decimal separator. The radius must be an integer, so
			// "48.2,16.37,500.5" fails here and ends in the FormatException below. Both number
			// styles allow surrounding whitespace, so "48.2, 16.37, 500" parses.
			if (double.TryParse(splitted[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat) && double.TryParse(splitted[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lon) && int.TryParse(splitted[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int rad))
			{
				// Assigning through the setters applies the range checks again, so "95,0,10"
				// throws ArgumentOutOfRangeException rather than FormatException.
				GeoCircle gpv = new()
				{
					Latitude = lat,
					Longitude = lon,
					Radius = rad
				};
				return gpv;
			}

			throw new FormatException("The given circle does not contain numbers  for latitude,longitude and radius (value: " + circle.ToStringEx() + ")!");
		}

		public string ToInvariantString()
		{
			// For example, this yields "48.2,16.37,500".
			return Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture) + "," + Radius.ToString(CultureInfo.InvariantCulture);
		}
	}
}
