using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Serilog;
using Microsoft.Win32;
using Nornenia.Archive;

namespace Nornenia.Archive
{
	#region Doc Annotation rights

	[Serializable]
	public class AnnotationRights
	{
		/// <summary>
		/// Prava na vykricnik. Default value=ALLOW_ALL
		/// </summary>
		public Permissions FLineItem;
		/// <summary>
		/// Prava na podtrzeni. Default value=ALLOW_ALL
		/// </summary>
		public Permissions LineItem;
		/// <summary>
		/// Prava na zvyrazneni. Default value=ALLOW_ALL
		/// </summary>
		public Permissions HiliteItem;
		/// <summary>
		/// Prava na arch nemocniceku. Default value=ALLOW_ALL
		/// </summary>
		public Permissions NoteItem;
		/// <summary>
		/// Prava na odkladaci poznamku. Default value=ALLOW_ALL
		/// </summary>
		public Permissions StickyNoteItem;
		/// <summary>
		/// Prava na textovou poznamku. Default value=ALLOW_ALL
		/// </summary>
		public Permissions TextNoteItem;
		/// <summary>
		/// Prava na psaci stroj. Default value=ALLOW_ALL
		/// </summary>
		public Permissions TypedTextItem;
		/// <summary>
		/// Prava na interni poznamku. Default value=NONE
		/// </summary>
		public Permissions NoteInternItem;

		/// <summary>
		/// Constructor
		/// </summary>
		public AnnotationRights()
		{
			FLineItem = Permissions.ALLOW_ALL;
			LineItem = Permissions.ALLOW_ALL;
			HiliteItem = Permissions.ALLOW_ALL;
			NoteItem = Permissions.ALLOW_ALL;
			StickyNoteItem = Permissions.ALLOW_ALL;
			TextNoteItem = Permissions.ALLOW_ALL;
			TypedTextItem = Permissions.ALLOW_ALL;
			// Internal notes are denied by default while every other annotation type is allowed.
			NoteInternItem = Permissions.NONE;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="permissions">Permissions</param>
		public AnnotationRights(Permissions permissions)
		{
			FLineItem = permissions;
			LineItem = permissions;
			HiliteItem = permissions;
			NoteItem = permissions;
			StickyNoteItem = permissions;
			TextNoteItem = permissions;
			TypedTextItem = permissions;
			// Unlike the parameterless constructor, internal notes receive the same permissions as
			// the rest.
			NoteInternItem = permissions;
		}
	}

	#endregion

	#region Doc Stamp

	/// <summary>
	/// Doc stamp entity.
	/// </summary>
	[Serializable]
	public class Stamp
	{
		// stamp id
		public int Stampid;
		//stampname used to show as a legend
		public string Displayname;
		//access rights
		public Permissions Permissions;

		/// <summary>
		/// Constructor
		/// </summary>
		public Stamp()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Stamp id</param>
		/// <param name="display">Display name</param>
		/// <param name="permissions">Permissions</param>
		public Stamp(int id, string display, Permissions permissions)
		{
			Stampid = id;
			Displayname = display;
			Permissions = permissions;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="id">Stamp id</param>
		/// <param name="display">Display name</param>
		public Stamp(int id, string display)
		{
			// Permissions keeps its default enum value because it is not set here.
			Stampid = id;
			Displayname = display;
		}
	}

	#endregion

	/// <summary>
	/// Search parameter helper methods
	/// </summary>
	[KnownType(typeof(string[]))]
	[KnownType(typeof(ArrayList))]
	[KnownType(typeof(DateTime[]))]
	[KnownType(typeof(int[]))]
	[DataContract]
	public struct SearchParam
	{
		/// <summary>
		/// Name of column
		/// </summary>
		[DataMember]
		public string Name;
		/// <summary>
		/// Negation
		/// </summary>
		[DataMember]
		public bool Not;
		/// <summary>
		/// Search operator
		/// </summary>
		[DataMember]
		public SearchOperator SearchOp;
		/// <summary>
		/// Search value
		/// </summary>
		[DataMember]
		public object Value;

		/// <summary>
		/// Creates criteria for the search
		/// </summary>
		/// <param name="name">Name</param>
		/// <param name="not">Not</param>
		/// <param name="op">Search operator {<see cref="Nornenia.Archive.SearchOperator"/>}</param>
		/// <param name="value">Value</param>
		public SearchParam(string name, bool not, SearchOperator op, object value)
		{
			Name = name;
			Not = not;
			SearchOp = op;
			Value = value;
		}

		/// <summary>
		/// Create new SearchParam with generic type value
		/// </summary>
		/// <typeparam name="TValues">Generic values</typeparam>
		/// <param name="name">SearchParam name</param>
		/// <param name="not">Is not</param>
		/// <param name="op">SearchOperator</param>
		/// <param name="values">Params values</param>
		/// <returns>New Search param</returns>
		public static SearchParam Create<TValues>(string name, bool not, SearchOperator op, params TValues[] values)
		{
			// The values array itself becomes Value; a single argument is still wrapped in a
			// one-element array.
			return new SearchParam(name, not, op, values);
		}

		/// <summary>
		/// To string formatting
		/// </summary>
		/// <returns>String {name}{operator}{value}</returns>
		public override string ToString()
		{
			// "! " is prepended only when Not is set; no spaces separate name, operator and value,
			// for example "Amount>=5".
			return string.Format("{0}{1}{2}{3}",
				Not ? "! " : "",
				Name,
				QueryOperator(SearchOp),
				Value == null ? "null" : Value.ToString()
				);
		}

		/// <summary>
		/// Name is left at its default of null; the group markers carry no column.
		/// </summary>
		public static SearchParam BeginGroup(bool isOr)
		{
			return new SearchParam
			{
				Not = false,
				SearchOp = isOr ? SearchOperator.GroupBeginOr : SearchOperator.GroupBeginAnd,
				Value = null
			};
		}

		public static SearchParam EndGroup()
		{
			return new SearchParam
			{
				Name = null,
				Not = false,
				SearchOp = SearchOperator.GroupEnd,
				Value = null
			};
		}

		/// <summary>
		/// Mapping of a search operator to the string value
		/// </summary>
		/// <param name="op">Type of search operator</param>
		/// <returns>String representation of operator</returns>
		public static string QueryOperator(SearchOperator op)
		{
			switch (op)
			{
				case SearchOperator.Equal:
					return "=";
				case SearchOperator.Greater:
					return ">";
				case SearchOperator.GreaterOrEqual:
					return ">=";
				case SearchOperator.Less:
					return "<";
				case SearchOperator.LessOrEqual:
					return "<=";
				case SearchOperator.Like:
					return "LIKE";
				case SearchOperator.In:
					return "IN";
				case SearchOperator.Between:
					return "BETWEEN";
				case SearchOperator.IsNull:
					return "IS NULL";
				case SearchOperator.GroupBeginAnd:
					return "( AND";
				case SearchOperator.GroupBeginOr:
					return "( OR";
				case SearchOperator.GroupEnd:
					return ")";
				// Any unmapped operator falls back to "=".
				default:
					return "=";
			}
		}
	}

	/// <summary>
	/// Search paging
	/// </summary>
	[DataContract]
	public class SearchPaging
	{
		private int size;
		private int page;
		private List<SearchOrder> order;

		public SearchPaging(int size, int page, List<SearchOrder> order)
		{
			// Page 0 skips the size check, so a negative size is accepted only with page 0.
			if (page < 0)
			{
				throw new ArgumentException("The page can't be negative number.");
			}

			if (page > 0)
			{
				if (size < 0)
				{
					throw new ArgumentException("The page size can't be negative number");
				}
			}

			// Assigns through the properties, which do not validate, so later setters can store
			// values this constructor rejects.
			Size = size;
			Page = page;
			Order = order;
		}

		[DataMember]
		public int Size
		{
			get { return size; }
			set { size = value; }
		}

		[DataMember]
		public int Page
		{
			get { return page; }
			set { page = value; }
		}

		[DataMember]
		public List<SearchOrder> Order
		{
			get { return order; }
			set { order = value; }
		}

		public string GetOrderByClause()
		{
			if (Order == null || Order.Count == 0)
			{
				return string.Empty;
			}

			// Column names are concatenated directly into the clause without quoting or escaping.
			return "ORDER BY " + string.Join(",", Order?.Select(cf => cf.ToString()));
		}
	}

	[DataContract]
	public class SearchOrder
	{
		private string column;
		private bool ascending;

		public SearchOrder(string column, bool ascending)
		{
			if (column == null)
			{
				// The message string is passed as the parameter name argument of
				// ArgumentNullException.
				throw new ArgumentNullException("The column parameter can't be null");
			}
			Column = column;
			Ascending = ascending;
		}

		[DataMember]
		public string Column
		{
			get { return column; }
			set { column = value; }
		}

		[DataMember]
		public bool Ascending
		{
			get { return ascending; }
			set { ascending = value; }
		}

		public override string ToString()
		{
			// The column text is emitted as given, followed by ASC or DESC.
			return Column + " " + (Ascending ? "ASC" : "DESC");
		}
	}

	[Serializable]
	public struct ArchiveInfo
	{
		public short Id;
		public string Name;
		public IList<UnitInfo> Units;

		/// <summary>
		/// Status of the archive. TenantId present in ComponentStatus will be invalid
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		public ComponentStatus Status;

		/// <summary>
		/// ID of the tenant, the archive belongs to.
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		public int TenantId;

        /// <summary>
        /// String representation of ArchiveInfo
        /// </summary>
        public override string ToString()
        {
            // An unnamed archive renders as an empty string even when Id is set.
            if (string.IsNullOrEmpty(Name))
            {
                return string.Empty;
            }
            return string.Format("{0} ({1})", Name, Id);
        }

		[Serializable]
		public struct UnitInfo
		{
			public short Id;
			public string Name;

			/// <summary>
			/// Status of the unit. TenantId present in ComponentStatus will be invalid
			/// </summary>
			[OptionalField(VersionAdded = 2)]
			public ComponentStatus Status;

            /// <summary>
            /// String representation of UnitInfo
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return string.Empty;
                }
                return string.Format("{0} ({1})", Name, Id);
            }	
		}
	}

	#region [Storage scheme]
	/// <summary>
	/// Storage scheme entity
	/// </summary>
	[Serializable]
	[DataContract]
	public class StorageSchemeInfo
	{
		public StorageSchemeInfo()
		{
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		public override string ToString()
		{
			// Id comes first here, unlike the "Name (Id)" order used by ArchiveInfo and UnitInfo.
			return string.Format("{0} ({1})", Id, Name);
		}
	}
	#endregion
}
