namespace BriveVan.ContentServer.ILM
{
	/// <summary>The byte range of an HTTP Range request over the cached file.</summary>
	public class ReadStreamRange : ReadSubStream
	{
		public ReadStreamRange(System.IO.Stream inner, long start, long length) : base(inner, start, length) { }
	}
}
