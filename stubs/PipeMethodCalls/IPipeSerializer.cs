// Stand-in for the PipeMethodCalls library (not served by any registry): the serializer contract
// that 062 Jobs.cs implements (PipeMethodCallsNorneniaArchiveAccessSerializer). The pipe server and
// client classes (PipeServerWithCallback, PipeClientWithCallback) are used only by 062 JobHost.cs
// and JobManager.cs, which wait for the archive engine and are not in the build yet.
using System;

namespace PipeMethodCalls
{
    /// <summary>Turns the arguments and results of pipe method calls into bytes and back.</summary>
    public interface IPipeSerializer
    {
        byte[] Serialize(object o);

        object Deserialize(byte[] data, Type type);
    }
}
