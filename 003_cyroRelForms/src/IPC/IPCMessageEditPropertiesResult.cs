using Serilog;
using cyroRel.API.IPC;
using System.Linq;

namespace cyroRel.Forms.IPC;

/// <summary>
/// Result of reading a Properties or Edit message. The item URIs stay encoded until ItemUris
/// is read.
/// </summary>
public class IPCMessageEditPropertiesResult : IPCMessageBase
{
	private List<string>? encodedItemUris { get; }
	public string? Environmentname { get; }

	public IPCMessageEditPropertiesResult(List<string> itemUris, string? environmentname, string? sP, ILogger log) : base(sP, log)
	{
		Environmentname = environmentname;
		encodedItemUris = itemUris;
	}

	public List<string>? ItemUris
	{
		get
		{
			// Decodes on every access and returns a new list each time.
			return encodedItemUris?.Select(DecodeItemURI).ToList();
		}
	}
}
