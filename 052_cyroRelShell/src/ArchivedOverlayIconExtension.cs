/*
 * Shell overlay-icon handler that marks files under the worker's local watch root when they have a
 * sibling ".remote" file, and shows an error icon instead if worker setup failed. Construction and
 * both COM registration hooks go through the worker setup, and every later callback checks its
 * failure flag first.
 */
using cyroRel.Shell.Common;
using LogicNP.EZShellExtensions;
using System;
using System.Runtime.InteropServices;
using Args = LogicNP.EZShellExtensions.IconFileAndIndexEventArgs;
using Path = System.IO.Path;
using File = System.IO.File;

namespace cyroRel.Shell
{
    [Guid("6EE690A5-817D-46B2-A0E3-095A2A620AEA"), ComVisible(true)]
    public class ArchivedOverlayIconExtension : OverlayIconExtension
    {
        Common.Worker CommonWorker => Common.Worker.Instance;

        public ArchivedOverlayIconExtension()
        {
            Worker.EnsureInstance(false);
        }

        protected override int OnGetPriority()
        {
            return 0;
        }

        protected override bool OnShouldDisplayOverlayIcon(string targetFile, int targetFileAttributes)
        {
            if (Worker.EnsureInstanceFailed)
                return false;

            // Files outside the watch root are never marked, whatever sidecar file exists.
            if (!targetFile.StartsWith(CommonWorker.LocalWatchRoot))
                return false;

            // For example, a.txt under the root gets the overlay only if a.txt.remote exists;
            // otherwise the base class decides.
            if (File.Exists(targetFile + ".remote"))
                return true;

            return base.OnShouldDisplayOverlayIcon(targetFile, targetFileAttributes);
        }

        protected override bool OnGetOverlayIconFileAndIndex(Args e)
        {
            if (Worker.EnsureInstanceFailed)
                e.IconFile = Path.Combine(Common.Worker.ICONS, "cyroRel_512_error.ico");
            else
                e.IconFile = Path.Combine(Common.Worker.ICONS, "cyrorel_overlay.ico");

            return true;
        }

        [ComRegisterFunction]
        public static void Register(Type t)
        {
            // If worker setup failed, registration is skipped entirely and the handler is never
            // registered.
            if (Worker.EnsureInstanceFailed)
                return;

            RegisterExtension(typeof(ArchivedOverlayIconExtension));
        }

        [ComUnregisterFunction]
        public static void UnRegister(Type t)
        {
            if (Worker.EnsureInstanceFailed)
                return;

            UnRegisterExtension(typeof(ArchivedOverlayIconExtension));
        }
    }
}
