/*
 * Translates between file extensions and MIME types using two lookup tables that are built lazily
 * in static fields. It also has private helpers that ask Windows for a type, either by sniffing a
 * file's first bytes through urlmon's FindMimeFromData or by reading the Content Type value under
 * HKEY_CLASSES_ROOT. The public methods first call initialized, which fills each table only while
 * it is still null, then lower-case their key and look it up. Unknown extensions fall back to
 * "application/octet-stream" and unknown MIME types to an empty string. Because the two tables are
 * kept separately, a round trip can change the extension, as ".jpeg" to "image/jpeg" back to
 * ".jpg".
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Collections.Generic;

namespace BriveVan
{
    /// <summary>
    /// Hides the class from COM clients even when the assembly as a whole is marked COM-visible.
    /// </summary>
    [ComVisible(false)]
    public class MIMEResolver
    {
        /// <summary>
        /// Binds urlmon's FindMimeFromData, which inspects a byte buffer, with the URL or file name
        /// as a hint, and writes back a MIME type. Strings go as UTF-16 pointers, and
        /// SizeParamIndex = 3 tells the marshaller that the length of pBuffer is given by cbSize,
        /// the fourth parameter counting from zero. SetLastError is false, so the only failure
        /// signal is the returned HRESULT. On success ppwzMimeOut receives a native string that the
        /// caller must free with CoTaskMemFree.
        /// </summary>
        [DllImport("urlmon.dll",
         CharSet = CharSet.Unicode,
         ExactSpelling = true,
         SetLastError = false)]
        extern private static int FindMimeFromData(
             IntPtr pBC,
             [MarshalAs(UnmanagedType.LPWStr)] 
                    string pwzUrl,
             [MarshalAs(UnmanagedType.LPArray, 
                     ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)]
                    byte[] pBuffer,
             Int32 cbSize,
             [MarshalAs(UnmanagedType.LPWStr)]
                    string pwzMimeProposed,
             Int32 dwMimeFlags,
             out IntPtr ppwzMimeOut,
             Int32 dwReserved
        );

        /// <summary>
        /// Detects a type from content rather than from the extension alone. It hands at most the
        /// first 4096 bytes of the file, along with the file name, to FindMimeFromData, then copies
        /// out and frees the string it returns. A missing file throws FileNotFoundException before
        /// anything is read, and a failing native call is raised as the exception matching its
        /// HRESULT.
        /// </summary>
        private static string getMimeFromFile(string strFileName)
        {
            if (!File.Exists(strFileName))
                throw new FileNotFoundException(strFileName + " not found");

            IntPtr mimeout;
            // The buffer size is the file's length capped at 4096, so a 10,000-byte file sends
            // 4096 bytes and a 300-byte file sends all 300; an empty file gives a zero-length
            // buffer.
            int MaxContent = (int)new FileInfo(strFileName).Length;

            if (MaxContent > 4096) MaxContent = 4096;


            // The stream is opened and closed around the single read, so the file handle is
            // released before the native call runs.
            var fs = File.OpenRead(strFileName);
            byte[] buf = new byte[MaxContent];
            // The buffer is filled by one Read call and handed on with the size computed above.
            fs.Read(buf, 0, MaxContent);
            fs.Close();


            // This passes no bind context and no proposed type, with flags and reserved both 0;
            // the file name goes in as the URL so its extension can inform the guess alongside the
            // bytes.
            var result = FindMimeFromData(IntPtr.Zero, strFileName, buf, MaxContent, null, 0, out mimeout, 0);

            // Any result other than 0 (S_OK) is converted by GetExceptionForHR and thrown, so
            // mimeout is read only after a successful call.
            if (result != 0)
                throw Marshal.GetExceptionForHR(result);

            // The native string is copied into a managed string first and only then freed;
            // swapping these two lines would read memory that has already been released.
            string mime = Marshal.PtrToStringUni(mimeout);
            Marshal.FreeCoTaskMem(mimeout);

            return mime;
        }


        /// <summary>
        /// Asks the registry: opens the key under HKEY_CLASSES_ROOT named by the extension, such as
        /// ".pdf", and returns its Content Type value as text. When the key is missing OpenSubKey
        /// returns null, and when the value is missing GetValue returns null; in either case the
        /// next member call throws. The catch turns that, or any other exception, into an empty
        /// string.
        /// </summary>
        private static string getMimeType(FileInfo fi)
        {
            try
            {
                RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(fi.Extension);
                object objValue = regKey.GetValue("Content Type");
                return objValue.ToString();
            }
            catch (Exception)
            {
                // Every failure, whatever its cause, comes back as an empty string rather than as
                // null or an exception.
                return "";
            }
        }


        /// <summary>
        /// Forward table, keyed by lower-case extension with its leading dot and mapping to a MIME
        /// type; it stays null until initialized runs.
        /// </summary>
        static Dictionary<string, string> mimes;
        /// <summary>
        /// Reverse table, keyed by lower-case MIME type and holding one extension per type; it
        /// stays null until initialized runs.
        /// </summary>
        static Dictionary<string, string> extensions;

        /// <summary>
        /// Builds both tables on first use and does nothing on later calls, since each block runs
        /// only while its field is null. Dictionary.Add throws ArgumentException on a key that is
        /// already present, so every key within one table must be unique. A repeated key would make
        /// Add throw partway through, and since the field is already assigned by then, later calls
        /// would skip the fill and see only the entries added before it.
        /// </summary>
        private static void initialized()
        {
            if (mimes == null)
            {
                mimes = new Dictionary<string, string>();

                // Keys must stay lower case because every lookup lower-cases its input, so a key
                // added as ".PDF" could never be found. Several extensions share one type here,
                // such as ".htm", ".html", ".html-wk" and ".html-wp", which all give "text/html".
                mimes.Add(".123", "application/vnd.lotus123");
                mimes.Add(".alf", "application/x-alf");
                mimes.Add(".bin", "application/octet-stream");
                mimes.Add(".bmp", "image/bmp");
                mimes.Add(".cgm", "image/cgm");
                mimes.Add(".css", "text/css");
                mimes.Add(".doc", "application/msword");
                mimes.Add(".docm", "application/vnd.ms-word.document.macroenabled.12");
                mimes.Add(".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                mimes.Add(".dot", "application/msword");
                mimes.Add(".dotm", "application/vnd.ms-word.document.macroenabled.12");
                mimes.Add(".dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template");
                mimes.Add(".fax", "image/tiff");
                mimes.Add(".gif", "image/gif");
                mimes.Add(".htm", "text/html");
                mimes.Add(".html", "text/html");
                mimes.Add(".html-wk", "text/html");
                mimes.Add(".html-wp", "text/html");
                mimes.Add(".jpg", "image/jpeg");
                mimes.Add(".js", "text/javascript");
                mimes.Add(".lwp", "application/vnd.lotus-wordpro");
                mimes.Add(".mov", "video/quicktime");
                mimes.Add(".mp3", "audio/mpeg");
                mimes.Add(".mpp", "application/vnd.ms-project");
                mimes.Add(".msg", "application/vnd.ms-outlook");
                mimes.Add(".mwp", "application/vnd.lotus-wordpro");
                mimes.Add(".otf", "application/x-otf");
                mimes.Add(".p7m", "application/pkcs7-mime");
                mimes.Add(".p7s", "application/pkcs7-signature");
                mimes.Add(".pcx", "image/pcx");
                mimes.Add(".pdf", "application/pdf");
                mimes.Add(".potm", "application/vnd.ms-powerpoint.template.macroenabled.12");
                mimes.Add(".potx", "application/vnd.openxmlformats-officedocument.presentationml.template");
                mimes.Add(".ppam", "application/vnd.ms-powerpoint.addin.macroenabled.12");
                mimes.Add(".ppsm", "application/vnd.ms-powerpoint.slideshow.macroenabled.12");
                mimes.Add(".ppsx", "application/vnd.openxmlformats-officedocument.presentationml.slideshow");
                mimes.Add(".ppt", "application/vnd.ms-powerpoint");
                mimes.Add(".pptm", "application/vnd.ms-powerpoint.presentation.macroenabled.12");
                mimes.Add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
                mimes.Add(".prz", "application/vnd.lotus-freelance");
                mimes.Add(".ps", "application/postscript");
                mimes.Add(".raw", "application/x-raw");
                mimes.Add(".reo", "application/x-reo");
                mimes.Add(".rpt", "application/x-rpt");
                mimes.Add(".rtf", "application/rtf");
                mimes.Add(".scr", "application/x-scr");
                mimes.Add(".stl", "application/x-stl");
                mimes.Add(".tif", "image/tiff");
                mimes.Add(".tiff", "image/tiff");
                mimes.Add(".txt", "text/plain");
                mimes.Add(".vbs", "text/vbscript");
                mimes.Add(".vsd", "application/vnd.visio");
                mimes.Add(".xlam", "application/vnd.ms-excel.addin.macroenabled.12");
                mimes.Add(".xls", "application/vnd.ms-excel");
                mimes.Add(".xlsb", "application/vnd.ms-excel.sheet.binary.macroenabled.12");
                mimes.Add(".xlsm", "application/vnd.ms-excel.sheet.macroenabled.12");
                mimes.Add(".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                mimes.Add(".xltm", "application/vnd.ms-excel.template.macroenabled.12");
                mimes.Add(".xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template");
                mimes.Add(".xml", "text/xml");
                mimes.Add(".xsl", "text/xsl");
                // The list continues with further extensions; any added here must not repeat an
                // extension above, or Add throws.
                mimes.Add(".3dm", "x-world/x-3dmf");
                mimes.Add(".3dmf", "x-world/x-3dmf");
                mimes.Add(".ai", "application/postscript");
                mimes.Add(".aif", "audio/x-aiff");
                mimes.Add(".aifc", "audio/x-aiff");
                mimes.Add(".aiff", "audio/x-aiff");
                mimes.Add(".asd", "application/astound");
                mimes.Add(".asn", "application/astound");
                mimes.Add(".au", "audio/basic");
                mimes.Add(".avi", "video/x-msvideo");
                mimes.Add(".bcpio", "application/x-bcpio");
                mimes.Add(".cab", "application/x-shockwave-flash");
                mimes.Add(".cdf", "application/x-netcdf");
                mimes.Add(".chm", "application/mshelp");
                mimes.Add(".cht", "audio/x-dspeeh");
                mimes.Add(".class", "application/octet-stream");
                mimes.Add(".cod", "image/cis-cod");
                mimes.Add(".com", "application/octet-stream");
                mimes.Add(".cpio", "application/x-cpio");
                mimes.Add(".csh", "application/x-csh");
                mimes.Add(".csv", "text/comma-separated-values");
                mimes.Add(".dcr", "application/x-director");
                mimes.Add(".dir", "application/x-director");
                mimes.Add(".dll", "application/octet-stream");
                mimes.Add(".dus", "audio/x-dspeeh");
                mimes.Add(".dvi", "application/x-dvi");
                mimes.Add(".dwf", "drawing/x-dwf");
                mimes.Add(".dxf", "application/dxf");
                mimes.Add(".dxr", "application/x-director");
                mimes.Add(".eml", "application/vnd.lotus-notes");
                mimes.Add(".eps", "application/postscript");
                mimes.Add(".es", "audio/echospeech");
                mimes.Add(".evy", "application/x-envoy");
                mimes.Add(".exe", "application/octet-stream");
                mimes.Add(".fh4", "image/x-freehand");
                mimes.Add(".fh5", "image/x-freehand");
                mimes.Add(".fhc", "image/x-freehand");
                mimes.Add(".fif", "image/fif");
                mimes.Add(".gtar", "application/x-gtar");
                mimes.Add(".gz", "application/gzip");
                mimes.Add(".hdf", "application/x-hdf");
                mimes.Add(".hlp", "application/mshelp");
                mimes.Add(".hqx", "application/mac-binhex40");
                mimes.Add(".ief", "image/ief");
                mimes.Add(".jpe", "image/jpeg");
                mimes.Add(".jpeg", "image/jpeg");
                mimes.Add(".latex", "application/x-latex");
                mimes.Add(".man", "application/x-troff-man");
                mimes.Add(".mbd", "application/mbedlet");
                mimes.Add(".mcf", "image/vasa");
                mimes.Add(".me", "application/x-troff-ms");
                mimes.Add(".mid", "audio/x-midi");
                mimes.Add(".midi", "audio/x-midi");
                mimes.Add(".mif", "application/mif");
                mimes.Add(".movie", "video/x-sgi-movie");
                mimes.Add(".mp2", "audio/x-mpeg");
                mimes.Add(".mpe", "video/mpeg");
                mimes.Add(".mpeg", "video/mpeg");
                mimes.Add(".mpg", "video/mpeg");
                mimes.Add(".nc", "application/x-netcdf");
                mimes.Add(".nsc", "application/x-nschat");
                mimes.Add(".oda", "application/oda");
                mimes.Add(".pbm", "image/x-portable-bitmap");
                mimes.Add(".pgm", "image/x-portable-graymap");
                mimes.Add(".php", "application/x-httpd-php");
                mimes.Add(".phtml", "application/x-httpd-php");
                mimes.Add(".png", "image/png");
                mimes.Add(".pnm", "image/x-portable-anymap");
                mimes.Add(".pot", "application/vnd.ms-powerpoint");
                mimes.Add(".ppm", "image/x-portable-pixmap");
                mimes.Add(".pps", "application/vnd.ms-powerpoint");
                mimes.Add(".ppz", "application/vnd.ms-powerpoint");
                mimes.Add(".ptlk", "application/listenup");
                mimes.Add(".qd3", "x-world/x-3dmf");
                mimes.Add(".qd3d", "x-world/x-3dmf");
                mimes.Add(".qt", "video/quicktime");
                mimes.Add(".ra", "audio/x-pn-realaudio");
                mimes.Add(".ram", "audio/x-pn-realaudio");
                mimes.Add(".ras", "image/cmu-raster");
                mimes.Add(".rgb", "image/x-rgb");
                mimes.Add(".roff", "application/x-troff");
                mimes.Add(".rpm", "audio/x-pn-realaudio-plugin");
                mimes.Add(".rtc", "application/rtc");
                mimes.Add(".rtx", "text/richtext");
                mimes.Add(".sca", "application/x-supercard");
                mimes.Add(".sh", "application/x-sh");
                mimes.Add(".shar", "application/x-shar");
                mimes.Add(".shtml", "application/xhtml+xml");
                mimes.Add(".sit", "application/x-stuffit");
                mimes.Add(".smp", "application/studiom");
                mimes.Add(".snd", "audio/basic");
                mimes.Add(".spl", "application/futuresplash");
                mimes.Add(".spr", "application/x-sprite");
                mimes.Add(".sprite", "application/x-sprite");
                mimes.Add(".src", "application/x-wais-source");
                mimes.Add(".stream", "audio/x-qt-stream");
                mimes.Add(".sv4cpio", "application/x-sv4cpio");
                mimes.Add(".sv4crc", "application/x-sv4crc");
                mimes.Add(".swf", "application/x-shockwave-flash");
                mimes.Add(".t", "application/x-troff");
                mimes.Add(".tar", "application/x-tar");
                mimes.Add(".tbk", "application/toolbook");
                mimes.Add(".tcl", "application/x-tcl");
                mimes.Add(".tex", "application/x-tex");
                mimes.Add(".texi", "application/x-texinfo");
                mimes.Add(".texinfo", "application/x-texinfo");
                mimes.Add(".tr", "application/x-troff");
                mimes.Add(".troff", "application/x-troff-man");
                mimes.Add(".tsi", "audio/tsplayer");
                mimes.Add(".tsp", "application/dsptype");
                mimes.Add(".tsv", "text/tab-separated-values");
                mimes.Add(".ustar", "application/x-ustar");
                mimes.Add(".viv", "video/vnd.vivo");
                mimes.Add(".vivo", "video/vnd.vivo");
                mimes.Add(".vmd", "application/vocaltec-media-desc");
                mimes.Add(".vmf", "application/vocaltec-media-file");
                mimes.Add(".vox", "audio/voxware");
                mimes.Add(".vts", "workbook/formulaone");
                mimes.Add(".vtts", "workbook/formulaone");
                mimes.Add(".wav", "audio/x-wav");
                mimes.Add(".wbmp", "image/vnd.wap.wbmp");
                mimes.Add(".wml", "text/vnd.wap.wml");
                mimes.Add(".wmlc", "application/vnd.wap.wmlc");
                mimes.Add(".wmls", "text/vnd.wap.wmlscript");
                mimes.Add(".wmlsc", "application/vnd.wap.wmlscriptc");
                mimes.Add(".wrl", "model/vrml");
                mimes.Add(".xbm", "image/x-xbitmap");
                mimes.Add(".xhtml", "application/xhtml+xml");
                mimes.Add(".xla", "application/msexcel");
                mimes.Add(".xpm", "image/x-xpixmap");
                mimes.Add(".xwd", "image/x-windowdump");
                mimes.Add(".z", "application/x-compress");
                mimes.Add(".zip", "application/zip");
            }

            // Reverse lookups need one answer per type, so where several extensions share a type
            // only one of them is listed. For example, "image/tiff" gives ".tif" although ".tiff"
            // and ".fax" map to it too, and "text/html" gives ".htm".
            if (extensions == null)
            {
                extensions = new Dictionary<string, string>();

                // Keys here are compared against the caller's lower-cased type, so they too must
                // be written in lower case, including segments such as "macroenabled".
                extensions.Add("application/vnd.lotus123", ".123");
                extensions.Add("application/x-alf", ".alf");
                extensions.Add("application/octet-stream", ".bin");
                extensions.Add("image/bmp", ".bmp");
                extensions.Add("image/cgm", ".cgm");
                extensions.Add("text/css", ".css");
                extensions.Add("application/msword", ".doc");
                extensions.Add("application/vnd.ms-word.document.macroenabled.12", ".docm");
                extensions.Add("application/vnd.openxmlformats-officedocument.wordprocessingml.document", ".docx");
                extensions.Add("application/vnd.openxmlformats-officedocument.wordprocessingml.template", ".dotx");
                extensions.Add("image/gif", ".gif");
                extensions.Add("text/html", ".htm");
                extensions.Add("image/jpeg", ".jpg");
                extensions.Add("text/javascript", ".js");
                extensions.Add("application/vnd.lotus-wordpro", ".lwp");
                extensions.Add("video/quicktime", ".mov");
                extensions.Add("audio/mpeg", ".mp3");
                extensions.Add("application/vnd.ms-project", ".mpp");
                extensions.Add("application/vnd.ms-outlook", ".msg");
                extensions.Add("application/x-otf", ".otf");
                extensions.Add("application/pkcs7-mime", ".p7m");
                extensions.Add("application/pkcs7-signature", ".p7s");
                extensions.Add("image/pcx", ".pcx");
                extensions.Add("application/pdf", ".pdf");
                extensions.Add("application/vnd.ms-powerpoint.template.macroenabled.12", ".potm");
                extensions.Add("application/vnd.openxmlformats-officedocument.presentationml.template", ".potx");
                extensions.Add("application/vnd.ms-powerpoint.addin.macroenabled.12", ".ppam");
                extensions.Add("application/vnd.ms-powerpoint.slideshow.macroenabled.12", ".ppsm");
                extensions.Add("application/vnd.openxmlformats-officedocument.presentationml.slideshow", ".ppsx");
                extensions.Add("application/vnd.ms-powerpoint", ".ppt");
                extensions.Add("application/vnd.ms-powerpoint.presentation.macroenabled.12", ".pptm");
                extensions.Add("application/vnd.openxmlformats-officedocument.presentationml.presentation", ".pptx");
                extensions.Add("application/vnd.lotus-freelance", ".prz");
                extensions.Add("application/postscript", ".ps");
                extensions.Add("application/x-raw", ".raw");
                extensions.Add("application/x-reo", ".reo");
                extensions.Add("application/x-rpt", ".rpt");
                extensions.Add("application/rtf", ".rtf");
                extensions.Add("application/x-scr", ".scr");
                extensions.Add("application/x-stl", ".stl");
                extensions.Add("image/tiff", ".tif");
                extensions.Add("text/plain", ".txt");
                extensions.Add("text/vbscript", ".vbs");
                extensions.Add("application/vnd.visio", ".vsd");
                extensions.Add("application/vnd.ms-excel.addin.macroenabled.12", ".xlam");
                extensions.Add("application/vnd.ms-excel", ".xls");
                extensions.Add("application/vnd.ms-excel.sheet.binary.macroenabled.12", ".xlsb");
                extensions.Add("application/vnd.ms-excel.sheet.macroenabled.12", ".xlsm");
                extensions.Add("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ".xlsx");
                extensions.Add("application/vnd.ms-excel.template.macroenabled.12", ".xltm");
                extensions.Add("application/vnd.openxmlformats-officedocument.spreadsheetml.template", ".xltx");
                extensions.Add("text/xml", ".xml");
                extensions.Add("text/xsl", ".xsl");
                // Further types follow; as above, each MIME type may appear only once in this
                // table, though the same extension may be the value for more than one type.
                extensions.Add("application/astound", ".asn");
                extensions.Add("application/dsptype", ".tsp");
                extensions.Add("application/dxf", ".dxf");
                extensions.Add("application/futuresplash", ".spl");
                extensions.Add("application/gzip", ".gz");
                extensions.Add("application/listenup", ".ptlk");
                extensions.Add("application/mac-binhex40", ".hqx");
                extensions.Add("application/mbedlet", ".mbd");
                extensions.Add("application/mif", ".mif");
                extensions.Add("application/mshelp", ".chm");
                extensions.Add("application/oda", ".oda");
                extensions.Add("application/rtc", ".rtc");
                extensions.Add("application/studiom", ".smp");
                extensions.Add("application/toolbook", ".tbk");
                extensions.Add("application/vnd.wap.wmlc", ".wmlc");
                extensions.Add("application/vnd.wap.wmlscriptc", ".wmlsc");
                extensions.Add("application/vocaltec-media-desc", ".vmd");
                extensions.Add("application/vocaltec-media-file", ".vmf");
                extensions.Add("application/x-bcpio", ".bcpio");
                extensions.Add("application/x-compress", ".z");
                extensions.Add("application/x-cpio", ".cpio");
                extensions.Add("application/x-csh", ".csh");
                extensions.Add("application/x-director", ".dxr");
                extensions.Add("application/x-dvi", ".dvi");
                extensions.Add("application/x-envoy", ".evy");
                extensions.Add("application/x-gtar", ".gtar");
                extensions.Add("application/x-hdf", ".hdf");
                extensions.Add("application/xhtml+xml", ".xhtml");
                extensions.Add("application/x-httpd-php", ".php");
                // Some types appear only in this table, such as "application/x-javascript" and
                // "application/xml". GetExtension can resolve them, but no forward lookup leads
                // back to them: ".js" and ".xml" give "text/javascript" and "text/xml".
                extensions.Add("application/x-javascript", ".js");
                extensions.Add("application/x-latex", ".latex");
                extensions.Add("application/xml", ".xml");
                extensions.Add("application/x-netcdf", ".cdf");
                extensions.Add("application/x-nschat", ".nsc");
                extensions.Add("application/x-sh", ".sh");
                extensions.Add("application/x-shar", ".shar");
                extensions.Add("application/x-shockwave-flash", ".swf");
                extensions.Add("application/x-sprite", ".sprite");
                extensions.Add("application/x-stuffit", ".sit");
                extensions.Add("application/x-supercard", ".sca");
                extensions.Add("application/x-sv4cpio", ".sv4cpio");
                extensions.Add("application/x-sv4crc", ".sv4crc");
                extensions.Add("application/x-tar", ".tar");
                extensions.Add("application/x-tcl", ".tcl");
                extensions.Add("application/x-tex", ".tex");
                extensions.Add("application/x-texinfo", ".texinfo");
                extensions.Add("application/x-troff", ".roff");
                extensions.Add("application/x-troff-man", ".man");
                extensions.Add("application/x-troff-ms", ".me");
                extensions.Add("application/x-ustar", ".ustar");
                extensions.Add("application/x-wais-source", ".src");
                extensions.Add("application/zip", ".zip");
                extensions.Add("audio/basic", ".snd");
                extensions.Add("audio/echospeech", ".es");
                extensions.Add("audio/tsplayer", ".tsi");
                extensions.Add("audio/voxware", ".vox");
                extensions.Add("audio/x-aiff", ".aiff");
                extensions.Add("audio/x-dspeeh", ".dus");
                extensions.Add("audio/x-midi", ".midi");
                extensions.Add("audio/x-mpeg", ".mp2");
                extensions.Add("audio/x-pn-realaudio", ".ra");
                extensions.Add("audio/x-pn-realaudio-plugin", ".rpm");
                extensions.Add("audio/x-qt-stream", ".stream");
                extensions.Add("audio/x-wav", ".wav");
                extensions.Add("drawing/x-dwf", ".dwf");
                extensions.Add("image/cis-cod", ".cod");
                extensions.Add("image/cmu-raster", ".ras");
                extensions.Add("image/fif", ".fif");
                extensions.Add("image/ief", ".ief");
                extensions.Add("image/png", ".png");
                extensions.Add("image/vasa", ".mcf");
                extensions.Add("image/vnd.wap.wbmp", ".wbmp");
                extensions.Add("image/x-freehand", ".fhc");
                extensions.Add("image/x-portable-anymap", ".pnm");
                extensions.Add("image/x-portable-bitmap", ".pbm");
                extensions.Add("image/x-portable-graymap", ".pgm");
                extensions.Add("image/x-portable-pixmap", ".ppm");
                extensions.Add("image/x-rgb", ".rgb");
                extensions.Add("image/x-windowdump", ".xwd");
                extensions.Add("image/x-xbitmap", ".xbm");
                extensions.Add("image/x-xpixmap", ".xpm");
                extensions.Add("application/vnd.lotus-notes", ".eml");
                extensions.Add("model/vrml", ".wrl");
                extensions.Add("text/comma-separated-values", ".csv");
                extensions.Add("text/richtext", ".rtx");
                extensions.Add("text/tab-separated-values", ".tsv");
                extensions.Add("text/vnd.wap.wml", ".wml");
                extensions.Add("text/vnd.wap.wmlscript", ".wmls");
                extensions.Add("video/mpeg", ".mpeg");
                extensions.Add("video/vnd.vivo", ".vivo");
                extensions.Add("video/x-msvideo", ".avi");
                extensions.Add("video/x-sgi-movie", ".movie");
                extensions.Add("workbook/formulaone", ".vts");
                extensions.Add("x-world/x-3dmf", ".3dmf");
                // Both this type and "application/vnd.lotus-notes" give ".eml", while ".eml"
                // looked up forward gives only "application/vnd.lotus-notes", so a message/rfc822
                // round trip ends on a different type.
                extensions.Add("message/rfc822", ".eml");
            }
        }


        /// <summary>
        /// Looks the file up by name only and never opens it. FileInfo.Extension includes the dot,
        /// so "Report.PDF" becomes ".pdf" and returns "application/pdf". A file with no extension
        /// has an empty Extension, misses the table and gets the fallback; a null argument throws
        /// when Extension is read.
        /// </summary>
        public static string GetMimeType(FileInfo fi)
        {
            // Must run before the table is touched, because mimes is null until the first call
            // fills it.
            initialized();
            if (mimes.ContainsKey(fi.Extension.ToLower()))
            {
                return mimes[fi.Extension.ToLower()];
            }
            // Unknown extensions are reported as generic binary data rather than as missing.
            return "application/octet-stream";
        }

        /// <summary>
        /// Performs the same forward lookup for a bare extension, but with a stricter contract.
        /// Null or empty input returns null instead of the fallback, and the text must start with a
        /// dot: "pdf" throws ArgumentException, while ".pdf" or ".PDF" gives "application/pdf".
        /// Both checks run before initialized, so bad input never triggers building the tables.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
                return null;

            if (!extension.StartsWith("."))
                throw new ArgumentException("wrong extension format");

            initialized();
            if (mimes.ContainsKey(extension.ToLower()))
            {
                return mimes[extension.ToLower()];
            }
            // This matches the FileInfo overload, so ".xyz" and a file named "a.xyz" get the same
            // answer.
            return "application/octet-stream";
        }


        /// <summary>
        /// Reverse lookup: "IMAGE/JPEG" lower-cases to "image/jpeg" and returns ".jpg". An unknown
        /// type returns an empty string rather than a fallback extension. The input must be a bare
        /// type, because trailing text such as "; charset=utf-8" is kept and makes the lookup miss.
        /// A null mimetype throws when ToLower is called on it.
        /// </summary>
        public static string GetExtension(string mimetype)
        {
            initialized();
            if (extensions.ContainsKey(mimetype.ToLower()))
            {
                return extensions[mimetype.ToLower()];
            }
            // An empty string here means "no known extension"; callers appending it to a file name
            // would add nothing.
            return "";
        }
    }
}
