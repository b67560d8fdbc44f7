/*
 * Converts a file handle between the service contract and common types by copying its single Data
 * member, with one method for each direction.
 */
using cyroRel.Common;


namespace cyroRel.API.GRPC;
public static class WcfNorneniaFileHandleExtensions
{
    /// <summary>
    /// Dereferences its argument, which is why callers invoke it with ?. on a possibly null handle.
    /// </summary>
    public static NorneniaFileHandle FromWcfNorneniaFileHandle(this cyroRel.API.Service.NorneniaFileHandle norneniaFileHandle)
    {
        var output = new NorneniaFileHandle
        {
            Data = norneniaFileHandle.Data
        };
        return output;
    }
    /// <summary>
    /// The reverse of FromWcfNorneniaFileHandle, with the same need for a non-null argument.
    /// </summary>
    public static cyroRel.API.Service.NorneniaFileHandle ToWcfNorneniaFileHandle(this NorneniaFileHandle norneniaFileHandle)
    {
        var output = new cyroRel.API.Service.NorneniaFileHandle
        {
            Data = norneniaFileHandle.Data
        };
        return output;
    }
}
