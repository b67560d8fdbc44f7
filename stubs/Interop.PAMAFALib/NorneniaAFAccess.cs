// Stand-in for the COM interop assembly of PAMAFALib (the Nornenia 3 archive file access module,
// NorneniaAccessTH2100.dll, used by 062 Nornenia3FileAccess). The type library is not in the repo
// and no registry serves it, and its CLSID is unknown, so the coclass cannot reach the module:
// creating it fails as COM activation of an unregistered class does (REGDB_E_CLASSNOTREG).
using System.Runtime.InteropServices;

namespace PAMAFALib
{
    public interface NorneniaAFAccess
    {
        /// <summary>Fetches the file the interchange object describes into its ArchiveStream.</summary>
        void ExecuteRetrieve(object fileInterchange);
    }

    public class NorneniaAFAccessClass : NorneniaAFAccess
    {
        public NorneniaAFAccessClass()
        {
            throw new COMException("Class not registered: NorneniaAFAccess (PAMAFALib interop stand-in; the Nornenia 3 access module and its CLSID are not available).", unchecked((int)0x80040154));
        }

        public void ExecuteRetrieve(object fileInterchange) => throw new COMException("NorneniaAFAccess not connected", unchecked((int)0x80040154));
    }
}
