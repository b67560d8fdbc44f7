/*
 * Command-line tool that reads a configuration file and an optional repository name, sends index
 * data to SAP through SapIdxUpdate, and prints a colored summary of good, warning and error
 * counts. Main checks the arguments, configures logging, builds the updater and runs it.
 * Configuration failures and sending failures are caught separately and passed to ReportError with
 * different headings, which logs them and writes them to a console.
 */
using log4net;
using BriveVan.ContentServer;
using System;
using System.IO;

namespace BriveVan.IdxUpdate
{
    class Program
    {
        #region private fields

        /// <summary>
        /// Logger assigned in Main right after logging is configured; ReportError checks it for
        /// null before logging.
        /// </summary>
        static ILog _log;

        #endregion private fields

        #region Main

        /// <summary>
        /// Main entry point of the application.
        /// </summary>
        /// <param name="args">
        /// The arguments given to the application.
        /// </param>
        static void Main(string[] args)
        {
            // Only one or two arguments are accepted; any other count prints usage and exits.
            if (args.Length != 2
                && args.Length != 1)
            {
                PrintHelp();
                return;
            }

            string cfgFile = args[0];
            // Stays null when only the config file is given, the case the help text describes as
            // sending all repositories.
            string rep = null;
            if (args.Length == 2)
                rep = args[1];

            Log4netConfigurator.Configure(cfgFile);
            _log = LogManager.GetLogger("BriveVan.IdxUpdate");

            // Only assigned inside the try; every failure path there returns, so the second try
            // runs only with a constructed updater.
            SapIdxUpdate idxUpd;
            try
            {
                // A missing file is reported with the same heading as a constructor failure,
                // wrapped in a FileNotFoundException.
                if (!File.Exists(cfgFile))
                {
                    ReportError("Error reading the configuration:", new FileNotFoundException(string.Format("The file \"{0}\" was not found!", cfgFile)));
                    return;
                }

                idxUpd = new SapIdxUpdate(rep, cfgFile);
            }
            catch (Exception x)
            {
                ReportError("Error reading the configuration:", x);
                return;
            }

            try
            {
                idxUpd.UpdateIndexFromSap();
                Console.WriteLine("Result:");
                Console.Write("  Good:    ");
                // In the custom format "      0" the six spaces are literal, so 42 prints as six
                // spaces followed by 42, not right-aligned.
                WriteLineColor(ConsoleColor.DarkGreen, idxUpd.Successfull.ToString("      0"));
                // The warning and error lines appear only when their counts are above zero; the
                // good count is always shown.
                if (idxUpd.Warnings > 0)
                {
                    Console.Write("  Warning: ");
                    WriteLineColor(ConsoleColor.Gray, idxUpd.Warnings.ToString("      0"));
                }
                if (idxUpd.Errors > 0)
                {
                    Console.Write("  Errors:  ");
                    WriteLineColor(ConsoleColor.Red, idxUpd.Errors.ToString("      0"));
                }
            }
            catch (Exception x)
            {
                ReportError("Error sending the index data:", x);
            }
        }

        /// <summary>
        /// Logs the exception, then prints the heading in red, the message, and the full exception
        /// text including its stack trace.
        /// </summary>
        private static void ReportError(string info, Exception ex)
        {
            if (_log != null)
                _log.Error(info, ex);

            // Output is written inside the scope returned by TryAttachParentConsole, which is
            // disposed once the report is done.
            using (Win32Console.TryAttachParentConsole())
            {
                Console.WriteLine();
                WriteLineColor(ConsoleColor.Red, info);
                Console.WriteLine("   " + ex.Message);
                Console.WriteLine();
                Console.WriteLine("Full Info:");
                Console.WriteLine(ex);
                Console.WriteLine();
            }
        }

        static void PrintHelp()
        {
            using (Win32Console.TryAttachParentConsole())
            {
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "BriveVan.IdxUpdate");
                Console.WriteLine("   Sends all index data from one or all repositories to SAP.");
                Console.WriteLine();

                WriteLineColor(ConsoleColor.White, "Usage:");
                Console.WriteLine("   BriveVan.IdxUpdate.exe <ConfigFile> [<RepositoryName>]");
                Console.WriteLine("      <ConfigFile> the full path to the config-file containing");
                Console.Write("                    the ");
                // The section name comes from ArchiveLinkSection, so the help text follows that
                // constant.
                WriteColor(ConsoleColor.DarkGreen, ArchiveLinkSection.SectionName);
                Console.WriteLine(" section.");
                Console.WriteLine("      <contRep>   only this repository will be send to SAP");
                Console.WriteLine("                  if not given, all repositories will be send");
                Console.WriteLine();

                WriteLineColor(ConsoleColor.White, "Example:");
                Console.WriteLine("   BriveVan.IdxUpdate.exe \"C:\\Program Files\\NORNENIA\\BriveVan.ContentServer\\web.config\"");
                Console.WriteLine("      All index data from all index data enabled repositories will");
                Console.WriteLine("      be send to SAP.");
                Console.WriteLine();

                WriteLineColor(ConsoleColor.White, "Remarks:");
                Console.WriteLine("      The configuration for log4Net will always be read from the");
                Console.WriteLine("      application config file!");
            }
        }

        /// <summary>
        /// Resets the color after writing so later plain writes use the default color.
        /// </summary>
        static void WriteColor(ConsoleColor color, string txt)
        {
            Console.ForegroundColor = color;
            Console.Write(txt);
            Console.ResetColor();
        }

        /// <summary>
        /// Same as WriteColor but ends the line.
        /// </summary>
        static void WriteLineColor(ConsoleColor color, string txt)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(txt);
            Console.ResetColor();
        }

        #endregion Main
    }
}
