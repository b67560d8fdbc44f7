/*
 * Shows a native Win32 message box with the topmost flag, so it stays above other windows even
 * though it has no owner window.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace cyroRel.Sync.Services;

public class DialogService : IDialogService
{
    private const uint MB_TOPMOST = 0x00040000;
    private const uint MB_OK = 0x00000000;
    private const uint MB_OKCANCEL = 0x00000001;
    private const uint MB_YESNOCANCEL = 0x00000003;
    private const uint MB_YESNO = 0x00000004;

    [DllImport("user32.dll", EntryPoint = "MessageBox")]
    public static extern int MessageBoxUser32(nint hWnd, string text, string caption, uint type);

    public MessageBoxResult ShowTopMost(string messageBoxText, string caption, MessageBoxButton buttons)
    {
        // Button flags are ORed onto MB_TOPMOST, e.g. YesNo gives 0x00040004; a button value
        // matching no branch leaves only the topmost flag, which Win32 shows as OK since MB_OK is
        // zero.
        uint msgboxType = MB_TOPMOST;

        if (buttons == MessageBoxButton.OK)
        {
            msgboxType = msgboxType | MB_OK;
        }

        if (buttons == MessageBoxButton.OKCancel)
        {
            msgboxType = msgboxType | MB_OKCANCEL;
        }

        if (buttons == MessageBoxButton.YesNoCancel)
        {
            msgboxType = msgboxType | MB_YESNOCANCEL;
        }

        if (buttons == MessageBoxButton.YesNo)
        {
            msgboxType = msgboxType | MB_YESNO;
        }

        // Owner handle 0 means no parent; the Win32 return codes (IDOK 1, IDCANCEL 2, IDYES 6,
        // IDNO 7) equal the matching MessageBoxResult values, so a direct cast works.
        return (MessageBoxResult)MessageBoxUser32(0, messageBoxText, caption ?? string.Empty, msgboxType);
    }
}
