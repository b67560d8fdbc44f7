/*
 * Console entry point that takes a config file path and an optional repository name, sets up
 * logging from that path, builds a SapWsUpdate worker and runs UpdateWsFromSap, then prints how
 * many items succeeded, warned or failed. Failures while building the worker and failures during
 * the update are caught separately, so each gets its own message through ReportError. A wrong
 * argument count prints usage text instead.
 */
using System;
using System.IO;
using System.Linq;
using BriveVan.ContentServer;
using log4net;

namespace BriveVan.SapWsUpdate
{
    static class Program
    {
        /// <summary>
        /// Stays null until Main fetches it, so ReportError must check it before logging.
        /// </summary>
        private static ILog _log;

        [STAThread]
        static void Main(string[] args)
        {
            // check arguments
            if (args.Length != 2 && args.Length != 1)
            {
                PrintHelp();
                return;
            }

            var cfg = args[0];
            // Left null when only the config path is given, which the help text describes as
            // sending all repositories.
            string repName = null;

            if (args.Length == 2)
            {
                repName = args[1];
            }

            // Logging is configured from the same path before the file's existence is checked
            // below.
            Log4netConfigurator.Configure(cfg);

            _log = LogManager.GetLogger("BriveVan.SapWsUpdate");

            SapWsUpdate cl;

            try
            {
                // A missing file is reported through a FileNotFoundException built here rather
                // than one raised by the worker's constructor.
                if (!File.Exists(cfg))
                {
                    ReportError("Error reading the configuration:",
                                new FileNotFoundException(
                                    string.Format("The file \"{0}\" was not found!", cfg)));
                    return;
                }

                // Any exception from construction is reported as a configuration error, separate
                // from errors raised during the update itself.
                cl = new SapWsUpdate(repName, cfg);
            }
            catch (Exception ex)
            {
                ReportError("Error reading the configuration:", ex);
                return;
            }
            
            try
            {
                // The counters read below are printed only after this call returns.
                cl.UpdateWsFromSap();
                Console.WriteLine("Result:");
                Console.Write("  Good:    ");
                // The custom format puts six literal spaces before the digits, so 42 prints as six
                // spaces followed by 42.
                WriteLineColor(ConsoleColor.DarkGreen, cl.Successfull.ToString("      0"));
                // The good count is always printed; warning and error lines appear only when their
                // count is above zero.
                if (cl.Warnings > 0)
                {
                    Console.Write("  Warning: ");
                    WriteLineColor(ConsoleColor.Gray, cl.Warnings.ToString("      0"));
                }
                if (cl.Errors > 0)
                {
                    Console.Write("  Errors:  ");
                    WriteLineColor(ConsoleColor.Red, cl.Errors.ToString("      0"));
                }
            }
            catch (Exception ex)
            {
                ReportError("Error sending the index data:", ex);
            }
        }

        private static void ReportError(string info, Exception ex)
        {
            // The logger is still null if the failure happened before Main fetched it, so the
            // message then goes only to the console.
            if (_log != null)
            {
                _log.Error(info, ex);
            }
            // Console output is written inside the using block, so the attached console is
            // disposed once the message is printed.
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

        private static void PrintHelp()
        {
            using (Win32Console.TryAttachParentConsole())
            {
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "BriveVan.SapWsUpdate");
                Console.WriteLine("   Sends all index data from one or all repositories to SAP.");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Usage:");
                Console.WriteLine("   BriveVan.SapWsUpdate.exe <ConfigFile> [<RepositoryName>]");
                Console.WriteLine("      <ConfigFile> the full path to the config-file containing");
                Console.Write("                    the ");
                WriteColor(ConsoleColor.DarkGreen, ArchiveLinkSection.SectionName);
                Console.WriteLine(" section.");
                Console.WriteLine("      <contRep>   only this repository will be send to SAP");
                Console.WriteLine("                  if not given, all repositories will be send");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Example:");
                Console.WriteLine("   BriveVan.SapWsUpdate.exe \"C:\\Program Files\\NORNENIA\\BriveVan.ContentServer\\web.config\"");
                Console.WriteLine("      All index data from all index data enabled repositories will");
                Console.WriteLine("      be send to SAP.");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Remarks:");
                Console.WriteLine("      The configuration for log4Net will allways be read from the");
                Console.WriteLine("      application config file!");
            }
        }

        private static void WriteColor(ConsoleColor color, string txt)
        {
            // The color is reset after each write so later plain output keeps the default color.
            Console.ForegroundColor = color;
            Console.Write(txt);
            Console.ResetColor();
        }
        private static void WriteLineColor(ConsoleColor color, string txt)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(txt);
            Console.ResetColor();
        }
    }
}
