/*
 * Carries a cache-file path and an optional archive file ID across web-service calls as one opaque
 * byte array. The Data getter packs both into a data-contract DTO and serializes it, and the
 * setter restores both fields from such bytes.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Nornenia.Archive.Web
{
	public class ChunkingCookie
	{
		/// <summary>
		/// Marked XmlIgnore so that XML serialization writes only Data.
		/// </summary>
		[XmlIgnore]
		public string CacheFile;

		[XmlIgnore]
		public FileID? ArchFile;

		public ChunkingCookie()
		{
		}

		public ChunkingCookie(string cacheFile)
		{
			this.CacheFile = cacheFile;
		}

		public ChunkingCookie(string cacheFile, FileID archFile)
		{
			this.CacheFile = cacheFile;
			this.ArchFile = archFile;
		}

		public byte[] Data
		{
			get
			{
				var dto = new DataDto
				          {
					          ArchFile = this.ArchFile,
					          CacheFile = this.CacheFile
				          };

				return NorneniaArchiveAccess.ObjectToByteArray(dto);
			}
			set
			{
				try
				{
					var dto = NorneniaArchiveAccess.ByteArrayToObject<DataDto>(value);
					this.CacheFile = dto.CacheFile;
					this.ArchFile = dto.ArchFile;
				}
				catch(Exception ex)
				{
					// A failed deserialization leaves both fields unchanged and is rethrown as the
					// exception WsNorneniaArchiveConn.BuildSoapException returns.
					throw WsNorneniaArchiveConn.BuildSoapException(ex);
				}
			}
		}

		[DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
		private struct DataDto
		{
			[DataMember(Name = "cacheFile", Order = 1)]
			public string CacheFile;

			[DataMember(Name = "archFile", Order = 2)]
			public FileID? ArchFile;
		}
	}
}
