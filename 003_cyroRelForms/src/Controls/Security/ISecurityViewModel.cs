/*
 * Controls the security view's window: get it, close it plainly or with OK, switch advanced mode,
 * and refresh the view's state.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.Security;

public interface ISecurityViewModel
{
    Window GetWindow();

    void CloseWindow();
    void CloseWindowOK();

    void SetMode(bool advanced);
    void RefreshIsAdvancedEnabled();
    void IsDirty();
    void RefreshButtons();
}
