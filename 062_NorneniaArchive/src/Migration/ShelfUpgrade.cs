using System;
using static Nornenia.Archive.NorneniaArchiveAccessInt;
using Nornenia.Archive.API;
using Nornenia.Archive;
using System.IO;
using Microsoft.Win32;


namespace Nornenia.Archive.Migration
{
    /// <summary>
    /// A console command line tool which may fix NorneniaArchive 4 shelf files.
    /// </summary>
    public class ShelfUpgrade
    {
        /// <summary>
        /// Counts files handled successfully and files that failed.
        /// </summary>
        public class Result
        {
            int m_cntSuccess;
            int m_cntErrors;

            public int Success { get { return m_cntSuccess;  } set { m_cntSuccess = value; } }
            public int Errors { get { return m_cntErrors;  } set { m_cntErrors = value; } }

            public bool AnyErrors { get { return Errors > 0; } }
        }

        /// <summary>
        /// Only loads each shelf file, never writes it. Every load failure is counted and does not
        /// stop the scan.
        /// </summary>
        public static Result VerifyShelf(string shelfDir)
        {
            var r = new Result();
            System.Console.WriteLine("Archive|EID");

            // Subdirectories are searched too.
            foreach (var file in Directory.EnumerateFiles(shelfDir, "*.shelf", SearchOption.AllDirectories))
            {
                try
                {
                    var doc = NorneniaArchiveConnection.LoadShelfDocumentFromFileV3(file);
                    r.Success++;
                    System.Console.WriteLine($"{file}|{doc.Eid}");
                }
                catch (Exception e)
                {
                    r.Errors++;
                    System.Console.WriteLine($"Corrupted file? {file}");
                    System.Console.Error.WriteLine(e);
                }
            }
            return r;
        }


        public static IDocument ReadShelvedDocument(string file)
        {
            return NorneniaArchiveConnection.LoadShelfDocumentFromFileV3(file);
        }


        /// <summary>
        /// Upgrade the NorneniaArchive 4 shelf files in the given directory 
        /// </summary>
        /// <param name="shelfDir">NorneniaArchive 4 shelf follder with all documents</param>
        /// <param name="keepBackup">
        ///   Keep a backup file for every document which was change and could be recovered.
        ///   The backup file is the original file with the addition of '.bak' at the end.
        /// </param>
        /// <param name="testOnly"> Do not change any files</param>
        /// <returns>The number of upgraded documents and the number of errors
        /// </returns>
        public static Result UpgradeShelf(string shelfDir, bool keepBackup = false, bool testOnly = false)
        {
            var r = new Result();
            System.Console.WriteLine("Archive|EID");

            foreach (var file in Directory.EnumerateFiles(shelfDir, "*.shelf", SearchOption.AllDirectories))
            {
                // The backup path is the original path with ".bak" appended.
                var bakFile = file + ".bak";

                try
                {
                    (var doc, bool isEncrypted) = NorneniaArchiveConnection.LoadShelfDocumentFromFile_V3_V4(file);

                    // In test mode files are only read, so isEncrypted is reported as "unknown"
                    // and nothing is written.
                    if (testOnly)
                    {
                        string flag = isEncrypted ? "unknown" : "unencrypted";
                        System.Console.WriteLine($"{file}|{doc.Eid}|{flag}");
                        continue;
                    }

                    // An existing backup is removed first, because File.Move throws when the
                    // target already exists.
                    if (File.Exists(bakFile))
                    {
                        File.Delete(bakFile);
                    }
                    // The original is moved aside before saving, so the new file is written to a
                    // free path and the old content survives if the save fails.
                    File.Move(file, bakFile);

                    // If this throws, the document remains only in the .bak file, because the
                    // catch does not restore it.
                    NorneniaArchiveConnection.SaveShelfDocument_V4_V3(doc, file);

                    if (!keepBackup)
                    {
                        // The backup is deleted only after a successful save.
                        File.Delete(bakFile);

                    }

                    r.Success++;
                    System.Console.WriteLine($"{file}|{doc.Eid}|unencrypted");
                }
                catch (Exception e)
                {
                    r.Errors++;
                    System.Console.WriteLine($"{file}|{e}");
                }
            }

            return r;
        }
    }
}
