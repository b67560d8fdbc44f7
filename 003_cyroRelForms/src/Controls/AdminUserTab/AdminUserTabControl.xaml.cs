/*
 * Code-behind for a user control whose constructor only loads its XAML layout; the class is marked
 * obsolete, so the compiler warns wherever it is used.
 */
using System.Windows;
using cyroRel.API;

namespace cyroRel.Forms.Controls.AdminUserTab
{
    /// <summary>
    /// Interaction logic for AdminUserTabControl.xaml
    /// </summary>
    [System.Obsolete("Replaced by Principal-Management in cyroRel.Admin")]
    public partial class AdminUserTabControl 
    {
        public AdminUserTabControl()
        {
            InitializeComponent();
        }
    }
}
