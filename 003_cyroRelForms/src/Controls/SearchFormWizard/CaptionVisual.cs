/*
 * Immutable record pairing a name and caption with a localization number, all set once by the
 * constructor; the debugger shows all three fields in its summary line.
 */
using System.Diagnostics;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    [DebuggerDisplay("Name:{Name} Caption:{Caption}: LocID:{LocalizationID}")]
    public class CaptionVisual
    {
        #region Constructors

        public CaptionVisual(int locID, string name, string caption)
        {
            LocalizationID = locID;
            Name = name;
            Caption = caption;
        }

        #endregion

        #region Properties

        public string Name { get; }

        public int LocalizationID { get; }

        public string Caption { get; }

        #endregion
    }
}
