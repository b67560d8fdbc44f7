/*
 * Dialog window for editing an element format field. Its view model is built from the format and
 * the lookup repositories, plus document or element field view settings in two of the
 * constructors. Initialize makes the view model the DataContext and connects its close callbacks
 * to the window unless the view model has already set them. CloseWindow only closes the window.
 * CloseWindowOK first sets DialogResult to true, so ShowDialog returns true.
 */
namespace cyroRel.Forms.Controls.FieldSelection
{
    using System.Collections.Generic;
    using System.Windows;
    using Nornenia.Unify.Common;

    /// <summary>
    /// Interaction logic for ModifyFieldWindow.xaml
    /// </summary>
    public partial class ModifyFieldWindow : CyroRelWindow
    {
        public ElementFormat ChangedFormat { get; set; }

        public bool HasChanged { get; set; }

        public bool HasChangedCaption { get; set; }

        public ModifyFieldWindow(ElementFormat format, List<LookupRepositoryVisual> lookupRepositories)
        {
            ModifyFieldViewModel vm = new ModifyFieldViewModel(this, format, lookupRepositories);
            this.Initialize(vm);
        }

        public ModifyFieldWindow(ElementFormat format, List<LookupRepositoryVisual> lookupRepositories, DocumentFieldViewSettings setting)
        {
            ModifyFieldViewModel vm = new ModifyFieldViewModel(this, format, lookupRepositories, setting);
            this.Initialize(vm);
        }

        public ModifyFieldWindow(ElementFormat format, List<LookupRepositoryVisual> lookupRepositories, ElementFieldViewSettings setting)
        {
            ModifyFieldViewModel vm = new ModifyFieldViewModel(this, format, lookupRepositories, setting);
            this.Initialize(vm);
        }

        /// <summary>
        /// Runs after the view model is created, because the view model receives the window in its
        /// constructor and may set its own close callbacks there; those are kept.
        /// </summary>
        private void Initialize(ModifyFieldViewModel vm)
        {
            this.InitializeComponent();
            this.DataContext = vm;
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = () => this.Close();
            }

            if (vm.CloseWindowOK == null)
            {
                vm.CloseWindowOK = () => 
                {
                    DialogResult = true;
                    this.Close();
                };
            }
        }

        /// <summary>
        /// Brings the window to the foreground once it has loaded.
        /// </summary>
        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Activate();
        }
    }
}
