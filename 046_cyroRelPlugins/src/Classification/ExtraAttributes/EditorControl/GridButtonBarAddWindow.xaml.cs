/*
 * Dialog that builds a one-field form for a single extra-attribute definition plus a SEQID entry,
 * and keeps OK disabled until SEQID is non-empty. The constructor has ViewModel build the columns
 * and a dictionary-backed data object, adds the "SEQID" key, and requeries OK on each value
 * change. It then generates the form while generation is suspended. OK and Cancel set DialogResult
 * and close, after which the caller can read expando and SEQID.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;

using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Helpers;

using Newtonsoft.Json;
using Nornenia.Unify.Common;
using System.ComponentModel;
using System.Linq;
using cyroRel.Plugins.Classification.ExtraAttributes;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public partial class GridButtonBarAddWindow : Window
    {
        /// <summary>
        /// Dictionary-level notifications raised on add or remove are skipped, so only per-key
        /// value changes requery the OK button.
        /// </summary>
        private static readonly string[] propertyChangesToIgnore = new string[] { "Count", "Item[]", "Keys", "Values", };

        public ObservableDictionary<string, object> expando;

        /// <summary>
        /// Yields null when expando is missing, has no "SEQID" key, or holds a non-string there.
        /// </summary>
        public string SEQID { get { return expando == null || !expando.ContainsKey("SEQID") ? null : expando["SEQID"] as string; } }

        public GridButtonBarAddWindow(ExtraAttributeDefinition attributeDefinition)
        {
            InitializeComponent();

            // With an empty Header, the attribute name is passed through CamelToName for the
            // title.
            Title = string.IsNullOrEmpty(attributeDefinition.Header) ? mSupport.CamelToName(attributeDefinition.Name) : attributeDefinition.Header;

            Button_Ok = new DelegateCommand(Button_Ok_Execute, Button_Ok_CanExecute);

            // Bindings in the window's XAML resolve Button_Ok and Button_Cancel against the window
            // itself, so Button_Ok is created first.
            DataContext = this;
            using (new ContextDefaults())
            {
                // Set inside the ContextDefaults scope, before the columns and the form are built.
                mGlobal.Defaults["Form.MaxWidth"] = 500;

                List<ExtraAttributeDefinition> v = new List<ExtraAttributeDefinition>() { attributeDefinition };
                var mkColumn = ViewModel.GetColumnCollection(v);
                expando = ViewModel.CreateExpandoCollection(v);
                // Starts empty, so OK is disabled until a SEQID is entered.
                expando.Add("SEQID", "");
                ((INotifyPropertyChanged)expando).PropertyChanged += (s, e) =>
                {
                    if (propertyChangesToIgnore.Contains(e.PropertyName)) return;
                    Button_Ok.RaiseCanExecuteChanged();
                };

                // Maker, columns and data context are all assigned while generation is suspended,
                // and MakeForm then builds the form once.
                using (new SuspendFormGeneration(form))
                {
                    form.FormMaker = cyroRel.Plugins.Helpers.Form.FormMaker(attributeDefinition.Name);
                    form.ColumnMaker = mkColumn;
                    form.DataContext = expando;
                    form.MakeForm(false);
                }
            }
        }

        public DelegateCommand Button_Ok { get; set; }

        private void Button_Ok_Execute()
        {
            DialogResult = true;
            Close();
        }

        private bool Button_Ok_CanExecute()
        {
            // For example, SEQID "" or null gives false, so OK stays disabled.
            return !string.IsNullOrEmpty(SEQID);
        }

        /// <summary>
        /// Each read returns a new command that closes the dialog with DialogResult false.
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
