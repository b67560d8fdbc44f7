/*
 * Defines a sharing target made of a list of user ids and a list of group ids, plus the comparer
 * used for all of its equality and hashing. UserGroupTuple sends Equals, GetHashCode, IsSendToAll,
 * IsDoNotSend and ToString through one static comparer, so two tuples are equal by content: each
 * list is compared element by element, in order. Two static instances act as markers, and callers
 * test for them with IsSendToAll and IsDoNotSend rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

using Infragistics.Windows.DataPresenter;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors;

using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Forms.ViewModel;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using System.Collections.ObjectModel;

namespace cyroRel.Forms.Controls.Share
{
	public class UserGroupTupleComparer : IEqualityComparer<UserGroupTuple>
	{
			
		public bool Equals(UserGroupTuple x, UserGroupTuple y)
		{
			// If both are null they are equal, and if only one is null they are not; only two
			// non-null tuples get past this point.
			bool? valueShortCirdcuit = EqualsIfNull(x, y);
			if (valueShortCirdcuit != null)
				return valueShortCirdcuit.Value;

			if (x == y)
				return true;

			// A null list equals only another null list. The public constructor never leaves a
			// list null, so null lists occur only in SendToAllResult.
			if (EqualsIfNull(x.Users, y.Users) == false)
				return false;
					
			if (EqualsIfNull(x.Groups, y.Groups) == false)
				return false;

			// If both tuples share the same list instances, they are equal without walking the
			// elements.
			if (x.Users == y.Users && x.Groups == y.Groups)
				return true;

            // Order matters here: Users {1,2} and {2,1} are not equal.
            if (x.Users.SequenceEqual(y.Users) == false)
                return false;
            if (x.Groups.SequenceEqual(y.Groups) == false)
                return false;

            return true;			
		}

		private static bool? EqualsIfNull(object x, object y)
		{
			if (x == null && y == null)
				return true;
            if (x == null || y == null)
                return false;
            return null;
		}

		
		public int GetHashCode(UserGroupTuple obj)
		{
            if (obj == null)
                return 0;

            // A null list hashes to 1 and an empty list to the seed 17. For example, {-1} gives
            // 17*31-1 = 526; with Groups also {-1}, the result is (526<<1)^(526<<2) = 1052^2104 =
            // 3108.
            var users = obj.Users?.Aggregate(17, (hash, value) => hash * 31 + value) ?? 1;
			var groups = obj.Groups?.Aggregate(17, (hash, value) => hash * 31 + value) ?? 1;
			return users << 1 ^ groups << 2;
		}
	}

	public class UserGroupTuple : IEquatable<UserGroupTuple>
	{
		/// <summary>
		/// Built with the private constructor, so Users and Groups stay null. Only this instance
		/// can have both lists null, so IsSendToAll is true only for it or for a null argument.
		/// </summary>
		public static UserGroupTuple SendToAllResult = new UserGroupTuple();
		/// <summary>
		/// Any tuple built with Users {-1} and Groups {-1} compares equal to this one.
		/// </summary>
		public static UserGroupTuple DoNotSentResult = new UserGroupTuple(new List<int> { -1 }, new List<int> { -1 });
		
		private static readonly IEqualityComparer<UserGroupTuple> comparer = new UserGroupTupleComparer();
		
		/// <summary>Returns true if <paramref name="t"/> represents send to all selected users</summary>
		public static bool IsSendToAll(UserGroupTuple t)
		{
            return t == null || comparer.Equals(SendToAllResult, t);
		}
		
		/// <summary>
		/// True if <paramref name="t"/> is <see cref="DoNotSentResult"/>.
		/// </summary>
		/// <param name="t"></param>
		/// <returns>true/false</returns>
		public static bool IsDoNotSend(UserGroupTuple t)
		{
            return comparer.Equals(DoNotSentResult, t);
		}

		/// <summary>
		/// Gets Users to share to. If it is empty -> Send to all <see cref="Groups"/>.
		/// </summary>
        public IReadOnlyCollection<int> Users { get; }

		/// <summary>
		/// Gets Groups to share to. If it is empty -> Send to all users selected.
		/// </summary>
        public IReadOnlyCollection<int> Groups { get; }

		public UserGroupTuple(IList<int> users, IList<int> groups)
		{
            // A null argument becomes an empty list, never null. The passed list is wrapped, not
            // copied, so later changes to it show through Users or Groups.
            Users = new ReadOnlyCollection<int>(users ?? new List<int>());
            Groups = new ReadOnlyCollection<int>(groups ?? new List<int>());
		}

		private UserGroupTuple() 
		{
		}

		public override string ToString()
		{
			return $"UserGroupTuple( {ToStringArgs()} )";
		}

		private string ToStringArgs()
		{
			// Checked first because SendToAllResult has null lists, which FormatValue would
			// otherwise be called on.
			if (this.Equals(SendToAllResult))
				return "SendToAll";
			
			if (this.Equals(DoNotSentResult))
				return "DoNotSend";
			
			return $"Users={Users.FormatValue()}, Groups={Groups.FormatValue()}";
		}

		public bool Equals(UserGroupTuple other)
		{
			return comparer.Equals(this, other);
		}

		public override bool Equals(object? obj)
		{
			return comparer.Equals(this, obj as UserGroupTuple);
		}

		public override int GetHashCode()
		{
			return comparer.GetHashCode(this);
		}
	}
}
