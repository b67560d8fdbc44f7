/*
 * Defines a WPF window type whose only constructor has an empty body.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.Skype
{
    public partial class SkypeOldHistoryWindow : Window
    {
        public SkypeOldHistoryWindow()
        {
        }
    }
}
