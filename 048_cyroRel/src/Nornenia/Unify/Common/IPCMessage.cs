/*
 * Carries a command with one item URI, several item URIs or string data between processes. Only
 * the DataContract serializer sees it; ToString prints all four members.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    /// <summary>A message between the cyroRel processes (client, sync, shell, Office add-ins).</summary>
    [Serializable, DataContract]
    public class IPCMessage
    {
        [DataMember] public IPCMessageCommands Command { get; set; }
        [DataMember] public string ItemUri { get; set; }
        [DataMember] public string[] ItemUris { get; set; }
        [DataMember] public string[] Data { get; set; }

        public override string ToString() => $"IPCMessage: Command='{Command}', ItemUri='{ItemUri.ToStringEx()}', ItemUris='{ItemUris.ToStringEx()}', Data='{Data.ToStringEx()}'";
    }
}
