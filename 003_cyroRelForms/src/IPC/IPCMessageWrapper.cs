/*
 * Holds a non-null IPCMessage and sends it through the given helper's SendCommandSessionLocal,
 * passing the argument "sync".
 */
using Nornenia.Unify.Common;
using cyroRel.API.IPC;
using cyroRel.Forms.IPC;

namespace cyroRel.Forms.IPC;

public class IPCMessageWrapper
{
	public IPCMessageWrapper(IPCMessage message)
	{
		this.Message = message ?? throw new ArgumentNullException(nameof(message));
	}

	public IPCMessage Message { get; }

	public void FirstTimeAction(cyroRel.API.IPC.IHelper ipcHelper)
	{
		ipcHelper.SendCommandSessionLocal(this.Message, "sync");
	}
}
