// Example host pieces the Word and Excel examples share (045 links this file): the example's folder, the cyroRel.Sync stand-in
// beside it, the ribbon UI object and controls Office hands to the callbacks, and the printed ribbon state.
using System;
using System.IO;
using System.Threading;
using Microsoft.Office.Core;

namespace cyroRel.Office.Example
{
    internal static class OfficeHost
    {
        private static string _work;

        /// <summary>A path as the output shows it: relative to the example's folder.</summary>
        internal static string Show(string path) => path == null ? "-" : Path.IsPathRooted(path) ? Path.GetRelativePath(_work, path) : path;

        /// <summary>
        /// Started as the cyroRel.Sync stand-in: runs it (writing the metadata file of a filed document). Otherwise runs the example
        /// in a folder of its own (also the add-in's %temp%) beside the stand-in, and deletes the folder at the end.
        /// </summary>
        internal static int Main(string[] args, string name, Action<string, string> writeMetadata, Action<string> run)
        {
            if (args.Length == 2 && args[0] == SyncSide.Argument)
                return SyncSide.Run(args[1], writeMetadata);

            var work = _work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name + ".Example-" + Environment.ProcessId)).FullName;
            Console.WriteLine($"Example folder (deleted at the end): {work}");
            // Windows sets %temp%; the add-in saves a never-saved document there
            Environment.SetEnvironmentVariable("temp", work);
            var sync = SyncSide.Start(work);
            try
            {
                run(work);
            }
            finally
            {
                sync.Kill();
                sync.WaitForExit();
                Directory.Delete(work, true);
            }
            return 0;
        }

        internal static void Press(Action<IRibbonControl> onAction, string id)
        {
            Console.WriteLine($"  press {id}");
            onAction(new Control(id));
            Thread.Sleep(500); // lets the cyroRel.Sync stand-in print what it got
        }

        internal static void State(Func<IRibbonControl, bool> enabled, RibbonUI ui, string active)
        {
            string S(string id) => $"{id.Replace("UnRibbonButton", "")} {(enabled(new Control(id)) ? "on" : "off")}";
            Console.WriteLine($"  ribbon ({ui.Invalidated} redraws so far), active '{Show(active)}': " +
                              $"{S("UnRibbonButtonArchive")}, {S("UnRibbonButtonProperties")}, {S("UnRibbonButtonEmailLink")}");
        }
    }

    /// <summary>The application's ribbon UI object: Invalidate makes the application ask every callback again.</summary>
    internal sealed class RibbonUI : IRibbonUI
    {
        public int Invalidated;
        public void Invalidate() => Interlocked.Increment(ref Invalidated);
        public void InvalidateControl(string ControlID) => Interlocked.Increment(ref Invalidated);
    }

    internal sealed class Control : IRibbonControl
    {
        public Control(string id) { Id = id; }
        public string Id { get; }
        public object Context => null;
        public string Tag => null;
    }
}
