// Stand-in for the cyroRel.Core server: the file transfers of the document services — uploads being received part by
// part and contents handed out for download part by part — each kept by its file handle for the life of the process.
using System.Security.Cryptography;

namespace cyroRel.Core;

public partial class Store
{
    /// <summary>The transfers by handle (hex of the handle's bytes).</summary>
    private readonly Dictionary<string, MemoryStream> transfers = new();

    /// <summary>A new transfer holding the bytes given; its handle.</summary>
    public byte[] StartTransfer(byte[] content)
    {
        var handle = RandomNumberGenerator.GetBytes(16);
        var data = new MemoryStream();
        data.Write(content);
        lock (sync)
            transfers[Convert.ToHexString(handle)] = data;
        return handle;
    }

    /// <summary>The transfer of a handle; an unknown handle is null.</summary>
    public MemoryStream? FindTransfer(byte[]? handle)
    {
        lock (sync)
            return handle == null ? null : transfers.GetValueOrDefault(Convert.ToHexString(handle));
    }

    /// <summary>Takes an upload out of the transfers (its content goes into a document).</summary>
    public byte[]? TakeTransfer(byte[]? handle)
    {
        lock (sync)
        {
            if (handle == null || !transfers.Remove(Convert.ToHexString(handle), out var data))
                return null;
            return data.ToArray();
        }
    }
}
