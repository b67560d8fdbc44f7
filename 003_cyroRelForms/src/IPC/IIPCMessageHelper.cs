/*
 * Builds IPC messages for command actions and property editing from URI info or raw values, and
 * reads the matching result back from a received message.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.IPC;

public interface IIPCMessageHelper
{
    IPCMessageWrapper BuildForCommandAction(CyroRelUriInfo info);
    IPCMessageCommandActionResult BuildForCommandAction(IPCMessage message);
    
    IPCMessageWrapper BuildForEditProperties(CyroRelUriInfo info);
    /// <summary>
    /// data defaults to null, so a call may pass only the edit flag and item URIs.
    /// </summary>
    IPCMessageWrapper BuildForEditProperties(bool isEdit, string[] allItemUris, string[] data = null);
    IPCMessageEditPropertiesResult BuildForEditProperties(IPCMessage message);
}
