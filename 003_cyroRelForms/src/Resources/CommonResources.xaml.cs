/*
 * Code-behind for a shared resource dictionary: it forwards mouse enter and leave on context menu
 * items to their bound ContextMenuItemVisual, and opens a combo editor's drop-down when the editor
 * gets focus.
 */
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Resources;
using cyroRel.Utils.WPF;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Resources
{
    /// <summary>
    /// Interaction logic for CommonResources.xaml
    /// </summary>
    public partial class CommonResources : ResourceDictionary
    {
        public CommonResources()
        {
            InitializeComponent();
        }
        private void Ctx_MouseEnter(object sender, EventArgs e)
        {
            // Only menu items whose data context is a ContextMenuItemVisual are handled; any other
            // sender is ignored.
            var item = sender as MenuItem;
            if (item != null && item.DataContext is ContextMenuItemVisual ci)
            {
                ci.MouseEnter();
            }
        }
        private void Ctx_MouseLeave(object sender, EventArgs e)
        {
            var item = sender as MenuItem;
            if (item != null && item.DataContext is ContextMenuItemVisual ci)
            {
                ci.MouseLeave();
            }
        }

        /// <summary>
        /// The drop-down opens as soon as the editor receives focus, without a separate click on
        /// its toggle.
        /// </summary>
        void XamComboEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            if(sender is Infragistics.Controls.Editors.XamComboEditor cb)
            {
                cb.IsDropDownOpen = true;
            }
        }


    }
}
