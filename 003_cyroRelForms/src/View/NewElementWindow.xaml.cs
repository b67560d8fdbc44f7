/*
 * Code-behind for a dialog that creates a hierarchy element. It builds a NewElementViewModel
 * around the given element and this window, fills in close callbacks the view model lacks, and
 * disposes the view model after closing. The callbacks report cancel or OK through DialogResult
 * when the window runs modally, and through WindowDialogResult otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;
using ViewModel = cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.View
{
    /// <summary>
    /// Interaction logic for NewElementWindow.xaml
    /// </summary>
    public partial class NewElementWindow
	{
		#region Properties

        /// <summary>
        /// Holds the outcome when the window is not modal, where DialogResult cannot be set. It
        /// stays null until a close callback runs.
        /// </summary>
        public bool? WindowDialogResult { get; set; }

        public string ElementName { get; set; }

        public int SelectedElementFormatId { get; set; }

        public ElementType SelectedElementType { get; set; }

        #endregion

        #region Constructor
        public NewElementWindow(HierarchyElement element, string folderName = null, bool checkNameUniques = false)
        {
            this.InitializeComponent();
            var viewModel = new ViewModel.NewElementViewModel(element, this, folderName, checkNameUniques);
            this.DataContext = viewModel;
            // Callbacks already set by the view model are kept, and only missing ones get these
            // defaults.
            if (viewModel.CloseWindow == null)
            {
                viewModel.CloseWindow = delegate
                {
                    // WPF throws when DialogResult is set on a window not opened with ShowDialog,
                    // so the modal check decides which property to write.
                    if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && Helper.IsWindowModal(this))
                    {
                        this.DialogResult = false;
                    }
                    else
                    {
                        this.WindowDialogResult = false;
                    }

                    this.Close();
                };
            }

            if (viewModel.CloseWindowOK == null)
            {
                viewModel.CloseWindowOK = delegate
                {
                    if (System.Windows.Interop.ComponentDispatcher.IsThreadModal && Helper.IsWindowModal(this))
                    {
                        this.DialogResult = true;
                    }
                    else
                    {
                        this.WindowDialogResult = true;
                    }

                    this.Close();
                };
            }

            // Selecting the whole name on load lets typing replace the current text.
            this.Loaded += (s, e) =>
                {
                    this.txtName.SelectAll();
                };
        }

        #endregion Constructor

        #region Events
        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this.Activate();
		}

        protected override void OnClosed(EventArgs e)
        {
            // The view model is captured before base.OnClosed runs and disposed afterwards. A
            // DataContext of another type is left alone.
            var newElementViewModel = this.DataContext as Forms.ViewModel.NewElementViewModel;
            base.OnClosed(e);

            if (newElementViewModel == null) { return; }

            newElementViewModel.Dispose();
        }
        #endregion
    }
}
