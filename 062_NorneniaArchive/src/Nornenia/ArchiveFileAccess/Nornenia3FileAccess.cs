/*
 * Retrieves one archived file through a COM access object and hands it back as a stream with its
 * MD5, name and size. The access object is created on first use and cached, and at creation the
 * loaded NorneniaAccessTH2100.dll must be at least version 3.2900.88. GetFile fills a request
 * object from the Nornenia3File, runs the retrieve, then wraps the returned COM stream.
 */
using System;
using System.IO;

using log4net;

using PAMAFALib;
using PAMFIFLib;

using Nornenia.Archive;
using Nornenia.Utils;
using NorneniaStopWatch;

namespace Nornenia.ArchiveFileAccess
{
    public class Nornenia3FileAccess
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly SwLog _swLog = new SwLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null until the first read of NorneniaAFAccessInstance; after that every GetFile call on
        /// this instance reuses the same object.
        /// </summary>
        private NorneniaAFAccess _pAC;

        public Nornenia3FileAccess()
        {
        }

        /// <summary>
        /// Throws only when the module is loaded and fails every check; if it is not loaded,
        /// nothing is checked. The parts are compared in order of precedence: major, then minor,
        /// then build.
        /// </summary>
        void CheckLoadedVersion(Int32 version1, Int32 version2, Int32 version3)
        {
            foreach (System.Diagnostics.ProcessModule m in System.Diagnostics.Process.GetCurrentProcess().Modules)
            {
                if (m.ModuleName.Equals("NorneniaAccessTH2100.dll", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (m.FileVersionInfo.FileMajorPart > version1)
                    {
                        return;
                    }
                    else if (m.FileVersionInfo.FileMajorPart == version1 && m.FileVersionInfo.FileMinorPart > version2)
                    {
                        return;
                    }
                    else if (m.FileVersionInfo.FileMajorPart == version1 && m.FileVersionInfo.FileMinorPart == version2 && m.FileVersionInfo.FileBuildPart >= version3)
                    {
                        return;
                    }
                    else
                    {
                        throw new FileLoadException($"{version1}.{version2}.{version3} or higher of 'NorneniaAccessTH2100.dll' is required");
                    }

                }
            }
        }

        private NorneniaAFAccess NorneniaAFAccessInstance
        {
            get
            {
                using (NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
                {

                    // The version check runs only on this first access, right after the object is
                    // created, so it sees the modules loaded at that point.
                    if (_pAC == null)
                    {
                        _pAC = new NorneniaAFAccessClass();
                        CheckLoadedVersion(3, 2900, 88);
                    }
                    return _pAC;
                }
            }
        }

        public void GetFile(Nornenia3File file, ref FileOut fo)
        {
            using(NorneniaStopWatch.NorneniaStopWatch.Create(_swLog))
            {
                _log.InfoFormat("GetFile: file={0}", file);
                NorneniaAFAccess norneniaAFAccess = this.NorneniaAFAccessInstance;
                INorneniaFileInterchangeF5 norneniaFileInterchange = new NorneniaFileInterchangeFClass();
                // Copies each identifying field of the file onto the request object before
                // ExecuteRetrieve reads it.
                norneniaFileInterchange.CONMEDID = file.Med;
                norneniaFileInterchange.CRCValue = file.Crc32;
                norneniaFileInterchange.StoreID = file.Store;
                norneniaFileInterchange.FullRemotePathAndFile = file.Path;
                norneniaFileInterchange.FileIDString = file.CenteraID;
                norneniaAFAccess.ExecuteRetrieve(norneniaFileInterchange);
                // The archive stream is cast through object to the COM IStream interface so that
                // HsmStreamReader can wrap it as a .NET Stream.
                Stream s = new HsmStreamReader((System.Runtime.InteropServices.ComTypes.IStream)(object)norneniaFileInterchange.ArchiveStream);
                fo.Md5 = Helper.CreateMD5(s);
                // Computing the MD5 reads the stream to its end, so it must be moved back to the
                // start before the caller gets it.
                long position = s.Seek(0, SeekOrigin.Begin);//rewind
                fo.File = s;
                fo.FileName = file.FileName;
                // The size comes from the request object, not from the stream's length.
                fo.FileSize = norneniaFileInterchange.FileSize;
            }
        }
    }
}
