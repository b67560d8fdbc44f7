/*
 * Models a note with nested replies that travels over DataContract and protobuf-net, with a
 * free-form extras dictionary that protobuf reaches only through the gprcExtras map conversion.
 * The extras can also be stored as plain JSON or as gzip-compressed UTF-8 JSON; each pair of
 * methods reverses the other, with null standing for no extras. RepairForMigration and
 * UpdateForSave fill required fields before persisting, and IsEmpty tells whether a note carries
 * any content.
 */
using cyroRel.Common;
using cyroRel.Common.GRPC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Nornenia.API
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
	[ProtoContract]
	[Serializable]
	public class UserNote
	{
		[DataMember]
		[ProtoMember(1)]
		public long comment_id { get; set; }

		[DataMember]
		[ProtoMember(2)]
		public long parent_id { get; set; }

		[DataMember]
		[ProtoMember(3)]
		public DateTime posted_date { get; set; }

		[DataMember]
		[ProtoMember(4)]
		public DateTime modified_date { get; set; }

		[DataMember]
		[ProtoMember(5)]
		public int created_by { get; set; }

		[DataMember]
		[ProtoMember(6)]
		public string picture { get; set; }

		[DataMember]
		[ProtoMember(7)]
		public string fullname { get; set; }

		[DataMember]
		[ProtoMember(8)]
		public string text { get; set; }

		[DataMember]
		[ProtoMember(9)]
		public List<UserNote> childrens { get; set; }

		[DataMember]
		[ProtoMember(10)]
		public string type { get; set; }

		[DataMember]
		[ProtoMember(11)]
		public string format { get; set; }

		/// <summary>
		/// Not tagged for protobuf; tag 12 on gprcExtras carries it instead.
		/// </summary>
		[DataMember]
		public Dictionary<string, object> extras { get; set; }



		[ProtoMember(12)]
		internal MapValue<string, AnyType?> gprcExtras
		{
			// Converts on every access, so each protobuf read builds a new map from extras, and
			// deserialization replaces extras wholesale.
			get => extras.ToMapValue(a => a.ToAnyType());
			set => extras = value.FromMapValue<string, AnyType?, object?>(a => a.FromAnyType(default));
		}

		public UserNote()
		{
			// The child list starts out empty, so a newly constructed note never has a null list.
			childrens = new List<UserNote>();
		}

		public string ExtrasAsJson()
		{
			if (extras == null || extras.Count == 0)
			{
				return null;
			}

			return JsonConvert.SerializeObject(extras, typeof(Dictionary<string, object>), JsonSerializerSettings());
		}

		public void ExtrasFromJson(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				extras = null;
				return;
			}

			extras = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, JsonSerializerSettings());
		}

		/// <summary>
		/// Returns a new default settings object on each call, shared by all four conversion
		/// methods so the JSON and binary forms stay compatible.
		/// </summary>
		internal static JsonSerializerSettings JsonSerializerSettings()
		{
			return new JsonSerializerSettings
			{
			};
		}

		public byte[] ExtrasAsBinary()
		{
			if (extras == null || extras.Count == 0)
			{
				return null;
			}

			var json = JsonConvert.SerializeObject(extras, typeof(Dictionary<string, object>), JsonSerializerSettings());
			var buffer = Encoding.UTF8.GetBytes(json);

			// leaveOpen true keeps memoryStream usable, and ToArray runs only after the inner
			// using has disposed the gzip stream, which is what writes its final compressed block
			// and trailer.
			using (var memoryStream = new MemoryStream(buffer.Length))
			{
				using (var gzipStream = new GZipStream(memoryStream, CompressionLevel.Optimal, true))
				{
					gzipStream.Write(buffer, 0, buffer.Length);
					gzipStream.Flush();
				}

				return memoryStream.ToArray();
			}
		}

		public void ExtrasFromBinary(byte[] extraBin)
		{
			if (extraBin == null || extraBin.Length == 0)
			{
				extras = null;
				return;
			}

			// Reverses ExtrasAsBinary by decompressing, decoding UTF-8 and then parsing JSON;
			// corrupt input makes the gzip or JSON reader throw.
			using (var memoryStream = new MemoryStream(extraBin))
			{
				using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress, true))
				{
					using (var reader = new StreamReader(gzipStream, Encoding.UTF8))
					{
						var json = reader.ReadToEnd();

						extras = JsonConvert.DeserializeObject<Dictionary<string, object>>(json, JsonSerializerSettings());
					}
				}
			}
		}

		public void RepairForMigration()
		{
			// Fills only missing fields, so an intact note passes through unchanged; a missing
			// modified_date copies posted_date after that has itself been defaulted.
			if (string.IsNullOrEmpty(text))
			{
				text = "x";
			}

			if (posted_date == DateTime.MinValue)
			{
				posted_date = new DateTime(2000, 1, 1);
			}

			if (modified_date == DateTime.MinValue)
			{
				modified_date = posted_date;
			}

			if (string.IsNullOrEmpty(type))
			{
				type = "Comment";
			}
		}

		public void UpdateForSave(int userId)
		{
			if (string.IsNullOrEmpty(text))
			{
				text = "x";
			}

			// Both dates get the same UtcNow value and created_by is overwritten, so any loaded
			// timestamps or author are discarded.
			modified_date = posted_date = DateTime.UtcNow;
			created_by = userId;

			if (string.IsNullOrEmpty(type))
			{
				type = "Comment";
			}
		}

		/// <summary>
		/// True only when text, extras and childrens are all null or empty; picture, fullname, type
		/// and format are ignored.
		/// </summary>
		public bool IsEmpty()
		{
			if (string.IsNullOrEmpty(text))
			{
				if (extras == null || extras.Count == 0)
				{
					return childrens == null || childrens.Count == 0;
				}
			}

			return false;
		}

		public override string ToString()
		{
			return $"{nameof(UserNote)}: {nameof(comment_id)}='{comment_id.ToStringEx()}', {nameof(parent_id)}='{parent_id.ToStringEx()}', {nameof(posted_date)}='{posted_date.ToStringEx()}', {nameof(modified_date)}='{modified_date.ToStringEx()}', {nameof(created_by)}='{created_by.ToStringEx()}', {nameof(picture)}='{picture.ToStringEx()}', {nameof(fullname)}='{fullname.ToStringEx()}', {nameof(text)}='{text.ToStringEx()}', {nameof(type)}='{type.ToStringEx()}', {nameof(format)}='{format.ToStringEx()}', {nameof(extras)}='{extras.ToStringEx()}', {nameof(childrens)}='{childrens.ToStringEx()}'";
		}
	}
}
