/*
 * Shows a message built from a format string and arguments.
 */
namespace cyroRel.Forms.Controls.SearchFormWizard;

public interface IShowMessageUI
{
    void ShowMessageUI(string format, params object[] args);
}
