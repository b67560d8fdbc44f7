/*
 * Models a shape as an ordered list of GeoPointValue vertices. Its text form joins the vertices'
 * "lat,lon" strings with ';'. FromInvariantString requires at least three vertices and delegates
 * each one to GeoPointValue parsing. Equality and hashing are handed to CommonHelper over the
 * Coordinates list.
 */
using cyroRel.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search.Geo
{
	[DataContract]
	[ProtoContract]
	[SuppressMessage("Sonar", "CS1591", Justification = "Proto file doesn't allow these chars in variable names")]
	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1104:Fields should not have public accessibility", Justification = "Intentional for this project")]
	[SuppressMessage("Sonar", "S1210:Equals and the comparison operators should be overridden when implementing 'IComparable'", Justification = "Intentional for this project")]
	public class GeoShape : IEquatable<GeoShape>
	{
		/// <summary>
		/// The field starts null despite its non-nullable type, and the setter accepts any list
		/// without checks. Only FromInvariantString enforces the three-vertex minimum.
		/// </summary>
		private List<GeoPointValue> _coordinates = null!;
		[DataMember]
		[ProtoMember(1)]
		public List<GeoPointValue> Coordinates
		{
			get
			{
				return _coordinates;
			}
			set
			{
				_coordinates = value;
			}
		}

		public override string ToString()
		{
			return $"{nameof(GeoShape)}: {nameof(Coordinates)}='{Coordinates.ToStringEx()}'";
		}

		public bool Equals(GeoShape? other)
		{
			if (other is null) { return false; }
			return cyroRel.Utils.CommonHelper.OrderedEqualsIgnoreNullOrEmptyList(Coordinates, other.Coordinates);
		}

		public override bool Equals([AllowNull] object other) => Equals(other as GeoShape);
		public static bool operator ==(GeoShape? emp1, GeoShape? emp2)
		{
			if (emp1 is null && emp2 is null) { return true; }
			if (emp1 is null) { return false; }
			if (emp2 is null) { return false; }
			if (ReferenceEquals(emp1, emp2)) { return true; }
			return emp1.Equals(emp2);
		}

		public static bool operator !=(GeoShape? emp1, GeoShape? emp2)
		{
			if (emp1 is null && emp2 is null) { return false; }
			if (emp1 is null) { return true; }
			if (emp2 is null) { return true; }
			if (ReferenceEquals(emp1, emp2)) { return false; }
			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			int hash = cyroRel.Utils.CommonHelper.SafeHashCodeIfNotNull(Coordinates);
			return hash;
		}

		public static GeoShape FromInvariantString(string coords)
		{
			if (coords == null || string.IsNullOrEmpty(coords))
			{
				throw new ArgumentException("null or empty coords='" + coords.ToStringEx() + "' are not allowed!");
			}

			// For example, "0,0;0,1;1,1" splits into three vertices, while "0,0;0,1" throws. A
			// trailing ';' produces an empty part, which GeoPointValue rejects.
			string[] splitted = coords.Split(';');
			if (splitted.Length < 3)
			{
				throw new ArgumentException($"After split by ';' the {nameof(splitted.Length)}='{splitted.Length}' is less than 3! Minimum 3 coordinates are needed!");
			}

			return new GeoShape()
			{
				Coordinates = splitted.Select(c => GeoPointValue.FromInvariantString(c)).ToList(),
			};
		}

		public string ToInvariantString()
		{
			// A null Coordinates list yields an empty string, which FromInvariantString rejects on
			// the way back in.
			return string.Join(";", Coordinates?.Select(c => c.ToInvariantString()) ?? System.Array.Empty<string>());
		}
	}
}
