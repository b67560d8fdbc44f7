/*
 * Registers a Win32 window with the clipboard format listener API and raises ClipboardChanged
 * whenever that window receives a clipboard update message. It borrows the WPF main window's
 * handle when one exists; otherwise it creates its own window handle.
 */
namespace cyroRel.Forms;

using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

public class ClipboardWatch : NativeWindow
{
    public delegate void ClipboardChangedEvent();
    private const int WM_CLIPBOARDUPDATE = 0x031D;

    public ClipboardWatch()
    {
        // Attaching to the main window routes its messages through WndProc, which needs a current
        // Application with MainWindow already set.
        if (global::System.Windows.Application.Current != null
         && global::System.Windows.Application.Current.MainWindow is global::System.Windows.Window w)
        {
            WindowInteropHelper helper = new(w);
            base.AssignHandle(helper.Handle);
            AddClipboardFormatListener(Handle);
        }
        else
        {
            this.CreateHandle(new CreateParams());
            AddClipboardFormatListener(Handle);
        }
    }

    private void OnHandleDestroyed(object sender, System.EventArgs e)
    {
        CleanUp();
    }

    ~ClipboardWatch()
    {
        CleanUp();
    }

    private void CleanUp()
    {
        // The listener is removed only while a handle exists; the handle is then released from
        // this NativeWindow.
        if (Handle != System.IntPtr.Zero)
        {
            RemoveClipboardFormatListener(Handle);
        }
        ReleaseHandle();
    }

    [DllImport("User32.dll")]
    protected static extern int AddClipboardFormatListener(System.IntPtr hwnd);

    [DllImport("User32.dll")]
    protected static extern int RemoveClipboardFormatListener(System.IntPtr hwnd);

    public event ClipboardChangedEvent ClipboardChanged;

    [DebuggerStepThrough]
    protected override void WndProc(ref Message m)
    {
        // Other messages, and clipboard updates with no subscribers, pass straight to the base
        // procedure.
        if (m.Msg == WM_CLIPBOARDUPDATE && this.ClipboardChanged != null)
        {
            this.ClipboardChanged();
        }
        base.WndProc(ref m);

    }

}
