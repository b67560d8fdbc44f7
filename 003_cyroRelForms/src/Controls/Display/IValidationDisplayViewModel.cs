/*
 * Combines a display view model with IDataErrorInfo and a per-column validation hook.
 */
using System.ComponentModel;

namespace cyroRel.Forms.Controls.Display;

public interface IValidationDisplayViewModel : IDisplayViewModel, IDataErrorInfo
{
    string ValidateInputIfRequired(string ValidateInputcolumnName);
}
