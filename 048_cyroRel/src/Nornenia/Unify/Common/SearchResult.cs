/*
 * Describes a single search hit and its extra display fields for both DataContract and protobuf
 * serialization. SearchResultItem carries the hit's title, breadcrumb, URI, highlight and format
 * id, plus a list of SearchResultItemExtraField entries. Each extra field holds a caption, the
 * document, element or mail field it came from, a value and display settings. The
 * SetFieldsFromViewSettings overloads copy caption, format, visibility, order, field and system
 * flag from a view-settings object.
 */
using System;

using ProtoBuf;

using System.Collections.Generic;

using System.Linq;

using System.Runtime.Serialization;
using System.Xml.Serialization;
using Nornenia.Unify.CommonItemURI;

using cyroRel.Common;
using cyroRel.Common.GRPC;
using ProtoBuf.Grpc;
using Nornenia.Unify.Common.Search;

namespace Nornenia.Unify.Common
{
	[DataContract]
	[ProtoContract]
	public class SearchResultItemExtraField
	{
		
		[DataMember]
		[ProtoMember(1)]
		public string Caption { get; set; }
		[DataMember]
		[ProtoMember(2)]
		public ElementField? ElementField { get; set; }
		[DataMember]
		[ProtoMember(3)]
		public DocumentField? DocumentField { get; set; }
		
		/// <summary>
		/// Has no ProtoMember number; protobuf transfers this value through GrpcValue instead.
		/// </summary>
		[DataMember]
		public object Value { get; set; }
		
		/// <summary>
		/// Converts Value to AnyType on every read and back on every write; XmlIgnore keeps this
		/// conversion property out of XML output.
		/// </summary>
		[XmlIgnore]
		[ProtoMember(4)]

		public AnyType GrpcValue
		{
			get => Value.ToAnyType();
			set => Value = value.FromAnyType();
		}
		
		[DataMember]
		[ProtoMember(5)]
		public CustomFormats Format { get; set; }
		
		/// <summary>
		/// Still a DataContract member, but none of the SetFieldsFromViewSettings overloads assign
		/// it, so it keeps its default of false.
		/// </summary>
		[DataMember]
		[Obsolete("This Field is not set anymore, use the Visible bool")]
		public bool IsSearchField { get; set; }
		
		[DataMember]
		[ProtoMember(6)]
		public bool Visible { get; set; }
		
		[DataMember]
		[ProtoMember(7)]
		public int Order { get; set; }
		
		[DataMember]
		[ProtoMember(8)]
		public bool SystemField { get; set; }
		
		[DataMember]
		[ProtoMember(9)]
		public MailField? MailField { get; set; }

		public override string ToString()
		{

			var ret = string.Format("{0}: Caption='{1}', ElementField='{2}', DocumentField='{3}', Value='{4}', Format='{5}', Visible='{6}', Order='{7}', SystemField='{8}', MailField='{9}'",
				nameof(SearchResultItemExtraField), this.Caption.ToStringEx(), this.ElementField.ToStringEx(), this.DocumentField.ToStringEx(), this.Value.ToStringEx(), this.Format, this.Visible, this.Order, this.SystemField, this.MailField.ToStringEx());

			return ret;
		}

		/// <summary>
		/// Visible becomes true only when the visibility flags include SearchResult; ElementField
		/// and MailField keep their current values.
		/// </summary>
		public void SetFieldsFromViewSettings(DocumentFieldViewSettings settings)
		{
			Caption = settings.Caption;
			Format = settings.Format;
			Visible = settings.Visibility.HasFlag(DocumentVisibility.SearchResult) ? true : false;
			Order = settings.Order;
			DocumentField = settings.Field;
			SystemField = settings.SystemField;
		}

		/// <summary>
		/// Element counterpart of the document overload; DocumentField and MailField keep their
		/// current values.
		/// </summary>
		public void SetFieldsFromViewSettings(ElementFieldViewSettings settings)
		{
			Caption = settings.Caption;
			Format = settings.Format;
			Visible = settings.Visibility.HasFlag(ElementVisibility.SearchResult) ? true : false;
			Order = settings.Order;
			ElementField = settings.Field;
			SystemField = settings.SystemField;
		}

		/// <summary>
		/// Mail settings expose a plain Visible flag instead of visibility flags, and it is copied
		/// through CloneVisible.
		/// </summary>
		public void SetFieldsFromViewSettings(MailFieldViewSettings settings)
		{
			Caption = settings.Caption;
			Format = settings.Format;
			CloneVisible(settings);
			Order = settings.Order;
			MailField = settings.Field;
			SystemField = settings.SystemField;
		}

		[Obsolete("Clones the obsolete Visible flag")]
		private void CloneVisible(MailFieldViewSettings settings)
		{
			Visible = settings.Visible;
		}
	}

	[DataContract]
	[ProtoContract]
	public class SearchResultItem
	{
		
		[DataMember]
		[ProtoMember(1)]
		public string Title;
		[DataMember]
		[ProtoMember(2)]
		public string Breadcrumb;

		/// <summary>
		/// Author and ModifiedDate have no ProtoMember number, so they travel only over
		/// DataContract; protobuf numbers 3 and 4 belong to FileExtension and ElementType.
		/// </summary>
		[DataMember]
		[Obsolete("Use the 'ExtraFields' for fetching the author.", false)] 
		public string Author;
		
		[DataMember]
		[ProtoMember(3)]
		public string FileExtension;

		[DataMember]
		[Obsolete("Use the 'ExtraFields' for fetching the date.",false)] 
		public DateTime ModifiedDate;

		[DataMember]
		[ProtoMember(4)]
		public ElementType? ElementType;

		[DataMember]
		[ProtoMember(5)]
		public string ItemUri { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public string Highlight { get; set; }
        
        [DataMember]
		[ProtoMember(7)]
		public int FormatId { get; set; }
		
		[DataMember]
		[ProtoMember(8)]
		public List<SearchResultItemExtraField> ExtraFields{ get; set; } = new List<SearchResultItemExtraField>();

		/// <summary>
		/// Short form with only title and breadcrumb; ToDump below lists every serialized member
		/// except the obsolete Author and ModifiedDate.
		/// </summary>
		public override string ToString()
		{
			var ret = string.Format("{0}: Title='{1}', Breadcrumb='{2}'",
				nameof(SearchResultItem), this.Title.ToStringEx(), this.Breadcrumb.ToStringEx());

			return ret;
		}

		public string ToDump()
		{			
			var ret = string.Format(
                "{0}: Title='{1}', Breadcrumb='{2}', FileExtension='{3}', ElementType='{4}', ItemUri='{5}', Highlight='{6}', FormatId='{7}', ExtraFields='{8}'",
                nameof(SearchResultItem),
                this.Title.ToStringEx(),
                this.Breadcrumb.ToStringEx(),
                this.FileExtension.ToStringEx(),
                this.ElementType.ToStringEx(),
                this.ItemUri.ToStringEx(),
                this.Highlight.ToStringEx(),
                this.FormatId,
                this.ExtraFields.ToStringEx());


			return ret;
		}
	}
}
