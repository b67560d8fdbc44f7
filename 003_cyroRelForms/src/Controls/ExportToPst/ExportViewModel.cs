/*
 * Groups a PST export view model and a CSV export view model behind one bindable object, so one
 * window can offer both formats. The second constructor gives both children the same provider and
 * the same IExportToPstUtils instance. The CloseWindow setter pushes one callback into both
 * children, while Owner reads and writes only through the PST child. The Prepare methods pass the
 * export source on to the children. They also set flags that the window reads when it loads, so
 * they have to be called before the window is shown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common.Search;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.ExportToPst
{
    [SuppressMessage("Design", "CA1724:The type name conflicts in whole or in part with the namespace name", Justification = "I don't like it, but whole project uses this pattern")]
    public class ExportViewModel : BindableBase
    {
        private ExportToPSTViewModel _exportToPSTViewModel;
        private ExportToCSVViewModel _exportToCSVViewModel;

        /// <summary>
        /// Set only by CheckResumableExports. It is a plain auto-property, so setting it raises no
        /// change notification.
        /// </summary>
        public bool ResumePST { get; private set; }

        /// <summary>
        /// Becomes true only in PrepareExportPstFromSelectedFolder and is never reset here. It also
        /// raises no change notification.
        /// </summary>
        public bool ShowPST { get; private set; }

        private Action _closeWindow;

        public DelegateCommand Button_CancelClose { get; }

        public ExportToPSTViewModel ExportToPSTViewModel
        {
            get => _exportToPSTViewModel;
            private set => SetProperty(ref _exportToPSTViewModel, value);
        }

        public ExportToCSVViewModel ExportToCSVViewModel
        {
            get => _exportToCSVViewModel;
            private set => SetProperty(ref _exportToCSVViewModel, value);
        }

        public Action CloseWindow
        {
            get => _closeWindow;
            // The setter dereferences both children, which both constructors create. It therefore
            // works on any constructed instance, including inside an object initializer.
            set
            {
                _closeWindow = value;
                ExportToPSTViewModel.CloseWindow = value;
                ExportToCSVViewModel.CloseWindow = value;
            }
        }

        /// <summary>
        /// Only the PST child gets an owner window; the CSV child is not touched.
        /// </summary>
        public Window Owner
        {
            get => ExportToPSTViewModel.Owner;
            set => ExportToPSTViewModel.Owner = value;
        }

        /// <summary>
        /// For designer
        /// </summary>
        [System.Obsolete("ctor for design")]
        public ExportViewModel()
        {
            // The children get null dependencies, so nothing here reaches a hierarchy provider.
            // The literal values only fill the bound fields.
            ExportToPSTViewModel = new ExportToPSTViewModel(null, null)
            {
                Basefolder = "baseFolder",
                FlatChecked = true,
                FolderStructureChecked = true,
                SeparateFolders = true,
                OutputPath = "outputPath\\outputPath\\outputPath\\outputPath\\",
                Status = "status",
                Maximum = 123,
                Progress = 79,
                StatusProgress = "statusProgress"
            };
            ExportToCSVViewModel = new ExportToCSVViewModel(null, null, null)
            {
                OutputPath = "outputPath2\\outputPath2\\outputPath2\\outputPath2\\",
                Delimiter = new DelimitersViewmodel()
                {
                    Other = true,
                    OtherDelimiter = "x"
                },
                Options = new OptionsViewmodel(),
                Progress = new ProgressRange(10, 90, 50, null)
            };
        }

        public ExportViewModel(IHierarchyProvider provider, IExportToPstUtils utilsForTest = null)
        {
            // A null argument falls back to a new ExportToPstUtils. That single instance is then
            // shared by both child view models.
            if (utilsForTest == null)
            {
                utilsForTest = new ExportToPstUtils();
            }

            ExportToPSTViewModel = new ExportToPSTViewModel(provider, utilsForTest);
            ExportToCSVViewModel = new ExportToCSVViewModel(provider, utilsForTest, null);
            Button_CancelClose = new DelegateCommand(Button_CancelClose_Execute);
        }

        /// <summary>
        /// CloseWindow is invoked without a check, so the callback must be assigned first, as
        /// ExportWindow does in its initializer.
        /// </summary>
        public void Button_CancelClose_Execute()
        {
            Button_CancelClose.RaiseCanExecuteChanged();
            CloseWindow();
        }

        public void PrepareExportPstFromSelectedFolder(HierarchyElement selectedHierarchyElement, ItemURI selectedUri)
        {
            // A folder source goes only to the PST child. ShowPST then tells the window to open
            // the PST tab directly.
            ExportToPSTViewModel.PrepareExportPstFromSelectedFolder(selectedHierarchyElement, selectedUri);
            ShowPST = true;
        }

        /// <summary>
        /// A search-result source goes to both children, and no flag is set, so the user still
        /// picks the format.
        /// </summary>
        public void PrepareExportPstFromSearchResult(SearchQuery searchQuery, string header)
        {
            ExportToPSTViewModel.PrepareExportPstFromSearchResult(searchQuery, header);
            ExportToCSVViewModel.PrepareExportCsvFromSearchResult(searchQuery, header);
        }

        public bool CheckResumableExports()
        {
            // The result is cached in ResumePST so the window can open the PST tab when it loads.
            ResumePST = ExportToPSTViewModel.CheckResumableExports();
            return ResumePST;
        }
    }
}
