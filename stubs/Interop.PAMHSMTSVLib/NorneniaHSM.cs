// Stand-in for the COM interop assembly of PAMHSMTSVLib (the HSM storage service "NorneniaHSMTSv",
// reached over DCOM by 062 HsmFileAccess through Nornenia.Utils.Helper.ConnectToService). The type
// library is not in the repo and no registry serves it: the structs and the interface are declared
// with the members HsmFileAccess uses. The type library's CLSID is unknown, so the coclass cannot
// reach the server: creating it fails as COM activation of an unregistered class does
// (REGDB_E_CLASSNOTREG).
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PAMHSMTSVLib
{
    public struct AddInfo
    {
        public int RetentionTimeMonths;
        public int SchemaID;
    }

    public struct FullTextInfo
    {
        public string fullTextFileProps;
        public int fullTextProdToken;
        public int fullTextUserToken;
    }

    public struct tagFile_Struct_In
    {
        public AddInfo addInfo;
        public string bsFileName;
        public string bsStreamName;
        public string bsMD5;
        public long FileSize;
        public FullTextInfo fullText;
        public int lFileType;
        public IStream pFile;
    }

    public struct File_Struct_Out
    {
        public int hr;
        public string bsErrorText;
        public string bsFileName;
        public string bsMD5;
        public IStream pFile;
    }

    public struct File_Struct_Del
    {
        public int hr;
        public string bsErrorText;
    }

    public struct File_Struct_IDRet
    {
        public int hr;
        public string bsErrorText;
        public long FileID;
    }

    public struct File_Struct_Ret
    {
        public int hr;
        public string bsErrorText;
    }

    public struct ChangeRetentionTime
    {
        public long HSMID;
        public int addMonths;
    }

    public struct File_Struct_Duplicate
    {
        public long HSMID;
        public string bsFileName;
        public AddInfo addInfo;
        public FullTextInfo fullText;
    }

    public struct HsmSchemeInfo
    {
        public int SchemeID;
        public string schemeName;
        public string storeName;
    }

    public interface INorneniaHSM
    {
        void StoreFilesMulti(int flags, int count, ref tagFile_Struct_In files, out File_Struct_IDRet result);

        void RetrieveFiles(int flags, int count, ref long hsmIds, out File_Struct_Out result);

        void DeleteFiles(int flags, int count, ref long hsmIds, out File_Struct_Del result);

        void DuplicateFiles(int count, ref File_Struct_Duplicate files, out File_Struct_IDRet result);

        void ChangeRetentionTimes(int count, ref ChangeRetentionTime changes, out File_Struct_Ret result);

        HsmSchemeInfo[] ListSchemes();
    }

    public class NorneniaHSMTSvClass : INorneniaHSM
    {
        public NorneniaHSMTSvClass()
        {
            throw new COMException("Class not registered: NorneniaHSMTSv (PAMHSMTSVLib interop stand-in; the HSM COM server and its CLSID are not available).", unchecked((int)0x80040154));
        }

        /// <summary>
        /// Every member throws the same REGDB_E_CLASSNOTREG COMException instead of forwarding the
        /// call to the COM server as an interop coclass does. None of them can be reached anyway,
        /// because the constructor throws first.
        /// </summary>
        public void StoreFilesMulti(int flags, int count, ref tagFile_Struct_In files, out File_Struct_IDRet result) => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));

        public void RetrieveFiles(int flags, int count, ref long hsmIds, out File_Struct_Out result) => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));

        public void DeleteFiles(int flags, int count, ref long hsmIds, out File_Struct_Del result) => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));

        public void DuplicateFiles(int count, ref File_Struct_Duplicate files, out File_Struct_IDRet result) => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));

        public void ChangeRetentionTimes(int count, ref ChangeRetentionTime changes, out File_Struct_Ret result) => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));

        public HsmSchemeInfo[] ListSchemes() => throw new COMException("NorneniaHSMTSv not connected", unchecked((int)0x80040154));
    }
}
