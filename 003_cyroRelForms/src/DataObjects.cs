/*
 * Turns WPF drag-and-drop data into files and back. Outgoing drops wrap selected hierarchy
 * documents in a DataObjectEx. Incoming drops are read either as a plain FileDrop path list or as
 * virtual files described by FileGroupDescriptor(W) plus FileContents streams, which can be
 * written into a temp or caller-given folder. Every extraction path is first checked with
 * IsInsideFolder, and names that resolve outside the target folder are skipped.
 */
using cyroRel.Forms.Controls.ElementTree;
using Nornenia.Unify.Common.DDE;
using Nornenia.Unify.Common.TempFileManagers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;

namespace cyroRel.Forms
{
    /// <summary>
    /// One dropped item. Stream is filled only for Outlook entries and Path only for File entries,
    /// so readers must branch on Type.
    /// </summary>
    public struct DragDropFile
    {
        public MemoryStream Stream { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public DragDropFileType Type { get; set; }
        public bool DeleteAfterArchive { get; set; }
    }

    public class MyStream : MemoryStream { }

    public static class DataObjects
    {
        public static DataObjectEx CreateFileDropDataObject(ElementTreeNodeVisual element)
        {
            return null;
        }

        /// <summary>
        /// Wraps each selected document's HierarchyDocument in a SelectedItem, keeping list order.
        /// A null or empty list yields null instead of a data object.
        /// </summary>
        public static object CreateFileDropDataObject(List<HierarchyDocumentVisual> SelectedDocumentItems)
        {
            if (SelectedDocumentItems == null || SelectedDocumentItems.Count < 1)
            {
                return null;
            }
            else
            {
                SelectedItem[] items = new SelectedItem[SelectedDocumentItems.Count];

                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = new SelectedItem(SelectedDocumentItems.ElementAt(i).HierarchyDocument);
                }

                return new DataObjectEx(items, false);
            }
        }

        public static T Deserialize<T>(this byte[] byteArray) where T : class
        {
            if (byteArray == null)
            {
                return null;
            }
            using (var memoryStream = new MemoryStream())
            {
                var binaryFormatter = new BinaryFormatter();
                memoryStream.Write(byteArray, 0, byteArray.Length);
                memoryStream.Seek(0, SeekOrigin.Begin);
                return (T)binaryFormatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// FileDrop wins when present. Otherwise virtual-file formats are read. If neither is
        /// present, the result is an empty list.
        /// </summary>
        public static List<DragDropFile> GetDragDropFiles(IDataObject data)
        {
            List<DragDropFile> ret = new List<DragDropFile>();

            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] fileNames = (string[])data.GetData(DataFormats.FileDrop);
                for (int i = 0; i < fileNames.Length; i++)
                {
                    // File.Exists is false for directories and missing paths, so dropped folders
                    // are left out silently.
                    if (File.Exists(fileNames[i]))
                    {
                        DragDropFile file = new DragDropFile
                        {
                            Path = fileNames[i],
                            Name = Path.GetFileName(fileNames[i]),
                            Type = DragDropFileType.File
                        };
                        ret.Add(file);
                    }
                }
            }
            else if (data.GetDataPresent("FileGroupDescriptor") || data.GetDataPresent("FileGroupDescriptorW"))
            {
                OutlookDataObject ddo = new OutlookDataObject(data);

                string[] filenames = (string[])ddo.GetData("FileGroupDescriptorW");
                MemoryStream[] filestreams = (MemoryStream[])ddo.GetData("FileContents");

                // Pairs name i with stream i, so it relies on OutlookDataObject returning the two
                // arrays in the same order.
                for (int i = 0; i < filenames.Length; i++)
                {
                    DragDropFile file = new DragDropFile
                    {
                        Stream = filestreams[i],
                        Name = filenames[i],
                        Type = DragDropFileType.Outlook
                    };
                    ret.Add(file);
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes every descriptor entry into tempPath and returns the written paths. An empty
        /// tempExtractionPath falls back to the global temp folder, and File.Create overwrites any
        /// file with the same name.
        /// </summary>
        public static List<string> ExtractOutlookAttachments(IDataObject data, string tempExtractionPath = "")
        {
            List<string> files = new List<string>();
            if (data.GetDataPresent("FileGroupDescriptor") || data.GetDataPresent("FileGroupDescriptorW"))
            {
                OutlookDataObject ddo = new OutlookDataObject(data);

                string[] filenames = (string[])ddo.GetData("FileGroupDescriptorW");
                MemoryStream[] filestreams = (MemoryStream[])ddo.GetData("FileContents");

                var tempPath = string.IsNullOrEmpty(tempExtractionPath) ? GlobalTempFileManager.Instance.TempPath : tempExtractionPath;

                for (int i = 0; i < filenames.Length; i++)
                {
                    var file = filenames[i];
                    var stream = filestreams[i];

                    var filePath = Path.Combine(tempPath, file);
                    // A name such as "..\a.txt" or a rooted path would land outside tempPath; such
                    // entries are skipped without being reported.
                    if (!IsInsideFolder(tempPath, filePath))
                        continue;

                    var fileStream = File.Create(filePath);
                    stream.WriteTo(fileStream);
                    fileStream.Close();

                    files.Add(filePath);
                }
            }
            return files;
        }

        /// <summary>
        /// Uses dropped paths when available, otherwise extracts attachments to
        /// attachmentExtractionPath. Either way, only paths that exist on disk are returned.
        /// </summary>
        public static List<string> GetFilepathsFromDataObject(IDataObject data, string attachmentExtractionPath)
        {
            List<string> filepaths = new List<string>();

            if (data.GetDataPresent(DataFormats.FileDrop))
                filepaths = ((string[])data.GetData(DataFormats.FileDrop)).ToList();
            else
                filepaths.AddRange(DataObjects.ExtractOutlookAttachments(data, attachmentExtractionPath));
         
            //Only keep the files that exist
            for (int i = filepaths.Count - 1; i >= 0; i--)
            {
                if (!File.Exists(filepaths[i]))
                    filepaths.RemoveAt(i);
            }

            return filepaths;
        }

        /// <summary>
        /// Extracts only the first file named in the descriptor. It returns a list holding that one
        /// path, or an empty list when there is no descriptor, the file is a .msg, or its name
        /// resolves outside the folder.
        /// </summary>
        public static List<string> ExtractFilesFromFileGroupDescriptor(IDataObject data, string tempExtractionPath = "")
        {
            var files = new List<string>();

            //Check we have a data object
            if (data.GetDataPresent("FileGroupDescriptor") || data.GetDataPresent("FileGroupDescriptorW"))
            {
                //Get the filename
                var fileName = new StringBuilder("");
                // The ANSI format is preferred whenever it is offered, and the wide format is used
                // only when ANSI is absent.
                var unicode = !data.GetDataPresent("FileGroupDescriptor");
                using (var fileGroupDescriptor = (Stream)data.GetData(unicode ? "FileGroupDescriptorW" : "FileGroupDescriptor"))
                {
                    // Offset 76 skips the 4-byte item count and the FILEDESCRIPTOR fields before
                    // cFileName. 520 bytes is 260 UTF-16 characters, and the text is cut at the
                    // first null.
                    var fileNameBytes = new byte[unicode ? 1024 : 512];
                    fileGroupDescriptor.Read(fileNameBytes, 0, fileNameBytes.Length);
                    if (unicode)
                        fileName.Append(Encoding.Unicode.GetString(fileNameBytes, 76, 520).Split('\0')[0]);
                    else
                        for (int i = 76; fileNameBytes[i] != 0; ++i)
                        {
                            fileName.Append(Convert.ToChar(fileNameBytes[i]));
                        }
                    fileGroupDescriptor.Close();
                }

                //Abort if we have a message file
                if (Path.GetExtension(fileName.ToString()) == ".msg")
                    return files;

                //Create the file path
                var extractionFolder = string.IsNullOrEmpty(tempExtractionPath) ? GlobalTempFileManager.Instance.TempPath : tempExtractionPath;
                var filePath = Path.Combine(extractionFolder, fileName.ToString());
                if (!IsInsideFolder(extractionFolder, filePath))
                    return files;

                //Get the file contents
                using (var fileContents = ((MemoryStream)data.GetData("FileContents", true)))
                {
                    //Paste the contents to the file path
                    var pasteBytes = new byte[fileContents.Length];
                    // Rewinds first, since the stream position may not be at the start and a read
                    // from there would return too few bytes.
                    fileContents.Position = 0;
                    fileContents.Read(pasteBytes, 0, (int)fileContents.Length);
                    // FileMode.Create replaces any existing file at filePath.
                    using (var pasteStream = new FileStream(filePath, FileMode.Create))
                    {
                        pasteStream.Write(pasteBytes, 0, pasteBytes.Length);
                        pasteStream.Close();
                    }

                    fileContents.Close();
                }

                // Only a file that actually exists after writing is reported.
                if (new FileInfo(filePath).Exists)
                    files.Add(filePath);
            }

            return files;
        }

        /// <summary>
        /// Resolves both paths to full form and checks prefix containment, ignoring case. For
        /// example, folder "C:\tmp" and "C:\tmp\..\x.txt" give base "C:\tmp\" and full "C:\x.txt",
        /// so the result is false. The length check rejects a path equal to the folder itself, as
        /// an empty name would give.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops "C:\tmp" from matching a sibling such as "C:\tmp2\f".
            if (!Path.EndsInDirectorySeparator(basePath))
                basePath += Path.DirectorySeparatorChar;
            // An empty folder stands for the current directory, so the file is resolved relative
            // to "." to match basePath.
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? Path.Combine(".", filePath) : filePath);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }
    }
}
