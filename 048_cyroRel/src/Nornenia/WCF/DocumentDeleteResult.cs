/*
 * Reports the outcome of a delete as one polymorphic list of items, each a deleted, purged or
 * failed-purge entry sharing ItemUri and WebDavName.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Nornenia.WCF
{
	[DataContract]
	[KnownType(typeof(DocumentDeleteResult.DeletedItem))]
	[KnownType(typeof(DocumentDeleteResult.PurgedItem))]
	[KnownType(typeof(DocumentDeleteResult.FailedPurgedItem))]
	[ProtoContract]
	public class DocumentDeleteResult
	{
		[DataMember]
		[ProtoMember(1)]
		public List<BaseItem> Items { get; set; }

		[DataContract]
		[ProtoContract]
		[ProtoInclude(100, typeof(DeletedItem))]
		[ProtoInclude(200, typeof(PurgedItem))]
		[ProtoInclude(300, typeof(FailedPurgedItem))]
		public class BaseItem
		{
			[DataMember]
			[ProtoMember(1)]
			public string ItemUri { get; set; }

			[DataMember]
			[ProtoMember(2)]
			public string WebDavName { get; set; }
		}

		[DataContract]
		[ProtoContract]
		public class DeletedItem : BaseItem
		{
		}

		[DataContract]
		[ProtoContract]
		public class PurgedItem : BaseItem
		{
		}

		[DataContract]
		[ProtoContract]
		public class FailedPurgedItem : BaseItem
		{
			/// <summary>
			/// Tag 1 does not clash with BaseItem's tag 1, because protobuf-net writes subclass
			/// fields inside their own nested message.
			/// </summary>
			[DataMember]
			[ProtoMember(1)]
			public DateTime ProtectedUntil { get; set; }
		}
	}
}
