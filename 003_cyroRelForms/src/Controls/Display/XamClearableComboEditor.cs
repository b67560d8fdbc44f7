/*
 * Extends the Infragistics combo editor with bindable ClearCommand and ClearVisibility properties,
 * which default to null and Collapsed, and an IsLoading flag. When IsLoading turns on, the current
 * edit-area background, cursor and opacity are saved and replaced by a grey brush, the wait cursor
 * and half opacity. When it turns off, the saved values are put back. The static constructor also
 * points the default style key at this type, so a style keyed on it is looked up for the control.
 */
using cyroRel.Common.WPF;
using Infragistics.Controls.Editors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace cyroRel.Forms.Controls.Display
{
    public class XamClearableComboEditor : Infragistics.Controls.Editors.XamComboEditor
    {
        /// <summary>
        /// Values saved when IsLoading turns on and restored when it turns off; they are only
        /// meaningful between those two transitions.
        /// </summary>
        private System.Windows.Media.Brush oldEditAreaBackground;
        private System.Windows.Input.Cursor oldCursor;
        private double oldOpacity;

        /// <summary>
        /// Loading look: a grey brush parsed once from the colour string for each instance, the
        /// wait cursor, and an opacity of 0.5.
        /// </summary>
        private System.Windows.Media.Brush altEditAreaBackground = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#ADADAD"));
        private System.Windows.Input.Cursor altCursor = System.Windows.Input.Cursors.Wait;
        private double altOpacity = 0.5;

        public static DependencyProperty ClearCommandProperty;
        public static DependencyProperty ClearVisibilityProperty;
        public static DependencyProperty IsLoadingProperty;

        public cyroRel.Common.WPF.DelegateCommand ClearCommand
        {
            get { return GetValue(ClearCommandProperty) as cyroRel.Common.WPF.DelegateCommand; }
            set { SetValue(ClearCommandProperty, value); }
        }
        public System.Windows.Visibility ClearVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ClearVisibilityProperty); }
            set { SetValue(ClearVisibilityProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        static XamClearableComboEditor()
        {
            ClearCommandProperty = DependencyProperty.Register("ClearCommand", typeof(cyroRel.Common.WPF.DelegateCommand), typeof(XamClearableComboEditor), new FrameworkPropertyMetadata(null));
            ClearVisibilityProperty = DependencyProperty.Register("ClearVisibility", typeof(System.Windows.Visibility), typeof(XamClearableComboEditor), new FrameworkPropertyMetadata(System.Windows.Visibility.Collapsed));
            // IsLoading defaults to false and calls IsLoadingChanged on every change.
            IsLoadingProperty = System.Windows.DependencyProperty.Register("IsLoading", typeof(bool), typeof(XamClearableComboEditor), new System.Windows.FrameworkPropertyMetadata(false, IsLoadingChanged));
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XamClearableComboEditor), new FrameworkPropertyMetadata(typeof(XamClearableComboEditor)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Static callback required by the dependency property. It forwards old and new values as
        /// nullable bools to the instance method and does nothing if d is not this control.
        /// </summary>
        private static void IsLoadingChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            (d as XamClearableComboEditor)?.IsLoadingChanged(e.OldValue as bool?, e.NewValue as bool?);
        }

        private void IsLoadingChanged(bool? oldValue, bool? newValue)
        {
            // Only a false-to-true change saves and replaces the look. Saving happens before the
            // overwrite so that the restore gets the pre-loading values. A missing value counts as
            // false.
            if (newValue.GetValueOrDefault() && !oldValue.GetValueOrDefault())
            {
                oldEditAreaBackground = this.EditAreaBackground;
                oldCursor = this.Cursor;
                oldOpacity = this.Opacity;
                this.EditAreaBackground = altEditAreaBackground;
                this.Cursor = altCursor;
                this.Opacity = altOpacity;
            }
            // Only a true-to-false change restores, so the values saved by the matching switch-on
            // are used.
            if (!newValue.GetValueOrDefault() && oldValue.GetValueOrDefault())
            {
                this.Cursor = oldCursor;
                this.EditAreaBackground = oldEditAreaBackground;
                this.Opacity = oldOpacity;
            }
        }
    }
}
