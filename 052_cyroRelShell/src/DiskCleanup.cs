/*
 * Disk Cleanup handler that offers the local mirror folder for cleanup. The estimate sums the byte
 * sizes of all files beneath the worker's mirror root, and the cleanup itself is handed to
 * Syncer.Cleanup. Both callbacks log any exception and report a neutral result (0 bytes or false)
 * instead of throwing into the shell.
 */
using cyroRel.Shell.Common.Sync;
using cyroRel.Resources;
using LogicNP.EZShellExtensions;
using Serilog;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace cyroRel.Shell
{
    [Guid("2EFB6E7B-24AB-4FDD-AD84-14CB93691974"), ComVisible(true)]
    public class DiskCleanup : DiskCleanupExtension
    {
        internal static readonly ILogger log = Log.ForContext<DiskCleanup>();

        Common.Worker CommonWorker => Common.Worker.Instance;

        public DiskCleanup() : base()
        {
            // This passes true, while the overlay handler passes false.
            Worker.EnsureInstance(true);
        }

        protected override bool OnInitialize()
        {
            HasSettingsUI = false;
            DisplayName = Localization.Shell_CleanupName;
            Description = Localization.Shell_CleanupMessage;
            return true;
        }

        protected override bool OnDoDiskCleanup()
        {
            try
            {
                return Syncer.Cleanup(-1);
            }
            catch (Exception e)
            {
                log.Error(e, "OnDoDiskCleanup failed");
                return false;
            }
        }

        protected override long OnEstimateCleanableSpace()
        {
            try
            {
                // Any exception during the walk, such as a missing or unreadable folder, discards
                // the partial sum and yields 0.
                return DirSize(new DirectoryInfo(CommonWorker.LocalMirrorRoot));
            }
            catch (Exception e)
            {
                log.Error(e, "OnEstimateCleanableSpace failed");
            }

            return 0;
        }

        /// <summary>
        /// Recurses depth-first: a folder with files of 10 and 20 bytes plus a subfolder holding a
        /// 5-byte file gives 35.
        /// </summary>
        static long DirSize(DirectoryInfo d) {
            long Size = 0;
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis) {
                Size += fi.Length;
            }
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis) {
                Size += DirSize(di);   
            }
            return Size;  
        }

        [ComRegisterFunction]
        public static void Register(Type t)
        {
            RegisterExtension(typeof(DiskCleanup));
        }

        [ComUnregisterFunction]
        public static void UnRegister(Type t)
        {
            UnRegisterExtension(typeof(DiskCleanup));
        }
    }
}
