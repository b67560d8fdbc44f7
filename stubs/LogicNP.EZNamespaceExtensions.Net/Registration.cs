// Stand-in for LogicNP EZNamespaceExtensions.Net: registration of a namespace extension class under HKCR\CLSID (what the library's
// RegisterExtension writes for the [Guid] class and its NSETargetInfo targets). Windows only (registry).
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace LogicNP.EZNamespaceExtensions
{
    internal static class Registration
    {
        private static string Clsid(Type type) => "{" + type.GUID.ToString().ToUpperInvariant() + "}";

        /// <summary>The comhost the SDK builds beside the assembly (EnableComHosting): Explorer loads the .NET server through it.</summary>
        internal static string ComHost(Type type) => Path.Combine(Path.GetDirectoryName(type.Assembly.Location), type.Assembly.GetName().Name + ".comhost.dll");

        internal static void Register(Type type)
        {
            if (!OperatingSystem.IsWindows()) throw new PlatformNotSupportedException("Namespace extensions are registered in the Windows registry.");
            var folder = Activator.CreateInstance(type) as NSEFolder;
            var targets = folder?.GetNSETargetInfoEx() ?? new NSETargetInfo[0];
            using (var clsid = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + Clsid(type)))
            {
                if (targets.Length > 0) clsid.SetValue(null, targets[0].Name);
                using (var server = clsid.CreateSubKey("InProcServer32"))
                {
                    server.SetValue(null, ComHost(type));
                    server.SetValue("Class", type.FullName);
                    server.SetValue("Assembly", type.Assembly.FullName);
                    server.SetValue("ThreadingModel", "Apartment");
                }
                using (var shellFolder = clsid.CreateSubKey("ShellFolder"))
                {
                    if (targets.Length > 0) shellFolder.SetValue("Attributes", unchecked((int)(uint)targets[0].Attributes), RegistryValueKind.DWord);
                }
            }
            foreach (var target in targets)
            {
                // Only My Computer targets get a NameSpace key in this stub; Desktop, Control
                // Panel, Network Neighborhood and any-location targets are skipped, whereas the
                // library registers the extension under each target location it supports.
                var parent = target.Target == NSETarget.eMyComputerFolder ? @"Software\Microsoft\Windows\CurrentVersion\Explorer\MyComputer\NameSpace\" : null;
                if (parent == null) continue;
                using (var key = (target.NSEVisibility == NSEVisibility.CurrentUser ? Registry.CurrentUser : Registry.LocalMachine).CreateSubKey(parent + Clsid(type)))
                    key.SetValue(null, target.Name);
            }
        }

        internal static void Unregister(Type type)
        {
            if (!OperatingSystem.IsWindows()) throw new PlatformNotSupportedException("Namespace extensions are registered in the Windows registry.");
            var parent = @"Software\Microsoft\Windows\CurrentVersion\Explorer\MyComputer\NameSpace\" + Clsid(type);
            Registry.LocalMachine.DeleteSubKeyTree(parent, false);
            Registry.CurrentUser.DeleteSubKeyTree(parent, false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + Clsid(type), false);
        }
    }
}
