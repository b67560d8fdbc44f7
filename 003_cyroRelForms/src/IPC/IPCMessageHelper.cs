/*
 * Translates between parsed cyroRel URIs and IPC messages for two command groups, CommandAction
 * and Edit/Properties, in both directions. Each CyroRelUriInfo overload checks the URI's local
 * path and packs its values into an IPCMessage inside an IPCMessageWrapper. Each IPCMessage
 * overload checks the command and unpacks the same values into a result object. Both sides rely on
 * a shared positional layout of the Data array. Input that does not fit returns null rather than
 * throwing.
 */
using Nornenia.Unify.Common;
using Serilog;
using cyroRel.API.IPC;
using System.Linq;

namespace cyroRel.Forms.IPC;

/// <inheritdoc/>
public class IPCMessageHelper : IIPCMessageHelper
{
	private static readonly ILogger _log = Serilog.Log.ForContext<IPCMessageHelper>();
	private ILogger Log { get; }

	/// <inheritdoc cref="IPCMessageHelper"/>
	public IPCMessageHelper(ILogger log)
	{
		// When no logger is passed, the class-level logger is used.
		Log = log ?? _log;
	}

	private IPCMessageWrapper BuildMessage(IPCMessageCommands cmd, string itemUri = null, string[] data = null, string[] itemUris = null)
	{
		return new IPCMessageWrapper(new IPCMessage
		{
			Command = cmd,
			ItemUri = itemUri,
			ItemUris = itemUris,
			Data = data
		});
	}

	public IPCMessageWrapper? BuildForCommandAction(CyroRelUriInfo info)
	{
		if ("commandaction" != info?.UriLocalPath)
		{
			return null;
		}
		if (!info.TryGetValue("name", out var nameValue))
		{
			return null;
		}
		if (!info.HasItemUri)
		{
			return null;
		}
		// Data layout: [0] name, [1] option, [2] param, [3] environment name, [4] SP. Missing
		// values are written as null so the reader's indexes stay aligned, so a URI without an
		// option gives [name, null, param, env, sp].
		var data = new List<string?>() { nameValue };
		if (info.TryGetValue("option", out var optionValue))
		{
			data.Add(optionValue);
		}
		else
		{
			data.Add(null);
		}
		if (info.TryGetValue("param", out var paramValue))
		{
			data.Add(paramValue);
		}
		else
		{
			data.Add(null);
		}
		data.Add(info.Environmentname);
		data.Add(info.SP);
		// All URIs go into ItemUris and ItemUri stays null; the reading side merges both slots.
		return BuildMessage(IPCMessageCommands.CommandAction, itemUris: info.AllItemUris.ToArray(), data: data.ToArray());
	}

	public IPCMessageCommandActionResult? BuildForCommandAction(IPCMessage message)
	{
		if (message == null)
		{
			return null;
		}
		if (IPCMessageCommands.CommandAction != message.Command)
		{
			return null;
		}
		if (message.Data == null)
		{
			return null;
		}
		// A message must carry at least one URI in either slot.
		if (message.ItemUri == null && !(message.ItemUris?.Any() ?? false))
		{
			return null;
		}
		var actionName = message.Data.ElementAtOrDefault(0);
		if (string.IsNullOrEmpty(actionName))
		{
			return null;
		}
		// ItemUri comes first, then ItemUris, keeping their order. The URIs stay encoded here, and
		// the result object decodes them on each read.
		var encodedItemUris = new List<string>();
		if (message.ItemUri != null)
		{
			encodedItemUris.Add(message.ItemUri);
		}
		if (message.ItemUris != null)
		{
			encodedItemUris.AddRange(message.ItemUris);
		}
		// ElementAtOrDefault yields null for missing trailing entries, so shorter Data arrays from
		// older writers still parse.
		var option = message.Data.ElementAtOrDefault(1);
		var param = message.Data.ElementAtOrDefault(2);
		var environmentname = message.Data.ElementAtOrDefault(3);
		var sP = message.Data.ElementAtOrDefault(4);
		return new IPCMessageCommandActionResult(actionName: actionName, option: option, param: param, itemUris: encodedItemUris, environmentname: environmentname, sP: sP, log: Log);
	}

	public IPCMessageWrapper? BuildForEditProperties(CyroRelUriInfo info)
	{
		var uriLocalPath = info?.UriLocalPath;
		var isEdit = "edit" == uriLocalPath;
		var isProperties = "properties" == uriLocalPath;
		if (!isEdit && !isProperties)
		{
			return null;
		}
		if (!info.HasItemUri)
		{
			return null;
		}
		// Data layout is [environment name, SP]. When SP is present, the environment name is
		// written even if it is null, so that SP stays at index 1.
		string[]? data;
		if (info.SP != null)
		{
			data = new[] { info.Environmentname, info.SP };
		}
		else if (info.Environmentname != null)
		{
			data = new[] { info.Environmentname };
		}
		else
		{
			data = null;
		}
		return BuildForEditProperties(isEdit, info.AllItemUris.ToArray(), data);
	}

	public IPCMessageWrapper? BuildForEditProperties(bool isEdit, string[] allItemUris, string[]? data = null)
	{
		var cmd = isEdit ? IPCMessageCommands.Edit : IPCMessageCommands.Properties;
		// The first URI goes into ItemUri and the rest into ItemUris. An empty array gives a null
		// ItemUri and an empty ItemUris, which the reading overload rejects.
		return BuildMessage(cmd, allItemUris.FirstOrDefault(), data, allItemUris.Skip(1).ToArray());
	}

	public IPCMessageEditPropertiesResult? BuildForEditProperties(IPCMessage message)
	{
		if (message == null)
		{
			return null;
		}
		if (IPCMessageCommands.Edit != message.Command && IPCMessageCommands.Properties != message.Command)
		{
			return null;
		}
		if (message.ItemUri == null && !(message.ItemUris?.Any() ?? false))
		{
			return null;
		}
		var encodedItemUris = new List<string>();
		if (message.ItemUri != null)
		{
			encodedItemUris.Add(message.ItemUri);
		}
		if (message.ItemUris != null)
		{
			encodedItemUris.AddRange(message.ItemUris);
		}
		// Data is optional for these commands; when it is absent, both values are null.
		string? environmentname = message.Data?.ElementAtOrDefault(0);
		var sP = message.Data?.ElementAtOrDefault(1);
		return new IPCMessageEditPropertiesResult(encodedItemUris, environmentname, sP, Log);
	}
}
