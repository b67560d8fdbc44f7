/*
 * Defines the serializable data model for hierarchy items, their permission flags and typed extra
 * fields, and gives each a value-based equality. HierarchyItem and HierarchyItemExtraField are
 * polymorphic roots: protobuf-net ProtoInclude tags, plus KnownType lists on the extra fields,
 * tell the serializers which subtype a payload holds. The permission classes send Equals and
 * GetHashCode through separate IEqualityComparer classes. The element and document comparers first
 * ask a base comparer about ReadIsAllowed and then check their own flags. DateTimeExtraField and
 * NumberExtraField each carry one nullable Value, return it boxed through GetValue, and treat a
 * null Value as unequal to anything. The overloaded == and != operators settle null and identical
 * references first and only then call Equals.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Web;
using ProtoBuf;
using System.Collections;
using cyroRel.Utils;

namespace Nornenia.Unify.Common
{
	/// <summary>
	/// Subtype data goes under field 100 for HierarchyElement and 200 for HierarchyDocument. These
	/// numbers must stay distinct from the ProtoMember numbers below and must not change once
	/// payloads exist, or stored data would load as the wrong type.
	/// </summary>
	[ProtoContract, ProtoInclude(100, typeof(HierarchyElement)), ProtoInclude(200, typeof(HierarchyDocument))]
	[DataContract]
	public class HierarchyItem : IEquatable<HierarchyItem>
	{
		/// <summary>
		/// Static, so one ParseUtil instance is shared by every HierarchyItem and every derived
		/// type.
		/// </summary>
		protected static readonly IParseUtil _parseUtil = new ParseUtil();

		/// <summary>
		/// Each ProtoMember number identifies its property on the protobuf wire, so renumbering one
		/// would make existing payloads fill the wrong property.
		/// </summary>
		[DataMember, ProtoMember(1)]
		public string ImportName { get; set; }
		[DataMember, ProtoMember(2)]
		public string WebDavName { get; set; }
		[DataMember, ProtoMember(3)]
		public bool Deleted { get; set; }
		[DataMember, ProtoMember(4)]
		public Int32 CreatorId { get; set; }
		[DataMember, ProtoMember(5)]
		public DateTime CreationDate { get; set; }
		[DataMember, ProtoMember(6)]
		public DateTime ModifiedDate { get; set; }
		[DataMember, ProtoMember(7)]
		public string ItemUri { get; set; }

		/// <summary>
		/// These obsolete members have DataMember but no ProtoMember, so only the DataContract
		/// serializer carries them. Equals, GetHashCode and ToString never read them.
		/// </summary>
		[Obsolete("Use ItemStatus"), DataMember]
		public HashSet<HierarchyItemStatus> Status { get; set; }
		[Obsolete("Use CustomStatus"), DataMember]
		public string IconOverlay { get; set; }

		[DataMember, ProtoMember(8)]
		public string CreatorName { get; set; }
		[DataMember, ProtoMember(9)]
		public string ModifiedName { get; set; }
		[DataMember, ProtoMember(10)]
		public Int32 ModifiedId { get; set; }

		[DataMember, ProtoMember(11)]
		public ItemStatuses ItemStatus { get; set; }

		/// <summary>
		/// The equality check treats null and an empty list alike, and order matters.
		/// </summary>
		[DataMember, ProtoMember(12)]
		public List<string> CustomStatus { get; set; }

		/// <summary>
		/// A null argument returns false. The checks are joined with &amp;&amp;, so the first
		/// mismatch ends evaluation and CompareCustomStatus only runs when everything else matched.
		/// Only the fields declared in this class are compared.
		/// </summary>
		public bool Equals(HierarchyItem toCompare)
		{
			if (toCompare == null)
				return false;

			return ItemUri.ItemURIEquals(toCompare.ItemUri) &&
			ModifiedDate == toCompare.ModifiedDate &&
			WebDavName == toCompare.WebDavName &&
			Deleted == toCompare.Deleted &&
			ImportName == toCompare.ImportName &&
			CreatorName == toCompare.CreatorName &&
			CreatorId == toCompare.CreatorId &&
			CreationDate == toCompare.CreationDate &&
			ModifiedName == toCompare.ModifiedName &&
			ModifiedId == toCompare.ModifiedId &&
			ItemStatus == toCompare.ItemStatus &&
			CompareCustomStatus(toCompare);
		}

		/// <summary>
		/// Both lists null counts as equal. Otherwise a missing list is replaced by an empty array,
		/// and the items are compared pairwise in order.
		/// </summary>
		private bool CompareCustomStatus(HierarchyItem toCompare)
		{
			if (CustomStatus == null && toCompare?.CustomStatus == null)
			{
				return true;
			}
			// The empty-array substitution keeps null out of SequenceEqual. For example, null
			// against an empty list gives true, while ["a","b"] against ["b","a"] gives false.
			ICollection<string> customStatus = CustomStatus ?? (ICollection<string>)Array.Empty<string>();
			ICollection<string> toCompareCustomStatus = toCompare?.CustomStatus ?? (ICollection<string>)Array.Empty<string>();

			return customStatus.SequenceEqual(toCompareCustomStatus);
		}

		/// <summary>
		/// An object of an unrelated type becomes null through the as cast, and the typed Equals
		/// then rejects it.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			HierarchyItem objAsHierarchyItem = obj as HierarchyItem;

			return Equals(objAsHierarchyItem);
		}
		/// <summary>
		/// The operands are cast to object so these null and identity checks compare references.
		/// Without the casts, emp1 == null would call this operator again and recurse without end.
		/// The same reference returns true without comparing fields.
		/// </summary>
		public static bool operator == (HierarchyItem emp1, HierarchyItem emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return true;
			}

			return emp1.Equals(emp2);
		}
		/// <summary>
		/// Mirrors ==: both null gives false, exactly one null gives true, and the same reference
		/// gives false.
		/// </summary>
		public static bool operator != (HierarchyItem emp1, HierarchyItem emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return false;
			}

			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			// The hash combines the fields that Equals compares, except ItemUri, whose custom
			// comparison can match differently written URIs. Equal items give equal hashes when
			// they are used as keys in a dictionary or set.
			return ImportName.SafeHashCodeIfNotNull() ^
			WebDavName.SafeHashCodeIfNotNull() ^
			Deleted.GetHashCode() ^
			CreatorId.GetHashCode() ^
			CreationDate.SafeHashCodeIfNotNull() ^
			ModifiedDate.SafeHashCodeIfNotNull() ^
			CreatorName.SafeHashCodeIfNotNull() ^
			ModifiedName.SafeHashCodeIfNotNull() ^
			ModifiedId.GetHashCode() ^
			ItemStatus.GetHashCode() ^
			CustomStatus.SafeHashCodeIfNotNull();
		}

		public override String ToString()
		{
			return String.Format("{0}: ImportName='{1}', WebDavName='{2}', Deleted='{3}', CreatorId='{4}', CreationDate='{5}', ModifiedDate='{6}', ItemUri='{7}', CreatorName='{8}', ModifiedName='{9}', ModifiedId='{10}', ItemStatus='{11}', CustomStatus='{12}'",
				"HierarchyItem", ImportName.ToStringEx(), WebDavName.ToStringEx(), Deleted, CreatorId, CreationDate, ModifiedDate, ItemUri.ToStringEx(), CreatorName.ToStringEx(), ModifiedName.ToStringEx(), ModifiedId, ItemStatus, CustomStatus.ToStringEx());
		}

		/// <summary>
		/// Maps String, DateTime and Decimal to their CLR types. NotSet, and any enum value not
		/// listed in the switch, returns null, so callers must be ready for null.
		/// </summary>
		public static Type GetSystemType(TypeEnum type)
		{
			switch (type)
			{
				case TypeEnum.NotSet:
					return null;

				case TypeEnum.String:
					return typeof(string);

				case TypeEnum.DateTime:
					return typeof(DateTime);

				case TypeEnum.Decimal:
					return typeof(decimal);
			}

			return null;
		}
	}

	/// <summary>
	/// Only protobuf-net attributes mark the permission types. Tag 100 selects
	/// ElementAllowedActions and tag 200 selects DocumentAllowedActions. FolderRightAllowedActions
	/// and DocumentRightAllowedActions get no tag here.
	/// </summary>
	[ProtoContract, ProtoInclude(100, typeof(ElementAllowedActions)), ProtoInclude(200, typeof(DocumentAllowedActions))]
	public class HierarchyItemActionPermissions : IEquatable<HierarchyItemActionPermissions>
	{
		[ProtoMember(1)]
		public bool ReadIsAllowed { get; set; }

		/// <summary>
		/// Still written under tag 2, but the comparer and ToString both ignore it.
		/// </summary>
		[ProtoMember(2), Obsolete]
		public bool DeleteIsAllowed { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: ReadIsAllowed='{1}'",
				"HierarchyItemActionPermissions", ReadIsAllowed);
		}

		/// <summary>
		/// A single comparer instance is shared by all instances of this class.
		/// </summary>
		private static readonly HierarchyItemActionPermissionsComparer _comparer = new HierarchyItemActionPermissionsComparer();

		/// <summary>
		/// This overload is not virtual, so the compile-time type chooses it. Through a
		/// HierarchyItemActionPermissions reference, two ElementAllowedActions objects are compared
		/// only on ReadIsAllowed, even when their child flags differ.
		/// </summary>
		public bool Equals(HierarchyItemActionPermissions other)
		{
			return _comparer.Equals(this, other);
		}

		public override bool Equals(object obj)
		{
			return _comparer.Equals(this, obj as HierarchyItemActionPermissions);
		}

		public override int GetHashCode()
		{
			return _comparer.GetHashCode(this);
		}

	}
	/// <summary>
	/// In protobuf-net each class in the hierarchy has its own field numbers, so ProtoMember 1 to 4
	/// here don't clash with ReadIsAllowed's 1 in the base.
	/// </summary>
	[ProtoContract]
	public class ElementAllowedActions : HierarchyItemActionPermissions, IEquatable<ElementAllowedActions>
	{
		[ProtoMember(1)]
		public bool CreateNewChildDocumentIsAllowed { get; set; }

		[ProtoMember(2)]
		public bool CreateNewChildElementIsAllowed { get; set; }

		[ProtoMember(3)]
		public bool DeleteChildElementsIsAllowed { get; set; }

		[ProtoMember(4)]
		public bool DeleteChildDocumentsIsAllowed { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: ({1}), CreateNewChildDocumentIsAllowed='{2}', CreateNewChildElementIsAllowed='{3}', DeleteChildElementsIsAllowed='{4}', DeleteChildDocumentsIsAllowed='{5}'",
				"ElementAllowedActions", base.ToString(), CreateNewChildDocumentIsAllowed, CreateNewChildElementIsAllowed, DeleteChildElementsIsAllowed, DeleteChildDocumentsIsAllowed);
		}

		/// <summary>
		/// Private to this class, so it is separate from the base class's _comparer. Equality here
		/// also covers the four child flags.
		/// </summary>
		private static readonly ElementAllowedActionsComparer _comparer = new ElementAllowedActionsComparer();

		public bool Equals(ElementAllowedActions other)
		{
			return _comparer.Equals(this, other);
		}

		public override bool Equals(object obj)
		{
			// A base-class instance or a DocumentAllowedActions becomes null through the as cast,
			// and the comparer then returns false.
			return _comparer.Equals(this, obj as ElementAllowedActions);
		}

		public override int GetHashCode()
		{
			return _comparer.GetHashCode(this);
		}
	}

	[ProtoContract]
	public class DocumentAllowedActions : HierarchyItemActionPermissions, IEquatable<DocumentAllowedActions>
	{
		[ProtoMember(1)]
		public bool ModifyDocumentIsAllowed { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: ({1}), ModifyDocumentIsAllowed='{2}'",
				"DocumentAllowedActions", base.ToString(), ModifyDocumentIsAllowed);
		}

		private static readonly DocumentAllowedActionsComparer _comparer = new DocumentAllowedActionsComparer();

		public bool Equals(DocumentAllowedActions other)
		{
			return _comparer.Equals(this, other);
		}

		public override bool Equals(object obj)
		{
			return _comparer.Equals(this, obj as DocumentAllowedActions);
		}

		public override int GetHashCode()
		{
			return _comparer.GetHashCode(this);
		}
	}

	/// <summary>
	/// Has no protobuf attributes and no Equals override. It therefore uses the base Equals and
	/// GetHashCode, and two instances that differ only in Folder_ flags compare equal.
	/// </summary>
	public class FolderRightAllowedActions : HierarchyItemActionPermissions
	{
		public bool Folder_ChangeFormatIsAllowed { get; set; }
		public bool Folder_ChangeIsAllowed { get; set; }
		public bool Folder_CreateIsAllowed { get; set; }
		public bool Folder_DeleteIsAllowed { get; set; }
		public bool Folder_ExportIsAllowed { get; set; }
		public bool Folder_ModifyIsAllowed { get; set; }
		public bool Folder_ShareIsAllowed { get; set; }
		public bool Folder_StartWorkflowIsAllowed { get; set; }
		public bool Folder_CreateExternalUser { get; set; }
		public bool Folder_ReadIsAllowed { get; set; }
		public bool Folder_SetReminderIsAllowed { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: ({1}), CreateNewChildDocumentIsAllowed='{2}', CreateNewChildElementIsAllowed='{3}', DeleteChildElementsIsAllowed='{4}', DeleteChildDocumentsIsAllowed='{5}', Folder_ChangeFormatIsAllowed='{6}', Folder_SetReminderIsAllowed='{7}', Folder_ShareIsAllowed='{8}', Folder_StartWorkflowIsAllowed='{9}', Folder_CreateExternalUser='{10}'",
				"ElementAllowedActions", base.ToString(), Folder_ChangeIsAllowed, Folder_CreateIsAllowed, Folder_DeleteIsAllowed, Folder_ExportIsAllowed, Folder_ModifyIsAllowed, Folder_ReadIsAllowed, Folder_ChangeFormatIsAllowed, Folder_SetReminderIsAllowed, Folder_ShareIsAllowed, Folder_StartWorkflowIsAllowed, Folder_CreateExternalUser);
		}
	}

	/// <summary>
	/// Like FolderRightAllowedActions, it uses the base equality, so only ReadIsAllowed takes part
	/// in Equals and GetHashCode.
	/// </summary>
	public class DocumentRightAllowedActions : HierarchyItemActionPermissions
	{
		public bool Doc_ChangeIsAllowed { get; set; }
		public bool Doc_CopyAllowedIsAllowed { get; set; }
		public bool Doc_CreateIsAllowed { get; set; }
		public bool Doc_CutIsAllowed { get; set; }
		public bool Doc_DeleteIsAllowed { get; set; }
		public bool Doc_FullAccessIsAllowed { get; set; }
		public bool Doc_ModifyIsAllowed { get; set; }
		public bool Doc_ModifyAnnotationIsAllowed { get; set; }
		public bool Doc_NoAccessIsAllowed { get; set; }
		public bool Doc_OcrIsAllowed { get; set; }
		public bool Doc_PrintIsAllowed { get; set; }
		public bool Doc_ReadIsAllowed { get; set; }
		public bool Doc_SaveIsAllowed { get; set; }
		public bool Doc_SendByEmailIsAllowed { get; set; }
		public bool Doc_StartWorkflowIsAllowed { get; set; }
		public bool Doc_ViewAnnotationIsAllowed { get; set; }
		public bool Doc_ViewContentsIsAllowed { get; set; }
		public bool Doc_ViewPDFIsAllowed { get; set; }
		public bool Doc_ViewTiffIsAllowed { get; set; }
		public bool Doc_SetReminderAllowed { get; set; }
		public bool Doc_ShareAllowed { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: ({1}), Doc_ChangeIsAllowed='{2}', Doc_CopyAllowedIsAllowed='{3}', Doc_CutIsAllowed='{4}', Doc_DeleteIsAllowed='{5}', Doc_FullAccessIsAllowed='{6}', Doc_ModifyIsAllowed='{7}', Doc_ModifyAnnotationIsAllowed='{8}', Doc_NoAccessIsAllowed='{9}', Doc_OcrIsAllowed='{10}', Doc_PrintIsAllowed='{11}', Doc_ReadIsAllowed='{12}', Doc_SaveIsAllowed='{13}', Doc_SendByEmailIsAllowed='{14}', Doc_StartWorkflowIsAllowed='{15}', Doc_ViewAnnotationIsAllowed='{16}', Doc_ViewContentsIsAllowed='{17}', Doc_ViewPDFIsAllowed='{18}', Doc_ViewTiffIsAllowed='{19}', Doc_SetReminderAllowed='{20}', Doc_ShareAllowed='{21}'",
				"ElementAllowedActions", base.ToString(), Doc_ChangeIsAllowed, Doc_CopyAllowedIsAllowed, Doc_CutIsAllowed, Doc_DeleteIsAllowed, Doc_FullAccessIsAllowed, Doc_ModifyIsAllowed, Doc_ModifyAnnotationIsAllowed, Doc_NoAccessIsAllowed, Doc_OcrIsAllowed, Doc_PrintIsAllowed, Doc_ReadIsAllowed, Doc_SaveIsAllowed, Doc_SendByEmailIsAllowed, Doc_StartWorkflowIsAllowed, Doc_ViewAnnotationIsAllowed, Doc_ViewContentsIsAllowed, Doc_ViewPDFIsAllowed, Doc_ViewTiffIsAllowed, Doc_SetReminderAllowed, Doc_ShareAllowed);
		}
	}


	public class HierarchyItemActionPermissionsComparer : IEqualityComparer<HierarchyItemActionPermissions>
	{
		/// <summary>
		/// Both null gives true and a null y gives false. When only x is null, the lifted
		/// comparison of null with a bool evaluates to false. Otherwise only ReadIsAllowed decides.
		/// </summary>
		public bool Equals(HierarchyItemActionPermissions x, HierarchyItemActionPermissions y)
		{
			if(x == null && y == null)
			{
				return true;
			}

			if(y == null || y == null)
			{
				return false;
			}

			return x?.ReadIsAllowed == y?.ReadIsAllowed;
		}

		/// <summary>
		/// Null hashes to 0. Otherwise the result is 1 when ReadIsAllowed is true and 0 when it is
		/// false, so equal objects always hash alike.
		/// </summary>
		public int GetHashCode(HierarchyItemActionPermissions obj)
		{
			if(obj == null)
			{
				return 0;
			}

			return obj.ReadIsAllowed.GetHashCode();
		}
	}

	/// <summary>
	/// BaseComparer decides the shared ReadIsAllowed part. A caller can inject a different rule for
	/// it through the constructor.
	/// </summary>
	public class ElementAllowedActionsComparer : IEqualityComparer<ElementAllowedActions>
	{
		public readonly IEqualityComparer<HierarchyItemActionPermissions> BaseComparer;

		/// <summary>
		/// Static initialization of this class finishes before any instance constructor runs. The
		/// fallback is therefore already set, even though it is declared below.
		/// </summary>
		public ElementAllowedActionsComparer(IEqualityComparer<HierarchyItemActionPermissions> baseComparer = null)
		{
			BaseComparer = baseComparer ?? _defaultBaseComparer;
		}

		/// <summary>
		/// BaseComparer runs first, so a ReadIsAllowed mismatch ends the check before the four
		/// child flags are read.
		/// </summary>
		public bool Equals(ElementAllowedActions x, ElementAllowedActions y)
		{
			if(x == null && y == null)
			{
				return true;
			}

			if(y == null || y == null)
			{
				return false;
			}

			return BaseComparer.Equals(x, y) &&
				x.CreateNewChildDocumentIsAllowed == y.CreateNewChildDocumentIsAllowed &&
				x.CreateNewChildElementIsAllowed == y.CreateNewChildElementIsAllowed &&
				x.DeleteChildElementsIsAllowed == y.DeleteChildElementsIsAllowed &&
				x.DeleteChildDocumentsIsAllowed == y.DeleteChildDocumentsIsAllowed;
		}

		/// <summary>
		/// XOR of the base hash and four bool hashes, each 0 or 1. For example, ReadIsAllowed false
		/// with only CreateNewChildDocumentIsAllowed true gives 0^1^0^0^0 = 1.
		/// </summary>
		public int GetHashCode(ElementAllowedActions obj)
		{
			if(obj == null)
			{
				return 0;
			}

			return BaseComparer.GetHashCode(obj) ^
				obj.CreateNewChildDocumentIsAllowed.GetHashCode() ^
				obj.CreateNewChildElementIsAllowed.GetHashCode() ^
				obj.DeleteChildElementsIsAllowed.GetHashCode() ^
				obj.DeleteChildDocumentsIsAllowed.GetHashCode();
		}

		/// <summary>
		/// The default base rule, shared by every comparer built without an explicit baseComparer.
		/// </summary>
		private static readonly HierarchyItemActionPermissionsComparer _defaultBaseComparer = new HierarchyItemActionPermissionsComparer();
	}

	public class DocumentAllowedActionsComparer : IEqualityComparer<DocumentAllowedActions>
	{
		public readonly IEqualityComparer<HierarchyItemActionPermissions> BaseComparer;

		/// <summary>
		/// As in ElementAllowedActionsComparer, a null argument selects the shared default base
		/// comparer.
		/// </summary>
		public DocumentAllowedActionsComparer(IEqualityComparer<HierarchyItemActionPermissions> baseComparer = null)
		{
			BaseComparer = baseComparer ?? _defaultBaseComparer;
		}

		/// <summary>
		/// Same null handling as the element comparer. After the base check passes, only
		/// ModifyDocumentIsAllowed is compared.
		/// </summary>
		public bool Equals(DocumentAllowedActions x, DocumentAllowedActions y)
		{
			if(x == null && y == null)
			{
				return true;
			}

			if(y == null || y == null)
			{
				return false;
			}

			return BaseComparer.Equals(x, y) &&
				x.ModifyDocumentIsAllowed == y.ModifyDocumentIsAllowed;
		}

		/// <summary>
		/// Null hashes to 0. Otherwise the base hash is XORed with ModifyDocumentIsAllowed's 0 or
		/// 1.
		/// </summary>
		public int GetHashCode(DocumentAllowedActions obj)
		{
			if(obj == null)
			{
				return 0;
			}

			return BaseComparer.GetHashCode(obj) ^
				obj.ModifyDocumentIsAllowed.GetHashCode();
		}

		private static readonly HierarchyItemActionPermissionsComparer _defaultBaseComparer = new HierarchyItemActionPermissionsComparer();
	}

	/// <summary>
	/// ProtoInclude tags 100, 200 and 300 choose the subtype for protobuf-net. The KnownType list
	/// lets the DataContract serializer accept the same subtypes where the base type is declared.
	/// </summary>
	[ProtoContract, ProtoInclude(100, typeof(DateTimeExtraField)), ProtoInclude(200, typeof(TextExtraField)), ProtoInclude(300, typeof(NumberExtraField))]
	[DataContract, KnownType(typeof(DateTimeExtraField)), KnownType(typeof(TextExtraField)), KnownType(typeof(NumberExtraField))]
	public class HierarchyItemExtraField
	{
		public HierarchyItemExtraField()
		{
		}

		/// <summary>
		/// The base GetValue has no value of its own and returns null. Subtypes override it to
		/// return their boxed Value.
		/// </summary>
		public virtual object GetValue()
		{
			return null;
		}
	}
	[ProtoContract]
	[DataContract]
	public class DateTimeExtraField : HierarchyItemExtraField, IEquatable<DateTimeExtraField>
	{
		public DateTimeExtraField() : base()
		{
		}

		/// <summary>
		/// DateTime.TryParse uses the current culture. Null, empty or unparseable text, such as
		/// "abc", leaves Value null instead of throwing.
		/// </summary>
		public DateTimeExtraField(string dateString)
		{
			DateTime value;
			if (DateTime.TryParse(dateString, out value))
			{
				Value = value;
			}
			else
			{
				Value = null;
			}
		}

		[DataMember, ProtoMember(1)]
		public DateTime? Value { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: Value='{1}'", "DateTimeExtraField", Value);
		}

		/// <summary>
		/// Null is returned for a missing Value and for any date on or before the date of
		/// SqlDateTime.MinValue, the earliest date a SQL Server datetime column can hold. For
		/// example, default(DateTime) falls below that limit and yields null.
		/// </summary>
		public override object GetValue()
		{
			return ((Value == null || Value <= SqlDateTime.MinValue.Value.Date) ? (object)null : Value);
		}

		/// <summary>
		/// Both Values must be non-null to be equal, so two fields with null Values are unequal. A
		/// field with a null Value is not even Equals to itself, though == on the same reference
		/// still returns true.
		/// </summary>
		public bool Equals(DateTimeExtraField toCompare)
		{
			if (toCompare == null)
				return false;

			if (Value != null && toCompare.Value != null)
				return Value == toCompare.Value;

			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			DateTimeExtraField objAsDateTimeExtraField = obj as DateTimeExtraField;

			return Equals(objAsDateTimeExtraField);
		}

		/// <summary>
		/// Casting to object keeps these reference checks from calling this operator again. Only
		/// distinct, non-null instances reach Equals.
		/// </summary>
		public static bool operator ==(DateTimeExtraField emp1, DateTimeExtraField emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return true;
			}

			return emp1.Equals(emp2);
		}

		public static bool operator !=(DateTimeExtraField emp1, DateTimeExtraField emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return false;
			}

			return !emp1.Equals(emp2);
		}

		/// <summary>
		/// Equal Values hash alike, which matches Equals for non-null Values.
		/// </summary>
		public override int GetHashCode()
		{
			return Value.SafeHashCodeIfNotNull();
		}
	}
	[ProtoContract]
	[DataContract]
	public class NumberExtraField : HierarchyItemExtraField, IEquatable<NumberExtraField>
	{
		public NumberExtraField() : base()
		{
		}

		[DataMember, ProtoMember(1)]
		public decimal? Value { get; set; }

		public override String ToString()
		{
			return String.Format("{0}: Value='{1}'", "NumberExtraField", Value);
		}

		/// <summary>
		/// Unlike the date field, no range filter applies here: a null Value gives null, and any
		/// decimal is returned boxed.
		/// </summary>
		public override object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Null Values are never equal. Decimal equality ignores trailing zeros, so 1.0m and 1.00m
		/// compare equal.
		/// </summary>
		public bool Equals(NumberExtraField toCompare)
		{
			if (toCompare == null)
				return false;

			if (Value != null && toCompare.Value != null)
				return Value == toCompare.Value;

			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			NumberExtraField objAsNumberExtraField = obj as NumberExtraField;

			return Equals(objAsNumberExtraField);
		}

		public static bool operator ==(NumberExtraField emp1, NumberExtraField emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return true;
			}

			return emp1.Equals(emp2);
		}

		public static bool operator !=(NumberExtraField emp1, NumberExtraField emp2)
		{
			if (((object)emp1) == null && ((object)emp2) == null)
			{
				return false;
			}
			else if (((object)emp1) == null || ((object)emp2) == null)
			{
				return true;
			}
			else if (((object)emp1) == ((object)emp2))
			{
				return false;
			}

			return !emp1.Equals(emp2);
		}

		public override int GetHashCode()
		{
			return Value.SafeHashCodeIfNotNull();
		}
	}
}
