/*
 * Wraps a COM HSM storage service, reached by server name, to store, retrieve, delete and
 * duplicate files and change their retention. The service object is connected lazily and kept in
 * _hsm. Each operation sends a one-item request; if the call throws, it logs a warning, reconnects
 * once (replacing _hsm) and repeats the call, and a second failure propagates. A negative hr in
 * the returned struct becomes an HsmException with the struct's error text. GetFileInfo decodes
 * key=value metadata returned in the error-text field, and DuplicateFile falls back to download
 * and re-save when the loaded client module's build is below 23.
 */
using log4net;
using PAMHSMTSVLib;
using Nornenia.Archive;
using Nornenia.Utils;
using static Nornenia.Archive.NorneniaConfigSection;
using NorneniaStopWatch;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using Config = Nornenia.Archive.Config;

namespace Nornenia.ArchiveFileAccess
{
    public class HsmFileAccess
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly SwLog _swLog = new SwLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        private string _server;
        /// <summary>
        /// Cached service connection; it is null until first use and is replaced whenever a failed
        /// call forces a reconnect.
        /// </summary>
        private INorneniaHSM _hsm;
        private bool _useFullText;
        private bool _createCrc32;
        private bool _asciiFileNames;
        /// <summary>
        /// Cached result of IsValidSchedulerReason; it starts unset, is filled on first read and is
        /// then kept for the life of this instance.
        /// </summary>
        private TriState _validScheduledReason;

        public HsmFileAccess(string server, bool useFullText, bool createCrc32)
        {
            _server = server;
            _useFullText = useFullText;
            _createCrc32 = createCrc32;
        }

        /// <summary>
        /// Returns the cached connection and connects on first use; a connect failure surfaces as
        /// HsmException from CreateFileAccessObject.
        /// </summary>
        private INorneniaHSM FileAccessObject
        {
            get
            {
                if (_hsm == null)
                {
                    return CreateFileAccessObject();
                }
                return _hsm;
            }
        }
        /// <summary>
        /// Always makes a new connection and stores it in _hsm, so the retry paths also update the
        /// shared field. COM failures keep their HRESULT in the HsmException; any other exception
        /// is reported with code 0.
        /// </summary>
        private INorneniaHSM CreateFileAccessObject()
        {
            using (var stopWatch = NorneniaStopWatch.NorneniaStopWatch.Create(_swLog, nameof(CreateFileAccessObject), _server))
            {
                try
                {
                    _hsm = Helper.ConnectToService<NorneniaHSMTSvClass, INorneniaHSM>(_server);
                    return _hsm;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    throw new HsmException(this, HsmException.HsmOp.Connect, e, e.ErrorCode, e);
                }
                catch (Exception e)
                {
                    throw new HsmException(this, HsmException.HsmOp.Connect, e, 0, e);
                }
            }
        }

        public void DeleteFile(long hsmId)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("DeleteFile: hsmId={0}", hsmId);
                }
                File_Struct_Del f;
                try
                {
                    FileAccessObject.DeleteFiles(0, 1, ref hsmId, out f);
                }
                catch (Exception e)
                {
                    // Any exception triggers one reconnect and the identical call; if that also
                    // throws, the exception leaves DeleteFile unwrapped.
                    _log.Warn($"Exception thrown for DeleteFile hsmId={hsmId}", e);
                    CreateFileAccessObject().DeleteFiles(0, 1, ref hsmId, out f);
                }
                
                // A call that returns normally can still report failure through a negative hr in
                // the result struct.
                if (f.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.DeleteFile, f.bsErrorText, f.hr);
                }
            }
        }

        public FileOut GetFile(long hsmId)
        {
            FileOut result = new FileOut();
            // Fills a fresh FileOut through the ref overload.
            GetFile(hsmId, ref result);
            return result;
        }
        public void GetFile(long hsmId, ref FileOut fo)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("GetFile: hsmId={0}", hsmId);
                }
                File_Struct_Out f;
                try
                {
                    FileAccessObject.RetrieveFiles(0, 1, ref hsmId, out f);
                }
                catch (Exception e)
                {
                    _log.Warn($"Exception thrown for RetrieveFiles hsmId={hsmId}", e);
                    CreateFileAccessObject().RetrieveFiles(0, 1, ref hsmId, out f);
                }
                if (f.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.GetFile, f.bsErrorText, f.hr);
                }
                // The retrieved COM stream becomes the FileOut's readable stream, and the MD5 is
                // taken from the service rather than computed from the data.
                fo.File = new HsmStreamReader(f.pFile);
                fo.Md5 = new Archive.Md5Value(f.bsMD5);
                fo.FileName = f.bsFileName;
                // FileSize is not read from the result; -1 is stored instead.
                fo.FileSize = -1;
            }
        }

        public IDictionary<string, string> GetFileInfo(long hsmId)
        {
            return GetFileInfo(hsmId, false);
        }

        public IDictionary<string, string> GetFileInfo(long hsmIdOrFileId, bool isfileId)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                // Base request flags; a lookup by file id adds 0x101, giving 0x30000101.
                int extraInfo = 0x30000000;
                if (isfileId)
                {
                    extraInfo |= 0x101;
                }

                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("{0}: {1}", isfileId ? "GetFileInfo by fileID" : "GetFileInfo by hsmID",  hsmIdOrFileId);
                }
                File_Struct_Out f;
                try
                {
                    FileAccessObject.RetrieveFiles(extraInfo, 1, ref hsmIdOrFileId, out f);
                }
                catch (Exception e)
                {
                    _log.Warn($"Exception thrown for RetrieveFiles {(isfileId ? "fileId" : "hsmId")}={hsmIdOrFileId}", e);
                    CreateFileAccessObject().RetrieveFiles(extraInfo, 1, ref hsmIdOrFileId, out f);
                }
                if (f.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.GetFile, f.bsErrorText, f.hr);
                }
                // The metadata arrives in bsErrorText, so a call that succeeds but returns no text
                // cannot be answered and is rejected.
                if (string.IsNullOrEmpty(f.bsErrorText))
                {
                    throw new NotSupportedException("Resulting bsErrorText is null/empty,");
                }

                // Keys match case-insensitively, so lookups such as FileExpirationDate work
                // whatever case the service used.
                Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                if (!string.IsNullOrEmpty(f.bsErrorText))
                {//extra info
                    // The text is parsed with connection-string rules; for example "A=1;B=x" gives
                    // keys A and B with values "1" and "x".
                    DbConnectionStringBuilder extraInfo2 = new DbConnectionStringBuilder();
                    extraInfo2.ConnectionString = f.bsErrorText;
                    foreach (string key in extraInfo2.Keys)
                    {
                        result[key] = Convert.ToString(extraInfo2[key]);
                    }
                }

                // FileID is added only for hsm-id lookups, using the id that was passed in.
                if (!isfileId)
                {
                    result["FileID"] = hsmIdOrFileId.ToString();
                }
                // These are set last, so they override any same-named keys from the parsed text.
                result["FileName"] = f.bsFileName;
                result["FileMd5"] = f.bsMD5;
                return result;
            }
        }
        /// <summary>
        /// Returns null when the dictionary is null, when the FileExpirationDate key is missing, or
        /// when its value does not match the format.
        /// </summary>
        public static DateTime? TryGetRetentionDate(IDictionary<string, string> hsmFileInfo)
        {
            if (hsmFileInfo == null)
            {
                return null;
            }
            string strDateTime;
            if (hsmFileInfo.TryGetValue("FileExpirationDate", out strDateTime))
            {
                string format = "yyyyMMddHHmmss"; //The year, month, and day, followed by the hour, minute, and second of the storage time. This parameter is intended to be read by the third-party application.

                // AssumeUniversal without AdjustToUniversal reads the digits as UTC and returns
                // the time converted to local time; spaces around and inside the value are
                // tolerated.
                if (DateTime.TryParseExact(strDateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite, out DateTime dt))
                {
                    return dt;
                }
            }
            return null;
        }

        /// <summary>
        /// When true, SaveFile passes names through SanitizeFileName before sending them to the
        /// service; the stream wrapper still receives the original name.
        /// </summary>
        public bool AsciiFileNames
        {
            set { _asciiFileNames = value; }
            get { return _asciiFileNames; }
        }

        /// <summary>
        /// Builds an ASCII-only name. FormD splits accented letters into a base letter and a
        /// combining mark, and the mark, being 127 or above, is dropped. Spaces become underscores,
        /// and control characters, DEL and the listed reserved characters are removed; for example
        /// "Ré sumé?.pdf" becomes "Re_sume.pdf". A null input throws on input.Length.
        /// </summary>
        private static string SanitizeFileName(string input)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(input.Length);
            char[] illegalFnChars = new char[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

            input = input.Normalize(System.Text.NormalizationForm.FormD);
            foreach (char c in input)
            {
                if (c == ' ')
                {
                    sb.Append('_');
                }
                else if (c > ' ' && c < 127)
                {
                    if (Array.IndexOf(illegalFnChars, c) < 0) //filter out illegal filename chars, as the HSM data movers will also fail on such filenames after sanitation.
                    {
                        sb.Append(c);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Scans the modules loaded in the current process and returns the first whose name matches
        /// either of the two names, ignoring case, or null if none does.
        /// </summary>
        private static System.Diagnostics.ProcessModule FindInterestingModule()
        {
            // always look for the NorneniaAccessTH2100 module, since NorneniaConfig.exe has pipeclients that use it
            foreach (System.Diagnostics.ProcessModule m in System.Diagnostics.Process.GetCurrentProcess().Modules)
            {
                if (String.Compare(m.ModuleName, "windows", true) == 0 || String.Compare(m.ModuleName, "NorneniaAccessTH2100.HSM.Client.dll", true) == 0)
                {
                    return m;
                }
            }
            return null;
        }
        /// <summary>
        /// Decides once per instance whether DuplicateFiles can be used directly, from the build
        /// part of the module FindInterestingModule finds; for example build 22 gives false and
        /// build 23 gives true.
        /// </summary>
        private bool IsValidSchedulerReason
        {
            get
            {
                if (_validScheduledReason.IsNotSet)
                {
                    try
                    {
                        System.Diagnostics.ProcessModule m = FindInterestingModule();
                        if (m == null)
                        {//cause load of the module
                            // Listing schemes goes through the service connection, after which the
                            // module list is searched again; the scheme list itself is not used.
                            HsmSchemeInfo[] x = FileAccessObject.ListSchemes();
                            m = FindInterestingModule(); //retry
                        }
                        if (m == null)
                        {
                            _validScheduledReason = true; // in doubt return true (prev. version behaviour)
                        }
                        else
                        {
                            _validScheduledReason = m.FileVersionInfo.FileBuildPart >= 23;
                            if (!_validScheduledReason)
                            {
                                _log.Warn("Upgrade TernHSM/TernINF to a version better than 3.0.0.23; retention time for files is wrong!");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // On an exception the field stays unset, so the check below records false
                        // and later reads do not repeat the probe.
                        _log.Warn("Upgrade TernHSM/TernINF to a version better than 3.0.0.23; retention time for files is wrong!", e);
                    }
                    if (_validScheduledReason.IsNotSet)
                    {//we suppose its not
                        _validScheduledReason = false;
                    }
                }
                return _validScheduledReason;
            }
        }
        /// <summary>
        /// Uploads the client's stream under the given scheme and retention in months and records
        /// the returned server id on info. It returns a FileID carrying CRC and hsm id when the
        /// wrapper yields a CRC, otherwise info.Id.
        /// </summary>
        public FileID SaveFile(INorneniaFileInfo info, int hsmScheme, int retention)
        {
            File_Struct_IDRet fid;
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog, nameof(SaveFile), hsmScheme))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("file name='{0}' size={1}, hsmScheme={2}", info.Name, info.Size, hsmScheme);
                }

                INorneniaHSM fileAccessObject = FileAccessObject;
                tagFile_Struct_In f = new tagFile_Struct_In();
                string fileName = _asciiFileNames ? SanitizeFileName(info.Name) : info.Name;
                // The wrapper receives the createCrc32 setting, and its Crc32() result decides the
                // return value after the upload.
                var stream = new ISreamWrapper(info.ClientFile, info.Name, _createCrc32);
                
                f.addInfo.RetentionTimeMonths = retention;
                f.addInfo.SchemaID = hsmScheme;
                f.bsFileName = fileName;
                f.bsStreamName = string.Empty;
                f.bsMD5 = info.ClientMd5.AsString;
                f.FileSize = info.Size;
                f.fullText.fullTextFileProps = string.Empty;
                // Full-text indexing is requested only when useFullText was set in the
                // constructor.
                f.fullText.fullTextProdToken = _useFullText ? 0x40000 : 0;
                f.fullText.fullTextUserToken = 0;
                f.lFileType = 0;
                f.pFile = stream;

                try
                {
                    // On failure the same struct f, including the same stream wrapper, is sent
                    // again over a fresh connection.
                    fileAccessObject.StoreFilesMulti(0, 1, ref f, out fid);
                }
                catch (Exception e)
                {
                    _log.Warn("Exception thrown for StoreFilesMulti", e);
                    fileAccessObject = CreateFileAccessObject();
                    fileAccessObject.StoreFilesMulti(0, 1, ref f, out fid);
                }
                if (fid.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.SaveFile, fid.bsErrorText, fid.hr);
                }
                // Records the new server id on info before choosing what to return.
                info.SetServerFile(fid.FileID);

                // crc32 and hsmid are required if we are to be able to call GetFileInfo based on fileId
                if (stream.Crc32() != null)
                {
                    FileID r = new FileID { otherID = stream.Crc32(), hsmID = fid.FileID};
                    return r;
                }

                return info.Id;
            }
        }
        /// <summary>
        /// Adds addMonths to the retention of one stored file through a one-entry
        /// ChangeRetentionTimes request, with the same retry-once and negative-hr handling as the
        /// other calls.
        /// </summary>
        public void ExtendRetentionTime(long hsmId, int addMonths)
        {
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("ExtendRetentionTime: hsmId={0}, add months={1}", hsmId, addMonths);
                }
                ChangeRetentionTime ct;
                ct.addMonths = addMonths;
                ct.HSMID = hsmId;
                File_Struct_Ret fr;
                try
                {
                    FileAccessObject.ChangeRetentionTimes(1, ref ct, out fr);
                }
                catch (Exception e)
                {
                    _log.Warn($"Exception thrown for ChangeRetentionTimes hsmId={hsmId}", e);
                    CreateFileAccessObject().ChangeRetentionTimes(1, ref ct, out fr);
                }
                if (fr.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.ExtendRetentionTime, fr.bsErrorText, fr.hr);
                }
            }
        }
        /// <summary>
        /// Copies a stored file into another scheme with a new retention. It uses the service's
        /// DuplicateFiles, or, when IsValidSchedulerReason is false, downloads the file and saves
        /// it again through SaveFile.
        /// </summary>
        public FileID DuplicateFile(long hsmId, INorneniaFileInfo info, int hsmScheme, int retention)
        {
            File_Struct_Duplicate f = new File_Struct_Duplicate();
            using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                if (_log.IsInfoEnabled)
                {
                    _log.InfoFormat("DuplicateFile: hsmId={0}, hsmScheme={1}, retention={2}", hsmId, hsmScheme, retention);
                }
                File_Struct_IDRet fid;
                if (!IsValidSchedulerReason) //this is a work around, you should not use DuplicateFiles with TernHSM/TernINF ver. < 3.0.0.23 since the retention gets messed up
                {
                    
                    using (var fo = GetFile(hsmId)) //download/upload here instead of DuplicateFiles command, checking md5 when downloading and then uploading to the server.
                    {
                        // The cast to object makes this a plain reference null check, bypassing
                        // any equality operator overloaded on the MD5 type.
                        if ((object)info.ClientMd5 != null)
                        {
                            if (fo.Md5 != info.ClientMd5) //client md5 is always correct, compare these to avoid unnecessary traffic
                            {
                                throw new NorneniaDataCorruptionException(this, info.ClientMd5.AsString, fo.Md5.AsString);
                            }
                        }
                        
                        // info now points at the downloaded stream; SaveFile runs inside the using
                        // block, so the stream is read before fo is disposed.
                        info.ChangeClientFile(fo.File, info.Size, fo.Md5);
                        return SaveFile(info, hsmScheme, retention);
                    }
                }
                f.HSMID = hsmId;
                // An empty name is sent for the copy.
                f.bsFileName = string.Empty;
                f.addInfo.SchemaID = hsmScheme;
                f.addInfo.RetentionTimeMonths = retention;
                f.fullText.fullTextFileProps = string.Empty;
                f.fullText.fullTextProdToken = _useFullText ? 0x40000 : 0;
                f.fullText.fullTextUserToken = 0;
                try
                {
                    FileAccessObject.DuplicateFiles(1, ref f, out fid);
                }
                catch (Exception e)
                {
                    _log.Warn($"Exception thrown for DuplicateFile hsmId={hsmId}", e);
                    CreateFileAccessObject().DuplicateFiles(1, ref f, out fid);
                }
                if (fid.hr < 0)
                {
                    throw new HsmException(this, HsmException.HsmOp.DuplicateFile, fid.bsErrorText, fid.hr);
                }
                // As in SaveFile, the new server id is stored on info; this path returns a FileID
                // built from the id alone.
                info.SetServerFile(fid.FileID);
#pragma warning disable CS0612 // Type or member is obsolete
                return new FileID(fid.FileID);
#pragma warning restore CS0612 // Type or member is obsolete
            }
        }
        /// <summary>
        /// Maps every scheme the service lists into a SchemeInfo, passing true as the last
        /// argument; unlike the other calls, it has no reconnect-and-retry.
        /// </summary>
        public IList<Archive.Config.Client.SchemeInfo> ListSchemes()
        {
            INorneniaHSM fileAccessObject = FileAccessObject;
            List<Archive.Config.Client.SchemeInfo> result = new List<Archive.Config.Client.SchemeInfo>();
            foreach (HsmSchemeInfo schemLsi in fileAccessObject.ListSchemes())
            {
                result.Add(new Archive.Config.Client.SchemeInfo(schemLsi.SchemeID, schemLsi.schemeName, schemLsi.storeName, true));
            }
            return result;
        }
    }
}
