/*
 * Builds a list view model from any sequence and adds validation to it. The static factory maps
 * each source element to a MicroItem and remembers the item whose element equals the requested
 * selection. If nothing matched and the AutoSelectFirst flag is set, it falls back to the first
 * item. WPF's IDataErrorInfo indexer then passes every per-property validation query to the
 * optional validator delegate, so a null validator means no errors are ever reported.
 */
using cyroRel.Forms.Controls.List;
using cyroRel.Forms.Controls.MicroControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Forms.Controls.ComboBox
{
    public class ComboBoxViewModel : ListViewModel, IDataErrorInfo
    {
        #region IDataErrorInfo 
        public delegate string? ValidateValueDelegate(ComboBoxViewModel owner, string columnName);

        /// <summary>
        /// No whole-object error text is reported; messages come only per column through the
        /// indexer.
        /// </summary>
        public string? Error => null;
        public string? this[string columnName]
        {
            get
            {
                if (ValidateValue == null)
                {
                    return null;
                }
                return ValidateValue(this, columnName);
            }
        }

        public ValidateValueDelegate? ValidateValue { get; }
        #endregion

        public static ComboBoxViewModel FromIEnumerable<T>(ValidateValueDelegate? validator, IEnumerable<T> source, Func<T, MicroItem> mapper, ListViewModelMode mode = ListViewModelMode.AutoSelectFirst, T selected = default)
        {
            MicroItem? selectedItem = null;
            List<MicroItem> list = new List<MicroItem>();
            foreach (var item in source)
            {
                var newItem = mapper(item);
                // If several elements equal the requested selection, the last one wins, because
                // each later match overwrites the earlier one.
                if (EqualityComparer<T>.Default.Equals(item, selected))
                {
                    selectedItem = newItem;
                }
                list.Add(newItem);
            }
            if (selectedItem == null && mode.HasFlag(ListViewModelMode.AutoSelectFirst))
            {
                // With AutoSelectFirst set and an empty source, the selection stays null.
                selectedItem = list.Count > 0 ? list.First() : null;
            }

            return new ComboBoxViewModel(validator, selectedItem, list);
        }

        #region ctors
        /// <summary>
        /// The validator is stored only after the base constructor has already set the items and
        /// the selection.
        /// </summary>
        private ComboBoxViewModel(ValidateValueDelegate? validator, MicroItem preSelect, List<MicroItem> source) : this(preSelect, source)
        {
            ValidateValue = validator;
        }

        private ComboBoxViewModel(MicroItem preSelect, List<MicroItem> source)
            : base(preSelect, source)
        {
        }
        #endregion
    }
}
