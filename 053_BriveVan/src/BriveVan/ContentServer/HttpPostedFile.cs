using System.Collections.Generic;
using System.IO;

namespace BriveVan.ContentServer
{
	/// <summary>One part of a multipart/form-data (ArchiveLink mcreate/create) request.</summary>
	public class HttpPostedFile
	{
		public IDictionary<string, string> Header { get; }
		public string ContentType { get; }
		public Stream InputStream { get; }
		public int ContentLength => (int)InputStream.Length;

		public HttpPostedFile(IDictionary<string, string> header, byte[] content)
		{
			Header = header;
			header.TryGetValue("Content-Type", out var contentType);
			ContentType = contentType;
			InputStream = new MemoryStream(content, false);
		}
	}
}
