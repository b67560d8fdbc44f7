/*
 * A multi-select combo editor for a flags value held in the FlagsModel bound through FlagWithMask.
 * Replacing the model, or a PropertyChanged event from it, rebuilds the builder's item list. That
 * list becomes the ItemsSource, shown by Name, and every item whose IsSelected is already set is
 * selected. When the user changes the selection, the items' IsSelected flags are updated from the
 * difference and the builder recomputes the flags. The result is written to the model only when it
 * differs from the current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infragistics.Controls.Editors;
using Nornenia.Unify.Common;
using cyroRel.Utils;

namespace cyroRel.Forms.Controls.EnumControls
{
    /// <summary>
    /// Combo box for for enum flags
    /// </summary>
    public class FlagsEnumComboEditor : XamComboEditor
    {
        /// <summary>
        /// The builder owns the item objects: OnSelectionChanged sets their IsSelected flags, and
        /// BuildFlags reads those flags back.
        /// </summary>
        private readonly IFlagsViewItemSourceBuilder _builder = new FlagsViewItemSourceBuilder(null);
        public static readonly DependencyProperty FlagWithMaskProperty =DependencyProperty.Register(
           nameof(FlagWithMask),
           typeof(FlagsModel), typeof(FlagsEnumComboEditor),
           new FrameworkPropertyMetadata(null));

        public FlagsModel FlagWithMask {
            get {
                return GetValue(FlagWithMaskProperty) as FlagsModel;
            }
            set {
                SetValue(FlagWithMaskProperty, value);
            }
        }

        /// <summary>
        /// The handler is detached from the old model before it is attached to the new one, so a
        /// replaced model can no longer trigger refreshes. The list is rebuilt even when the new
        /// model is null.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == FlagWithMaskProperty.Name)
            {
                var oldFlagWithMask = e.OldValue as FlagsModel;
                var newFlagWithMask = e.NewValue as FlagsModel;
                if (oldFlagWithMask != null)
                {
                    oldFlagWithMask.PropertyChanged -= flagWithMask_PropertyChanged;
                }
                if (newFlagWithMask != null)
                {
                    newFlagWithMask.PropertyChanged += flagWithMask_PropertyChanged;
                }
                updateItemsSource(newFlagWithMask);
            }

            base.OnPropertyChanged(e);
        }

        private void flagWithMask_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            updateItemsSource(FlagWithMask);
        }

        private void updateItemsSource(FlagsModel newFlagWithMask)
        {
            _builder.BuildItemsSource(newFlagWithMask);

            // The old selection is cleared before ItemsSource is replaced, so no items from the
            // previous list stay selected.
            SelectedItems.Clear();
            ItemsSource = _builder.Items;
            DisplayMemberPath = "Name";

            // The selection is restored from the builder's IsSelected flags, so the control
            // matches the model's current flags.
            foreach (var selectedItem in _builder.Items.Where(x => x.IsSelected))
            {
                SelectedItems.Add(selectedItem);
            }
        }

        /// <summary>
        /// Items that leave the selection are marked unselected and items that enter it are marked
        /// selected; items in both lists keep their flag. Cast expects every item to be a
        /// FlagsViewModelBase.
        /// </summary>
        protected override void OnSelectionChanged(IList<object> previouslySelected, IList<object> newlySelected)
        {
            base.OnSelectionChanged(previouslySelected, newlySelected);
            previouslySelected.Except(newlySelected).Cast<FlagsViewModelBase>().Foreach(a =>
            {
                a.IsSelected = false;
            });
            newlySelected.Except(previouslySelected).Cast<FlagsViewModelBase>().Foreach(a =>
            {
                a.IsSelected = true;
            });
            // Equals compares the boxed values, so equal flags cause no write. With no bound
            // model, nothing is written at all.
            var oldValue = FlagWithMask?.Flags;
            var newValue = _builder.BuildFlags();
            if (!Equals(oldValue, newValue))
            {
                if (FlagWithMask is { } m)
                {
                    m.Flags = newValue;
                }
            }
        }
    }
}
