/*
 * Defines a WPF window type; its parameterless constructor also has an empty body.
 */
using System.Windows;

namespace cyroRel.Forms.Controls.Skype
{
    public partial class SkypeRecordWindow : Window
    {
        public SkypeRecordWindow()
        {
        }
    }
}
