/*
 * Maps file extensions to MIME types and back through two static dictionaries that are built on
 * the first lookup. A lookup calls checkMimeInit, which loads the configuration through the shared
 * watching loader and subscribes InitMimeTypes to its change event when a section was found. It
 * then builds both dictionaries from the configured entries, or from the hardcoded list when no
 * section exists or reading fails. Lookups lowercase the key and fall back to a default MIME type
 * or extension with a warning. WriteToFile writes the hardcoded list into a configuration file
 * through a separate loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Serilog;

using Nornenia.Archive;
using Nornenia.Config;
using Nornenia.MimeTypes.Config;

namespace Nornenia.MimeTypes
{
        /// <summary>
        /// Diese Klasse vermittelt zwischen Dateiendungen und Mime-Typen
        /// wie sie bei z.B. Datei-Downloads aus dem Web zu finden sind.
        /// </summary>
        public class MimeTypeMapping
        {
                /// <summary>
                /// The log context is the declaring type, found by reflection on the running
                /// method.
                /// </summary>
                private static readonly ILogger logger = Log.ForContext(MethodBase.GetCurrentMethod().DeclaringType);

                /// <summary>
                /// Lookup-Tabelle Dateiendungen auf MIME-Typen.
                /// </summary>
                internal static Dictionary<string, string> fileExtensionToMimeTypeMap = null;


                /// <summary>
                /// Retournier diejenigen Mime-Typ-Angabe der zur angegebenen Dateiendung gehört.
                /// </summary>
                /// <param name="fileExt">
                /// Die (bis zum Punkt inkl.) letzte Dateiendung einer Datei.
                /// Die Angabe erfolgt in Kleinschreibung.
                /// </param>
                /// <returns></returns>
                public static string MimeTypeForExtension(string fileExt)
                {
                        // Must come first: before the first call both dictionaries are still null
                        // and TryGetValue would fail.
                        checkMimeInit();
                        string mimeType;
                        // Only lowercase keys can match, because the input is lowercased but the
                        // stored keys are kept as written. For example, ".PDF" becomes ".pdf" and
                        // yields "application/pdf". A null fileExt throws at ToLower.
                        if (fileExtensionToMimeTypeMap.TryGetValue(fileExt.ToLower(), out mimeType))
                        {
                                return mimeType;
                        }
                        else
                        {
                                // Unknown extensions are not an error. For example, ".xyz" logs
                                // this warning and yields application/octet-stream.
                                logger.WarnFormat("no mime-type for file extension '{0}' found, return '{1}'", fileExt,
                                                DefaultMimeType);
                                return DefaultMimeType;
                        }
                }


                /// <summary>
                /// Fallbacks for both lookups. The hardcoded list maps ".bin" to DefaultMimeType,
                /// so with that list each default looks up to the other.
                /// </summary>
                public const string DefaultMimeType = "application/octet-stream";
                public const string DefaultFileExtension = ".bin";

                /// <summary>
                /// Lookup-Tabelle von MIME-Typen zu Dateiendungen.
                /// </summary>
                internal static Dictionary<String, String> mimeTypeToFileExtensionMap = null;

                /// <summary>
                /// Retournier diejenigen Endungsangabe der zu Mime-Typ-Angabe gehört.
                /// </summary>
                /// <param name="mimeType">
                /// Der angegebenen Mime-Typ über welchen die Dateiendung brauchen tun.
                /// </param>
                /// <returns></returns>
                public static string ExtensionForMimeTyp(string mimeType)
                {
                        checkMimeInit();
                        string fileExt;
                        // Lowercases the key the same way MimeTypeForExtension does, so only MIME
                        // types stored entirely in lowercase can be found. A null mimeType throws
                        // at ToLower.
                        if (mimeTypeToFileExtensionMap.TryGetValue(mimeType.ToLower(), out fileExt))
                        {
                                return fileExt;
                        }
                        else
                        {
                                logger.WarnFormat("no file extension for MIME-Type '{0}' found, return '{1}'", mimeType,
                                                DefaultFileExtension);
                                return DefaultFileExtension;
                        }
                }

                /// <summary>
                /// Schreibt die statische Liste in die angegebene Datei.
                /// </summary>
                /// <param name="path"></param>
                public static void WriteToFile(string path)
                {
                        // A fresh loader is used, so the shared mimeConfigLoader and the lookup
                        // dictionaries are left untouched by this method.
                        var mimeConfigLoader = new NorneniaConfigLoader<MimeTypeMappingConfig>();
                        var cfg = mimeConfigLoader.Load(path);
                        // The section is created before MimeTypeMap is read below, the same order
                        // indexMimeTypes keeps. Entries are then appended to that section.
                        mimeConfigLoader.CreateSection();

                        var mimeTypeMappings = mimeConfigLoader.NorneniaSection.MimeTypeMap;

                        // all standard logic mapping
                        foreach (var map in buildFileExtensionToMimeTypeMap().maps)
                        {
                                // Each entry of the hardcoded list is copied in order, duplicates
                                // included. As a result, the written file reproduces the same
                                // overwrite behaviour when it is indexed later.
                                mimeTypeMappings.Add(new MimeTypeMappingConfig.MimeMap(){
                                                FileExtension = map.FileExtension,
                                                MimeType = map.MimeType
                                        });
                        }
                        // Persists the section holding the copied hardcoded entries.
                        mimeConfigLoader.Save();

                        return;
                }

                /// <summary>
                /// An ordered list of pairs that keeps duplicate extensions and duplicate MIME
                /// types. When it is indexed, order decides which pair wins.
                /// </summary>
                private class MimeList
                {
                        public List<Mimes> maps = new List<Mimes>();
                        public void add(string ex, string m)
                        {
                                maps.Add(new Mimes { FileExtension = ex, MimeType = m });
                        }
                }
                private class Mimes
                {
                        public string FileExtension;
                        public string MimeType;
                }

                /// <summary>
                /// Builds the built-in defaults. Indexing writes through the dictionary indexer, so
                /// a repeated extension keeps its last MIME type: .aif ends as audio/aiff, .ppt and
                /// .pot as application/vnd.mspowerpoint, .xls as application/vnd.msexcel, .m2v as
                /// video/m2v. The earlier MIME types of those extensions still map back to them,
                /// e.g. audio/x-aiff to ".aif".
                /// </summary>
                private static MimeList buildFileExtensionToMimeTypeMap()
                {
                        var map = new MimeList();
                        map.add(".323", "text/h323");
                        map.add(".3g2", "video/3gpp2");
                        map.add(".3gp", "video/3gpp");
                        map.add(".aif", "audio/x-aiff");
                        map.add(".aif", "audio/aiff");
                        map.add(".aifc", "audio/aiff");
                        map.add(".aiff", "audio/aiff");
                        map.add(".amu", "audio/x-mpegurl");
                        // Uses the constant so the generic binary pair stays in step with the
                        // lookup fallbacks.
                        map.add(".bin", DefaultMimeType);            // generic binary
                        map.add(".cnt", "text/xml");
                        map.add(".csv", "text/comma-separated-values");
                        map.add(".doc", "application/msword");
                        map.add(".dot", "application/msword");
                        map.add(".eml", "message/rfc822");
                        map.add(".htm", "text/html");
                        map.add(".html", "text/html");
                        map.add(".htplugin", "application/hta");
                        map.add(".jfif", "image/jpeg");
                        map.add(".jpe", "image/jpeg");
                        map.add(".jpeg", "image/jpeg");
                        map.add(".jpg", "image/jpeg");
                        map.add(".m1v", "video/mpeg");
                        map.add(".m2t", "video/vnd.dlna.mpeg-tts");
                        map.add(".m2ts", "video/vnd.dlna.mpeg-tts");
                        map.add(".m2v", "video/mpeg");
                        map.add(".m2v", "video/m2v");
                        map.add(".m3u", "audio/mpegurl");
                        map.add(".m3u8", "audio/x-mpegurl");
                        map.add(".m4a", "audio/m4a");
                        map.add(".m4v", "video/x-m4v");
                        map.add(".mid", "audio/mid");
                        map.add(".midi", "audio/mid");
                        map.add(".mk3d", "video/x-matroska-3d");
                        map.add(".mks", "video/x-matroska");
                        map.add(".mov", "video/quicktime");
                        map.add(".mp2v", "video/mpeg");
                        map.add(".mp2v", "video/mp2v");
                        map.add(".mp3", "audio/mpeg");
                        map.add(".mp4", "video/mp4");
                        map.add(".mpa", "video/mpeg");
                        map.add(".mpeg", "video/mpeg");
                        map.add(".mpg", "video/mpeg");
                        map.add(".ogg", "application/ogg");
                        map.add(".ogv", "video/ogg");
                        map.add(".pdf", "application/pdf");
                        map.add(".potx", "application/vnd.openxmlformats-officedocument.presentationml.template");
                        map.add(".pot", "application/vnd.ms-powerpoint");
                        map.add(".pot", "application/vnd.mspowerpoint");
                        map.add(".pps", "application/vnd.ms-powerpoint");
                        map.add(".ppt", "application/powerpoint");
                        map.add(".ppt", "application/vnd.ms-powerpoint");
                        map.add(".ppt", "application/mspowerpoint");
                        map.add(".ppt", "application/vnd.mspowerpoint");
                        map.add(".png", "image/png");
                        map.add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
                        map.add(".ram", "audio/x-pn-realaudio");
                        map.add(".rm", "application/vnd.rn-realmedia");
                        map.add(".rmi", "audio/mid");
                        map.add(".one", "application/onenote");
                        map.add(".rtf", "application/rtf");
                        map.add(".snd", "audio/basic");
                        map.add(".tif", "image/tiff");
                        map.add(".tiff", "image/tiff");
                        map.add(".ts", "video/MP2T");
                        map.add(".txt", "text/plain");
                        map.add(".vob", "video/dvd");
                        map.add(".vsdx", "application/vnd.openxmlformats-officedocument.drawingml.diagram");
                        map.add(".wav", "audio/wav");
                        map.add(".wax", "audio/x-ms-wax");
                        map.add(".wm", "video/x-ms-wm");
                        map.add(".wma", "audio/x-ms-wma");
                        map.add(".wmp", "video/x-ms-wmp");
                        map.add(".wmv", "video/x-ms-wmv");
                        map.add(".wmx", "video/x-ms-wmx");
                        map.add(".wpl", "application/vnd.ms-wpl");
                        map.add(".wvx", "video/x-ms-wvx");
                        map.add(".xgl", "application/gml");
                        map.add(".xif", "image/vnd.xiff");
                        map.add(".xl", "application/vnd.ms-excel");
                        map.add(".xls", "application/excel");
                        map.add(".xls", "application/vnd.ms-excel");
                        map.add(".xls", "application/msexcel");
                        map.add(".xls", "application/vnd.msexcel");
                        map.add(".xlt", "application/vnd.ms-excel");
                        map.add(".xslt", "text/xml");
                        map.add(".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                        map.add(".xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template");
                        map.add(".xml", "text/xml");
                        map.add(".xsl", "text/xml");
                        map.add(".zip", "application/x-zip-compressed");
                        map.add(".bmp", "image/bmp");
                        map.add(".7z", "application/x-7z-compressed");
                        map.add(".rar", "application/x-rar-compressed");
                        map.add(".gif", "image/gif");
                        map.add(".tar", "application/x-tar");
                        map.add(".ai", "application/postscript");
                        map.add(".eps", "application/postscript");
                        map.add(".ps", "application/postscript");
                        map.add(".svg", "image/svg+xml");
                        map.add(".avi", "video/x-msvideo");
                        map.add(".dll", "application/x-msdownload");
                        map.add(".exe", "application/x-msdownload");
                        map.add(".log", "application/log");
                        map.add(".wmf", "application/x-msmetafile");
                        return map;
                }

                #region managing local dictionaries       

                /// <summary>
                /// Wraps indexMimeTypes so that any exception there still leaves usable
                /// dictionaries. indexMimeTypes assigns its fields only at its very end, so a
                /// failure midway never leaves a half-built table; the fallback then fills both
                /// fields from the hardcoded list.
                /// </summary>
                private static void IndexMimeTypes()
                {
                        try
                        {
                                indexMimeTypes();
                        }
                        catch (Exception ex)
                        {
                                // Only the exception message is logged. The lookup that triggered
                                // indexing continues with the hardcoded mapping.
                                logger.ErrorFormat("error on reading mime types from the serviceConfig, using hardcoded list. Error: {0}", ex.Message);
                                // use the hardcoded list
                                MimeList mimeTypes = buildFileExtensionToMimeTypeMap();
                                // Both tables are filled as locals first and published afterwards,
                                // so checkMimeInit never sees a non-null but partly filled forward
                                // map.
                                var tmpFileExtensionToMimeTypeMap = new Dictionary<string, string>();
                                var tmpMimeTypeToFileExtensionMap = new Dictionary<String, String>();
                                foreach (Mimes mime in mimeTypes.maps)
                                {
                                        // The indexer overwrites instead of throwing, so
                                        // duplicates in the list are tolerated and the last one
                                        // wins.
                                        tmpFileExtensionToMimeTypeMap[mime.FileExtension] = mime.MimeType;
                                        tmpMimeTypeToFileExtensionMap[mime.MimeType] = mime.FileExtension;
                                }

                                // Publishing here makes fileExtensionToMimeTypeMap non-null, which
                                // stops checkMimeInit from indexing again.
                                fileExtensionToMimeTypeMap = tmpFileExtensionToMimeTypeMap;
                                mimeTypeToFileExtensionMap = tmpMimeTypeToFileExtensionMap;
                        }
                }

                /// <summary>
                /// Diese Methode löst die statischen Listen auf, indem sie diese einmalig mit den Mime-Types füllt.
                /// </summary>
                private static void indexMimeTypes()
                {
                        // cfg must exist
                        if (mimeConfigLoader.NorneniaSection == null)
                        {
                                // With no section in the loaded configuration, a section is
                                // created and filled with the hardcoded list. Those entries are
                                // then indexed below exactly like configured ones; this method
                                // itself does not save them.
                                logger.WarnFormat("no MimeType configuration present, build config file with default values");
                                // CreateSection replaces NorneniaSection, which the next line
                                // reads. It must run before MimeTypeMap is accessed.
                                mimeConfigLoader.CreateSection();
                                // use the static default
                                var mimeTypeMappings = mimeConfigLoader.NorneniaSection.MimeTypeMap;

                                // all standard logic mapping
                                foreach (var map in buildFileExtensionToMimeTypeMap().maps)
                                {
                                        // Copies each hardcoded pair in order, so duplicates
                                        // resolve the same way as in the fallback path of
                                        // IndexMimeTypes.
                                        mimeTypeMappings.Add(new MimeTypeMappingConfig.MimeMap(){
                                                        FileExtension = map.FileExtension,
                                                        MimeType = map.MimeType
                                                });
                                }
                        }
                        else
                        {
                                // A section exists, so its entries are used unchanged and the
                                // hardcoded list plays no part.
                                logger.InfoFormat("using MimeType mapping found in {0}", mimeConfigLoader.FilePath);
                        }

                        // Fresh dictionaries are built on every call, so a reload removes entries
                        // that vanished from the configuration instead of keeping stale ones.
                        var tmpFileExtensionToMimeTypeMap = new Dictionary<string, string>();
                        var tmpMimeTypeToFileExtensionMap = new Dictionary<String, String>();

                        // lookup the dictionaries
                        ConfigurationElementCollection<MimeTypeMappingConfig.MimeMap> cfgList = mimeConfigLoader.NorneniaSection.MimeTypeMap;
                        // Walks the entries in configuration order. Because later entries
                        // overwrite earlier ones in both directions, reordering the configuration
                        // can change the results.
                        for (int i = 0; i < cfgList.Count; i++)
                        {
                                MimeTypeMappingConfig.MimeMap map = cfgList[i];
                                // Keys are stored as written in the configuration. An entry with
                                // capital letters in its extension or MIME type can never match
                                // the lowercased lookups.
                                tmpFileExtensionToMimeTypeMap[map.FileExtension] = map.MimeType;
                                tmpMimeTypeToFileExtensionMap[map.MimeType] = map.FileExtension;

                                // Logs every pair at info level on each indexing, including every
                                // reload.
                                logger.InfoFormat(string.Format("{0}:{1}", map.FileExtension, map.MimeType));
                        }

                        // clean setup
                        fileExtensionToMimeTypeMap = tmpFileExtensionToMimeTypeMap;
                        // Until this assignment, lookups keep using the previous dictionaries.
                        mimeTypeToFileExtensionMap = tmpMimeTypeToFileExtensionMap;
                }

                #endregion
                #region configuration

                /// <summary>
                /// Shared by checkMimeInit, indexMimeTypes and InitMimeTypes. It holds the loaded
                /// section that indexMimeTypes reads and raises the change event.
                /// </summary>
                internal static NorneniaConfigLoader<MimeTypeMappingConfig> mimeConfigLoader = new NorneniaConfigLoader<MimeTypeMappingConfig>();

                /// <summary>
                /// Runs at the start of both lookups. IndexMimeTypes assigns the forward map on
                /// both its paths, so this block normally runs only on the first lookup.
                /// </summary>
                private static void checkMimeInit()
                {
                        // MimeType Section laden
                        if (fileExtensionToMimeTypeMap == null)
                        {
                                // Loads the configuration and starts watching it. NorneniaSection
                                // is null afterwards when no mime-type section was found.
                                var cfg = mimeConfigLoader.LoadAndWatch(null);
                                if (mimeConfigLoader.NorneniaSection != null)
                                {
                                        // The change handler is attached only when a section was
                                        // loaded. Without one, the hardcoded list stays in use and
                                        // nothing reindexes it.
                                        mimeConfigLoader.ConfigChanged += InitMimeTypes;
                                }

                                // Builds both dictionaries, from the section or from the hardcoded
                                // list.
                                IndexMimeTypes();
                        }
                }

                /// <summary>
                /// Gets signaled if configuration has changed.
                /// Reloads the configuration and rebuilds the lookup tables.
                /// </summary>
                private static void InitMimeTypes()
                {
                        logger.InfoFormat("PortalConfig file changed");

                        // The reload must come before IndexMimeTypes, which reads
                        // mimeConfigLoader.NorneniaSection.
                        var cfg = mimeConfigLoader.LoadAndWatch("");

                        // If reading the changed configuration fails, IndexMimeTypes swaps in the
                        // hardcoded list instead of keeping the previous mapping.
                        IndexMimeTypes();
                }

                #endregion
        }
}
