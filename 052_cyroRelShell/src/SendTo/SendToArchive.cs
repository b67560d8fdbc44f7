/*
 * Adds a Send To target that passes dropped files to the local sync service for archiving.
 * Drag-enter accepts only plain files. The drop sends the file list as an Archive command over IPC
 * and discards the call's result.
 */
namespace cyroRel.Shell.SendTo;

using LogicNP.EZShellExtensions;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using cyroRel.Shell;
using Nornenia.Unify.Common;

[SendToDescription("cyroRel")]
[Guid("FC2D14F4-7D0D-4413-9642-82111F68DC67")]
[ComVisible(true)]
public class SendToArchive : SendToExtension
{
    public SendToArchive()
    {
        Worker.EnsureInstance();
    }

    [ComRegisterFunction]
    public static void Register(Type t)
    {
        RegisterExtension(typeof(SendToArchive));
        // Besides the extension itself, registers the icon file from the common icons folder as
        // the default icon.
        RegisterDefaultIcon(typeof(SendToArchive), Path.Combine(Common.Worker.ICONS, "cyroRel_512.ico"), 0);
    }

    [ComUnregisterFunction]
    public static void UnRegister(Type t)
    {
        UnRegisterExtension(typeof(SendToArchive));
    }

    protected override DragDropEffects OnDragEnter(
        DragDropEventArgs e)
    {
        foreach (var file in Files)
        {
            var attributes = File.GetAttributes(file);

            // A single directory in the selection rejects the whole drop.
            if (attributes.HasFlag(FileAttributes.Directory))
                return DragDropEffects.None;
        }

        return DragDropEffects.Copy;
    }

    protected override DragDropEffects OnDragDrop(
        DragDropEventArgs e)
    {
        _ = Worker.Instance.IPCHelper.SendCommandSessionLocal(
            IPCMessageCommands.Archive, null, "sync", Files, null);

        // The files are only passed on over IPC, so the shell is told that nothing was copied or
        // moved.
        return DragDropEffects.None;
    }
}
