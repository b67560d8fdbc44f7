using Nornenia.Archive.API;
using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace cyroRel.Common
{
	/// <summary>
	/// Exchange record for a link or note element, serialized by both DataContract and
	/// protobuf-net; the ProtoMember numbers are the wire identity, so existing numbers must not be
	/// changed or reused.
	/// </summary>
	[System.Serializable]
	[DataContract]
	[ProtoBuf.ProtoContract]
	public class ElementLink
	{
		/// <summary>
		/// Retrieves the type of the element, such as Link or Note
		/// or other
		/// </summary>
		[DataMember]
		[ProtoMember(1)] 
		public LinkItemType LinkItemType { get; set; }

		/// <summary>
		/// Retrieves the type of the Link, Url, Unc or on
		/// </summary>
		[DataMember]
		[ProtoMember(2)] 
		public LinkType LinkType { get; set; }

		/// <summary>
		/// Retrieves the date of creation
		/// </summary>
		[DataMember]
		[ProtoMember(3)] 
		public DateTime CreatedOn { get; set; }

		/// <summary>
		/// Retrieves the unique ID of an element
		/// </summary>
		[DataMember]
		[ProtoMember(4)] 
		public int ID { get; set; }

		/// <summary>
		/// Retrieves the name of an element
		/// </summary>
		[DataMember]
		[ProtoMember(5)] 
		public string Name { get; set; }

		/// <summary>
		/// Retrieves the reference to an element, such as the URL or UNC to the file
		/// on the server or in the archive
		/// </summary>
		[DataMember]
		[ProtoMember(6)] 
		public string Url { get; set; }

		/// <summary>
		/// Retrieves the id of the user that created the element
		/// </summary>
		[DataMember]
		[ProtoMember(7)] 
		public int CreatorID { get; set; }

		/// <summary>
		/// Retrieves the start date of the element, if the element has a validity time
		/// </summary>
		[DataMember]
		[ProtoMember(8)] 
		public DateTime Start { get; set; }

		/// <summary>
		/// Retrieves the end date of the element, if the element expires
		/// </summary>
		[DataMember]
		[ProtoMember(9)] 
		public DateTime Expiration { get; set; }

		/// <summary>
		/// Retrieves the id of the ACL of the element
		/// </summary>
		[DataMember]
		[ProtoMember(10)] 
		public int AclID { get; set; }

		/// <summary>
		/// Retrieves the ID of the user that has a checkout on the element
		/// </summary>
		[DataMember]
		[ProtoMember(11)] 
		public int DeskUserID { get; set; }

		/// <summary>
		/// Retrieves the ID of the desk group of the element
		/// </summary>
		[DataMember]
		[ProtoMember(12)] 
		public int DeskGroupID { get; set; }

		/// <summary>
		/// Returns an empty string rather than null when Name is unset, so callers that concatenate
		/// or display the result need no null check.
		/// </summary>
		public override string ToString()
		{
			return Name ?? "";
		}
	}
}
