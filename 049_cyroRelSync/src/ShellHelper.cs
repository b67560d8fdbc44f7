/*
 * Creates Windows shortcut (.lnk) files through the late-bound WScript.Shell COM object, held by
 * one shared instance created when the type is first used.
 */
#nullable disable

using System;

namespace cyroRel.Sync
{
    public class ShellHelper
    {
        public static readonly ShellHelper Instance = new ShellHelper();

        /// <summary>
        /// Runs during static initialization of Instance; if CreateWshShell throws, the first
        /// access to Instance fails with a TypeInitializationException wrapping that exception.
        /// </summary>
        private readonly dynamic shell = CreateWshShell();

        private static dynamic CreateWshShell()
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
            {
                throw new InvalidOperationException(
                    "Cannot create shell shortcut helper because COM ProgID 'WScript.Shell' is not available on this machine.");
            }

            object shellInstance = Activator.CreateInstance(shellType);
            if (shellInstance == null)
            {
                throw new InvalidOperationException(
                    "Cannot create shell shortcut helper because COM object 'WScript.Shell' could not be instantiated.");
            }

            return shellInstance;
        }

        public void CreateLinkShortcut(string linkPath, string targetFile)
        {
            // The target is set on the shortcut object before Save, which writes the file at
            // linkPath.
            dynamic link = shell.CreateShortcut(linkPath);
            link.TargetPath = targetFile;
            link.Save();
        }
    }
}
