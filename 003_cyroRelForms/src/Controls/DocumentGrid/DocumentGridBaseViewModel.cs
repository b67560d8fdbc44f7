/*
 * Abstract base view model for a document grid. It exposes the context menu collections, the
 * filter view model, the selected documents and the active document as bindable properties, each
 * raising change notification through SetProperty. Derived classes must supply drag-and-drop,
 * visibility, selection by name and activation. Clipboard, delete and double-click hooks do
 * nothing here unless overridden.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Mvvm;

using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services;
using cyroRel.Forms.ViewModel;
using System.Windows.Input;
using ContextMenuManager = cyroRel.Common.WPF.Services.ContextMenuManager; // the namespace of ContextMenuItemVisual (a using does not import nested namespaces)

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public abstract class DocumentGridBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// These backing fields are public, so assigning them directly bypasses SetProperty and
        /// raises no change notification.
        /// </summary>
        public ObservableCollection<ContextMenuManager.ContextMenuItemVisual> _contextMenuItems;
        public ObservableCollection<ContextMenuManager.ContextMenuItemVisual> _documentContextMenuItems;
        public DataGridFilterGroupViewModel _dataGridViewModel;
        public object[]                 _selectedDocuments;
        public object                   _activeDocument;
        public bool                     _isVisible;

        public abstract void StartDragDrop(object sender);
        public abstract void Drop_Execute(DragEventArgs e);
        public abstract void IsVisible(bool visible);
        public abstract DragDropEffects DragOverGrid(DragEventArgs e);
        public abstract void TrySelectDocByName(string sKey);
        public abstract void ActivateSelectedDoc();

        public DocumentGridBaseViewModel()
        {
            // The command targets the virtual GridDoubleClick_Execute, so a derived override
            // receives double-clicks without rebinding.
            GridDoubleClick             = new DelegateCommand<object>(GridDoubleClick_Execute);
        }

        public virtual void GridDoubleClick_Execute(object p)
        {
        }

        public ICommand         GridDoubleClick                 { get; set; }

        public ObservableCollection<ContextMenuManager.ContextMenuItemVisual> ContextMenuItems
        {
            get => _contextMenuItems;
            set => SetProperty(ref _contextMenuItems, value);
        }

        public ObservableCollection<ContextMenuManager.ContextMenuItemVisual> DocumentContextMenuItems
        {
            get => _documentContextMenuItems;
            set => SetProperty(ref _documentContextMenuItems, value);
        }

        public DataGridFilterGroupViewModel DataGridViewModel
        {
            get => _dataGridViewModel;
            set => SetProperty(ref _dataGridViewModel, value);
        }

        public object ActiveDocument
        {
            get => _activeDocument;
            // The property name is passed explicitly and matches the property, so bindings to
            // ActiveDocument are notified.
            set => SetProperty(ref _activeDocument, value, "ActiveDocument");
        }

        /// <summary>
        /// Only assigning a new array notifies bindings; changing elements of the existing array
        /// does not.
        /// </summary>
        public virtual object[] SelectedDocuments
        {
            get => _selectedDocuments;
            set => SetProperty(ref _selectedDocuments, value);
        }

        public virtual void CopyToClipboard()
        {
        }

        public virtual void DeleteDocuments()
        {
        }

        public virtual void PasteFromClipboard()
        {
        }

        public virtual void CutDocuments()
        {
        }

        /// <summary>
        /// Hook for derived classes to refresh the CanExecute state of their context menu commands.
        /// </summary>
        public virtual void RaiseCanExecuteContextMenus()
        {
        }
    }
}
