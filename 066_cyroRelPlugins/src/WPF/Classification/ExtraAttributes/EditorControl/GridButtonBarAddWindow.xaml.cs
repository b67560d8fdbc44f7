/*
 * A dialog that shows a one-attribute form and closes with DialogResult true only once a SEQID has
 * been filled in. The constructor builds the column maker and backing dictionary from the
 * attribute definition, adds an empty "SEQID" entry and generates the form bound to that
 * dictionary. Each entry change re-evaluates whether OK can run.
 */
using System.Windows;
using System.Windows.Controls;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using cyroRel.API;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Interaction logic for GridButtonBarAddWindow.xaml
    /// </summary>
    public partial class GridButtonBarAddWindow : Window
    {
        public ObservableDictionary<string, object> expando;

        public string SEQID
        {
            get
            {
                // Returns null when there is no dictionary, no "SEQID" key, or a value that is not
                // a string.
                if (expando == null || !expando.ContainsKey("SEQID")) { return null; }
                return expando["SEQID"] as string;
            }
        }

        public GridButtonBarAddWindow(ViewModelWPF viewModelWPF, ExtraAttributeDefinition attributeDefinition)
        {
            this.InitializeComponent();

            this.Title = (string.IsNullOrEmpty(attributeDefinition.Header)) ? (attributeDefinition.Name.CamelToName()) : attributeDefinition.Header;
            // Created before the dictionary handler below, which calls it on every entry change.
            Button_Ok = new DelegateCommand(Button_Ok_Execute, Button_Ok_CanExecute);
            // XAML bindings to Button_Ok and Button_Cancel resolve against the window itself.
            this.DataContext = this;

            using (new ContextDefaults())
            {
                // The form width limit is set inside the ContextDefaults scope, before the form is
                // generated.
                mGlobal.Defaults["Form.MaxWidth"] = 500;
                List<ExtraAttributeDefinition> ead_list = new List<ExtraAttributeDefinition>{ attributeDefinition };
                var maker = viewModelWPF.GetColumnCollection(ead_list);

                expando = viewModelWPF.CreateExpandoCollection(ead_list);
                // SEQID starts empty, so OK stays disabled until a non-empty SEQID string is
                // stored.
                expando.Add("SEQID", "");
                expando.PropertyChanged += (s, e) => 
                {
                    // Collection-level notifications are skipped; only per-entry changes re-query
                    // CanExecute.
                    if (propertyChangesToIgnore.Contains(e.PropertyName)) return;
                    Button_Ok.RaiseCanExecuteChanged();
                };
                // Generation is suspended while the maker, columns and data context are assigned.
                // The form is then built once.
                using (new SuspendFormGeneration(form))
                {
                    form.FormMaker = WpfHelpers.WpfForm.FormMaker(attributeDefinition.Name);
                    form.ColumnMaker = maker;
                    form.DataContext = expando;
                    form.MakeForm(false);
                }
            }
        }

        public DelegateCommand Button_Ok { get; set; }
        private void Button_Ok_Execute()
        {
            this.DialogResult = true;
            Close();
        }

        private bool Button_Ok_CanExecute()
        {
            return !string.IsNullOrEmpty(SEQID);
        }

        public DelegateCommand Button_Cancel
        {
            get
            {
                // A new command object is created on each read of this property.
                return new DelegateCommand(
                    () =>
                    {
                        this.DialogResult = false;
                        Close();
                    });
            }
        }

        private static readonly string[] propertyChangesToIgnore = new string[]
        {
             "Count", "Item[]", "Keys", "Values",
        };
    }
}
