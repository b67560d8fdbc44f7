using cyroRel.API;
using cyroRel.API.Interfaces;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
// using cyroRel.Common.WPF.ValueConverters; -- not built: names what exists nowhere
using cyroRel.Configuration;
// using cyroRel.Configuration.API; -- not built: names what exists nowhere
// using cyroRel.Forms.Controls.Notification; -- not built: names what exists nowhere
// using cyroRel.Forms.Controls.ObjectSelection; -- not built: names what exists nowhere
using cyroRel.Forms.Services;
// using cyroRel.Forms.Services.Keyboard; -- not built: names what exists nowhere
// using cyroRel.Forms.Services.Login; -- not built: names what exists nowhere
// using cyroRel.Forms.Services.Thread; -- not built: names what exists nowhere
using cyroRel.Forms.ViewModel;
// using cyroRel.Forms.Views.HelpSearch; -- not built: names what exists nowhere
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using Nornenia.Unify.Common;
// using Nornenia.Unify.Configuration; -- not built: names what exists nowhere
// using Nornenia.Unify.ConvertUtils; -- not built: names what exists nowhere
using Nornenia.Unify.CommonItemURI;
using System;
using System.Windows;
// using cyroRel.Forms.Services.Message; -- not built: names what exists nowhere
// using cyroRel.Forms.Services.Logger; -- not built: names what exists nowhere
using Nornenia.Security;
// using cyroRel.Forms.Services.RenameService; -- not built: names what exists nowhere
// using static cyroRel.Forms.Controls.Import.ImportWindowViewModel; -- not built: names what exists nowhere
// using cyroRel.Common.WPF.Models; -- not built: names what exists nowhere
using System.Collections.Concurrent;
using Prism.Commands;
using System.Windows.Ink;
// using cyroRel.Forms.ViewModel.Interfaces; -- not built: names what exists nowhere
using FontWeight = System.Windows.FontWeight;
// using cyroRel.Forms.Controls.Export; -- not built: names what exists nowhere
// using static Nornenia.Unify.Configuration.HierarchyStageConstants; -- not built: names what exists nowhere
using Prism.Interactivity.InteractionRequest;
// using cyroRel.Forms.Interfaces; -- not built: names what exists nowhere
// using Unify.Controls; -- not built: names what exists nowhere
// using Nornenia.Unify.Resources; -- not built: names what exists nowhere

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
                case HierarchySiteType.GlobalSites:
                case HierarchySiteType.MySites:
                case HierarchySiteType.SharedSites:
                case HierarchySiteType.RecycleBin:
                    // The site type is passed only when the archive grid is first created, so
                    // later archive site types reuse the instance built for the first one.
                    _cyroRelViewModel = _cyroRelViewModel ?? new DocumentGridcyroRelViewModel(_mainViewModel, siteType, _control);
                    if (_selectedDocumentGrid != _cyroRelViewModel)
                    {
                        SelectedDocumentGrid = _cyroRelViewModel;
                        _norneniaViewModel?.IsVisible(false);
                    }
                    break;
                case HierarchySiteType.MailBox:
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
