using cyroRel.API;
using cyroRel.API.Interfaces;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Configuration;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Windows;
using Nornenia.Security;
using System.Collections.Concurrent;
using Prism.Commands;
using System.Windows.Ink;
using FontWeight = System.Windows.FontWeight;
using Prism.Interactivity.InteractionRequest;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    /// <summary>
    /// Switches the document list between the archive grid and the mailbox grid as the selected
    /// hierarchy site type changes.
    /// </summary>
    public class DocumentGridViewModel : ViewModelBase
    {
        #region SERVICES
        public static readonly string FIELDLAYOUT_DOCUMENT_KEY = "HierarchyDocumentVisual";
        public static readonly string FIELDLAYOUT_MAILBOX_KEY = "MailBoxDocumentVisual";
        private MainViewModel _mainViewModel;
        
        private DocumentGridBaseViewModel _cyroRelViewModel;
        private DocumentGridBaseViewModel _norneniaViewModel;
        private DocumentGridBaseViewModel _selectedDocumentGrid;
        private DocumentGridControl _control;
        /// <summary>
        /// The subscription made here lasts for the life of this instance and is its only trigger
        /// for ChangeSite.
        /// </summary>
        public DocumentGridViewModel(MainViewModel mainViewModel, DocumentGridControl control)
        {
            _mainViewModel = mainViewModel;
            _control = control;
            _eventAggregator.GetEvent<SelectedHierarchySiteTypeChangedEvent>().Subscribe(siteType => ChangeSite(siteType));
        }

        public DocumentGridBaseViewModel SelectedDocumentGrid
        {
            get
            {
                return _selectedDocumentGrid;
            }
            set
            {
                SetProperty(ref _selectedDocumentGrid, value);
            }
        }
        /// <summary>
        /// Each grid is built lazily on first use and then reused, so its state survives switching
        /// back and forth. Switching hides only the grid being left; a repeat event for the current
        /// grid does nothing.
        /// </summary>
        public void ChangeSite(HierarchySiteType siteType)
        {
            switch (siteType)
            {
                case HierarchySiteType.SystemConfiguration:
                case HierarchySiteType.HomeFolder:
                case HierarchySiteType.AdminConfiguration:
                case HierarchySiteType.GlobalNotes:
                    // The site type is passed only when the archive grid is first created, so
                    // later archive site types reuse the instance built for the first one.
                    _cyroRelViewModel = _cyroRelViewModel ?? new DocumentGridcyroRelViewModel(_mainViewModel, siteType, _control);
                    if (_selectedDocumentGrid != _cyroRelViewModel)
                    {
                        SelectedDocumentGrid = _cyroRelViewModel;
                        _norneniaViewModel?.IsVisible(false);
                    }
                    break;
                case HierarchySiteType.Mailbox:
                    _norneniaViewModel = _norneniaViewModel ?? new DocumentGridNORNENIAViewModel(_mainViewModel, _control);
                    if (_selectedDocumentGrid != _norneniaViewModel)
                    {
                        SelectedDocumentGrid = _norneniaViewModel;
                        _cyroRelViewModel?.IsVisible(false);
                    }
                    break;
                // Any other site type shows no grid, but neither cached grid is hidden or dropped.
                default:
                    SelectedDocumentGrid = null;

                    break;
            }
        }
        #endregion
    }
}
