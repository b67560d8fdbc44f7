/*
 * Code-behind of the dialog. The main constructor builds a breadcrumb builder and a reason
 * formatter from the hierarchy provider, and passes them with the transfer details to a new
 * CannotTransferViewModel. That view model is set as DataContext before InitializeComponent.
 * Window events go to the view model: Loaded starts its background load, the copy command copies
 * the reasons, and Unloaded disposes it.
 */
using cyroRel.API.Breadcrumb;
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using cyroRel.Configuration;
using cyroRel.Utils.WPF;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Import
{
    public partial class CannotTransferWindow : CyroRelWindow
    {
        private CannotTransferViewModel _viewModel;

        #region properties

        /// <summary>
        /// Falls back to DataContext when no view model was created here, as with the design-time
        /// constructor.
        /// </summary>
        public CannotTransferViewModel ViewModel =>
            _viewModel ?? DataContext as CannotTransferViewModel;

        private Configuration.WindowSettings Settings { get; }

        #endregion properties

        [Obsolete("Only for design time", true)]
        public CannotTransferWindow()
        {
            DataContext = new CannotTransferViewModel();

            InitializeComponent();
        }

        public CannotTransferWindow(API.IHierarchyProvider hierarchyProvider, IAuthorizeForTransferResultBuilder authorizeForMoveResultBuilder, TransferType transferType, ItemURI source, ItemURI target, AuthorizeAndTransferResult result)
        {
            BreadcrumbBuilderFactoryExResult f1 = new API.Breadcrumb.BreadcrumbBuilderExFactory().Create(hierarchyProvider, true, true);
            ICannotTransferElementVisualFormatter fce = new CannotTransferElementVisualFormatter(hierarchyProvider, f1.Builder, authorizeForMoveResultBuilder);
            // The same breadcrumb builder serves both the formatter and the view model's own
            // breadcrumbs.
            _viewModel = new CannotTransferViewModel(this, hierarchyProvider, f1.Builder, fce,transferType, source, target, result);
            DataContext = _viewModel;

            InitializeComponent();

            Settings = new(this, GetType().Name);
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Loaded();
        }

        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.CopyCommand_Execute(sender, e);
        }

        private void CyroRelWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Dispose();
        }
    }
}
