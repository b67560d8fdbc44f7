// Stand-in for the COM interop assembly of PAMFIFLib (the "file interchange" object that 062
// Nornenia3FileAccess fills and hands to the Nornenia 3 access module). The type library is not in
// the repo and no registry serves it. The object only carries values between the caller and the
// access module, so the stand-in holds them as plain properties.
namespace PAMFIFLib
{
    public interface INorneniaFileInterchangeF5
    {
        int CONMEDID { get; set; }
        int CRCValue { get; set; }
        string StoreID { get; set; }
        string FullRemotePathAndFile { get; set; }
        string FileIDString { get; set; }
        object ArchiveStream { get; set; }
        long FileSize { get; set; }
    }

    public class NorneniaFileInterchangeFClass : INorneniaFileInterchangeF5
    {
        public int CONMEDID { get; set; }
        public int CRCValue { get; set; }
        public string StoreID { get; set; }
        public string FullRemotePathAndFile { get; set; }
        public string FileIDString { get; set; }
        public object ArchiveStream { get; set; }
        public long FileSize { get; set; }
    }
}
