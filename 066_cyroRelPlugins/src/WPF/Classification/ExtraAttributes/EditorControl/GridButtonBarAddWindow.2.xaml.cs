/*
 * Shows a dialog with a generated form for a single extra attribute. The form is bound to an
 * ObservableDictionary that also carries a "SEQID" entry. Each change to that dictionary's entries
 * re-evaluates the OK command, which is enabled only while SEQID is non-empty. OK closes with
 * DialogResult true and Cancel with false.
 */
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.Api.Items;
using cyroRel.Common.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;

using Nornenia.Unify.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Interaction logic for GridButtonBarAddWindow.xaml
    /// </summary>
    public partial class GridButtonBarAddWindow : Window
    {
        public ObservableDictionary<string, object> expando;
        /// <summary>
        /// Change notifications with these names are skipped; every other property name re-checks
        /// whether OK can run.
        /// </summary>
        private static readonly string[] propertyChangesToIgnore = new string[] { "Count", "Item[]", "Keys", "Values" };

        /// <summary>
        /// Null when the dictionary is missing, has no SEQID key, or holds a non-string value
        /// there.
        /// </summary>
        public string SEQID
        {
            get
            {
               if (expando is null || !expando.ContainsKey("SEQID"))
                {
                    return null;
                }
                return expando["SEQID"] as string;
            }
        }

        public GridButtonBarAddWindow(ExtraAttributeDefinition attributeDefinition)
        {
            InitializeComponent();
            Title = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(attributeDefinition.Name) : attributeDefinition.Header;
            // Created before DataContext is set so bindings to Button_Ok find the command.
            Button_Ok = new DelegateCommand(Button_Ok_Execute, Button_Ok_CanExecute);

            DataContext = this;
            // Form.MaxWidth is set to 500 inside this ContextDefaults scope, which encloses the
            // column and form creation below.
            using (new ContextDefaults())
            {
                mGlobal.Defaults["Form.MaxWidth"] = 500;

                var attributes = new List<ExtraAttributeDefinition>() { attributeDefinition };
                var columnMaker = ViewModelWPF.GetColumnCollection(attributes);
                expando = ViewModelWPF.CreateExpandoCollection(attributes);
                // Added after the attribute entries and starting empty, so OK is disabled until a
                // SEQID is written.
                expando.Add("SEQID", "");

                expando.PropertyChanged += (s, e) =>
                {
                    if (propertyChangesToIgnore.Contains(e.PropertyName)) return;
                    Button_Ok.RaiseCanExecuteChanged();
                };

                // suspend form generation while we do stuff
                using (var magic = new SuspendFormGeneration(form))
                {
                    // ok now we do some form making
                    // because when we make a form, it is associated with that object
                    form.FormMaker = WpfForm.FormMaker(attributeDefinition.Name);
                    // The column maker built from the same one-item attribute list gives the form
                    // its single editor column.
                    form.ColumnMaker = columnMaker;
                    form.DataContext = expando;
                    // makeForm will be suspended if a suspendFormGeneration ctor is on the stack
                    form.MakeForm(false);
                }
            }
        }

        /// <summary>
        /// Executes Button_Ok_Execute, and Button_Ok_CanExecute decides whether it is enabled.
        /// </summary>
        public DelegateCommand Button_Ok { get; set; }

        private void Button_Ok_Execute()
        {
            DialogResult = true;
            Close();
        }

        private bool Button_Ok_CanExecute()
        {
            return !string.IsNullOrEmpty(SEQID);
        }

        /// <summary>
        /// A new command is created on every read of this property.
        /// </summary>
        public DelegateCommand Button_Cancel
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = false;
                    Close();
                });
            }
        }
    }
}
