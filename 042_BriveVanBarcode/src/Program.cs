/*
 * Console entry point that takes a config file path and an optional repository name, builds a
 * SapBarcode from them, sends the barcodes and prints colored counts of good, warning and error
 * results. Log4netConfigurator is called with the config path before anything else, so ReportError
 * can log. Configuration failures and sending failures are reported separately, and each ends the
 * run.
 */
using BriveVan.ContentServer;
using BriveVan.ContentServer.Barcode;
using System;
using System.IO;
using ConsoleColor = System.ConsoleColor;


namespace BriveVan.Barcode
{
    class Program
    {

        /// <summary>
        /// Set in Main only after the Log4netConfigurator call.
        /// </summary>
        private static log4net.ILog _log;

        static void Main(string[] args)
        {
            // Exactly one or two arguments are accepted; zero, or three or more, only prints the
            // help text and returns.
            if ((args.Length != 2 && args.Length != 1))
            {
                PrintHelp();
                return;
            }

            string contSrv = args[0];
            // Stays null when only the config path is given, and is passed to SapBarcode as null.
            string contRep = null;

            if (args.Length == 2)
            {
                contRep = args[1];
            }

            // configure logging
            Log4netConfigurator.Configure(contSrv);
            _log = log4net.LogManager.GetLogger("BriveVan.Barcode");

            SapBarcode barcode;
            try
            {
                // The missing file is checked inside the try so it gets the same "Error reading
                // the configuration" report as an exception from the SapBarcode constructor.
                if (!File.Exists(contSrv))
                {
                    ReportError("Error reading the configuration:",
                        new FileNotFoundException(string.Format("The file \"{0}\" was not found!", contSrv)));
                    return;
                }
                // The constructor takes the repository first and the config path second, the
                // reverse of the command-line order.
                barcode = new SapBarcode(contRep, contSrv);
            }
            catch (Exception ex)
            {
                ReportError("Error reading the configuration:", ex);
                return;
            }

            try
            {
                barcode.SendBarcodesToSap();

                Console.WriteLine("Result:");
                Console.Write("  Good:    ");
                // The custom format puts six literal spaces before the digits, so a count of 42
                // prints as "      42".
                WriteLineColor(ConsoleColor.DarkGreen, barcode.Successfull.ToString("      0"));
                // The good count is always printed; the warning and error lines appear only when
                // their counts are above zero.
                if (barcode.Warnings > 0)
                {
                    Console.Write("  Warning: ");
                    WriteLineColor(ConsoleColor.Gray, barcode.Warnings.ToString("      0"));
                }
                if (barcode.Errors > 0)
                {
                    Console.Write("  Errors:  ");
                    WriteLineColor(ConsoleColor.Red, barcode.Errors.ToString("      0"));
                }
            }
            catch (Exception ex)
            {
                // Sending failures are reported, but Main still returns normally.
                ReportError("Error sending the barcodes:", ex);
            }
        }


        private static void ReportError(string info, Exception ex)
        {
            // The full exception is logged before it is echoed to the console.
            _log?.Error(info, ex);

            // All console output happens while the object returned by TryAttachParentConsole is
            // held, and that object is disposed afterwards.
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
                WriteLineColor(ConsoleColor.White, "BriveVan.Barcode");
                Console.WriteLine("   Sends all barcodes from one or all repositories to SAP.");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Usage:");
                Console.WriteLine("   BriveVan.Barcode.exe <ConfigFile> [<RepositoryName>]");
                Console.WriteLine("      <ConfigFile> the full path to the config-file containing");
                Console.Write("                    the ");
                WriteColor(ConsoleColor.DarkGreen, ArchiveLinkSection.SectionName);
                Console.WriteLine(" section.");
                Console.WriteLine("      <contRep>   only this repository will be send to SAP");
                Console.WriteLine("                  if not given, all repositories will be send");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Example:");
                Console.WriteLine("   BriveVan.Barcode.exe \"C:\\Program Files\\NORNENIA\\BriveVan.ContentServer\\web.config\"");
                Console.WriteLine("      All barcodes from all barcode enabled repositories will");
                Console.WriteLine("      be send to SAP.");
                Console.WriteLine();
                WriteLineColor(ConsoleColor.White, "Remarks:");
                Console.WriteLine("      The configuration for log4Net will allways be read from the");
                Console.WriteLine("      application config file!");
            }
        }

        /// <summary>
        /// The color is reset after writing so that later output goes back to the default color;
        /// WriteLineColor does the same but ends the line.
        /// </summary>
        private static void WriteColor(ConsoleColor color, string txt)
        {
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
