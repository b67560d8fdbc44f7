/*
 * Returns lock records for documents over DataContract and protobuf-net, each Lock naming the
 * item, the user holding it, the machine and the lock time, with ResultClipped sent as a separate
 * flag beside the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.WCF
{
	[DataContract]
	[ProtoContract]
	public class DocumentLockInfos
	{
		[DataMember]
		[ProtoMember(1)]
		public bool ResultClipped { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public List<Lock> Locks { get; set; }

		[DataContract]
		[DebuggerDisplay("WebDavName={WebDavName} LockUserId={LockUserId} ItemUri={ItemUri} Breadcrumb={Breadcrumb}")]
		[ProtoContract]
		public class Lock
		{
			[DataMember]
			[ProtoMember(1)]
			public string WebDavName { get; set; }

			[DataMember]
			[ProtoMember(2)]
			public DateTime LockTimestamp { get; set; }

			[DataMember]
			[ProtoMember(3)]
			public int LockUserId { get; set; }
                
			[DataMember]
			[ProtoMember(4)]
			public string LockMachine { get; set; }

			[DataMember]
			[ProtoMember(5)]
			public string ItemUri { get; set; }

			[DataMember]
			[ProtoMember(6)]
			public string Breadcrumb { get; set; }
		}
	}
}
