using Nornenia.Unify.Common;
using Serilog;
using cyroRel.API.IPC;
using System.Linq;

namespace cyroRel.Forms.IPC;

/// <summary>
/// Result of reading a CommandAction message. The item URIs are stored encoded and decoded on each
/// read.
/// </summary>
public class IPCMessageCommandActionResult : IPCMessageBase
{
	public string? ActionName { get; }
	public string? Option { get; }
	public string? Param { get; }
	private List<string>? encodedItemUris { get; }
	public string? Environmentname { get; }

	public IPCMessageCommandActionResult(string actionName, string option, string param, List<string> itemUris, string? environmentname, string? sP, ILogger log) : base(sP, log)
	{
		ActionName = actionName;
		Option = option;
		Param = param;
		Environmentname = environmentname;
		encodedItemUris = itemUris;
	}

	public List<string>? ItemUris
	{
		get
		{
			// Builds a new decoded list on every access, so changes to the returned list are not
			// kept.
			return encodedItemUris?.Select(DecodeItemURI).ToList();
		}
	}
}
