/*
 * A check box that edits a flags value held in the FlagsModel bound through FlagWithMask. When the
 * model is replaced, or raises PropertyChanged, the builder is rebuilt from it, and the box copies
 * its tooltip and check state from the builder. When the user toggles the box, the builder's
 * checked or cleared value is written back into the model's Flags. A counter stops that write-back
 * while the code itself is setting IsChecked, so a refresh does not feed back into the model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.EnumControls
{
    public class FlagsEnumCheckBoxEditor : CheckBox
    {
        /// <summary>
        /// The check handlers read CheckedValue and ClearedValue from whatever the most recent
        /// BuildItemsSource call computed, so they depend on updateItemsSource having run for the
        /// current model.
        /// </summary>
        private readonly IFlagsViewItemSourceBuilder _builder = new FlagsViewItemSourceBuilder(null);
        public static readonly DependencyProperty FlagWithMaskProperty = DependencyProperty.Register(
           nameof(FlagWithMask), typeof(FlagsModel), typeof(FlagsEnumCheckBoxEditor),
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
        /// The PropertyChanged subscription moves from the old model to the new one, so only the
        /// bound model drives refreshes. The rebuild runs even when the new value is null.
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
            ToolTip = _builder.ToolTip;

            // While the counter is above zero, the Checked, Unchecked and Indeterminate overrides
            // skip the write-back. The finally block keeps the counter balanced even if setting
            // IsChecked throws.
            _settingChecked++;
            try
            {
                IsChecked = _builder.IsChecked;
            }
            finally
            {
                _settingChecked--;
            }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            if (_settingChecked > 0)
            {
                return;
            }
            if (FlagWithMask is { } m)
            {
                m.Flags = _builder.CheckedValue;
            }
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            if (_settingChecked > 0)
            {
                return;
            }
            if (FlagWithMask is { } m)
            {
                m.Flags = _builder.ClearedValue;
            }
        }

        /// <summary>
        /// The indeterminate state writes CheckedValue, the same value as OnChecked writes.
        /// </summary>
        protected override void OnIndeterminate(RoutedEventArgs e)
        {
            base.OnIndeterminate(e);
            if (_settingChecked > 0)
            {
                return;
            }
            if (FlagWithMask is { } m)
            {
                m.Flags = _builder.CheckedValue;
            }
        }

        /// <summary>
        /// This is a depth counter rather than a bool, so nested refreshes stay suppressed until
        /// the outermost one finishes.
        /// </summary>
        private int _settingChecked;
    }
}
