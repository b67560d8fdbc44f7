using cyroRel.Common.WPF;
using Infragistics.Controls.Menus;
using cyroRel.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs.ItemNotes
{
    /// <summary>
    /// Interaction logic for PropertyTab.xaml
    /// </summary>
    public partial class PropertyTab : UserControl
    {
        private bool AutoScroll = true;

        public PropertyTab()
        {
            InitializeComponent();
        }

        void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // User is at end of scroll bar if vertical offset is equal to ScrollableHeight 
            if (e.ExtentHeightChange == 0)
            {
                if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                {
                    AutoScroll = true;
                }
                else
                {
                    AutoScroll = false;
                }
            }
            // Scroll new items into view if scroll target is set
            if (AutoScroll && e.ExtentHeightChange != 0)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.ExtentHeight);
            }
        }

        public System.Windows.Input.ICommand ShiftEnter
        {
            get
            {
                // A new command is made on each read of the property.
                return new cyroRel.Common.WPF.DelegateCommand(() =>
                {
                    int pos = txtNewComment.CaretIndex;
                    txtNewComment.Text = txtNewComment.Text.Insert(pos, System.Environment.NewLine);
                    // Moves the caret past every character of Environment.NewLine, which is two
                    // characters on Windows.
                    txtNewComment.CaretIndex = pos + System.Environment.NewLine.Length;
                });
            }
        }
    }
}
