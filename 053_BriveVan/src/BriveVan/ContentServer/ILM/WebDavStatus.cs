namespace BriveVan.ContentServer.ILM
{
	/// <summary>WebDAV status lines of propstat/response elements.</summary>
	public static class WebDavStatus
	{
		public const string Status200 = "HTTP/1.1 200 OK";
		public const string Status404 = "HTTP/1.1 404 Not Found";
		public const string Status409 = "HTTP/1.1 409 Conflict";
		public const string Status424 = "HTTP/1.1 424 Failed Dependency";
	}
}
