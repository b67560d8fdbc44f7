/*
 * Describes one plugin file for clients (name, path, size, last write time in UTC and a download
 * URL), carried over DataContract and protobuf-net.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace Nornenia.Unify.WCF
{
	[DebuggerDisplay("URL = {FileDownloadUrl}")]
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
	[ProtoContract]
	public class PluginInfo
	{
		[DataMember()]
		[ProtoMember(1)]
		public string FileName { get; set; }
            
		[DataMember()]
		[ProtoMember(2)]
		public string PathName { get; set; }

		[DataMember()]
		[ProtoMember(3)]
		public DateTime LastWriteTimeUtc { get; set; }

		[DataMember()]
		[ProtoMember(4)]
		public long FileSize { get; set; }

		[DataMember()]
		[ProtoMember(5)]
		public string FileDownloadUrl { get; set; }

		public override string ToString()
		{
			// ToStringEx is applied to every member, including the non-string ones, giving a
			// one-line log form of all five properties.
			return $"{nameof(PluginInfo)}: {nameof(FileName)}='{FileName.ToStringEx()}', {nameof(PathName)}='{PathName.ToStringEx()}', {nameof(LastWriteTimeUtc)}='{LastWriteTimeUtc.ToStringEx()}', {nameof(FileSize)}='{FileSize.ToStringEx()}', {nameof(FileDownloadUrl)}='{FileDownloadUrl.ToStringEx()}'";
		}
	}
}
