/*
 * Extends the numeric editor with a bindable NumberMask string that is copied into the inherited
 * Mask property whenever it changes, so a mask can come from a binding or a style.
 */
using System.Windows;
using Infragistics.Windows.Editors;

namespace cyroRel.Forms.Controls
{
    public class UnifyNumericEditor : XamNumericEditor
    {
        /// <summary>
        /// The empty default never reaches Mask, because WPF calls the change callback only on an
        /// actual value change, not for the registered default.
        /// </summary>
        public static readonly DependencyProperty NumberMaskProperty = DependencyProperty.Register("NumberMask", typeof(string), typeof(UnifyNumericEditor), new PropertyMetadata("", new PropertyChangedCallback(NumberMaskPropertyChanged)));

        private static void NumberMaskPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnifyNumericEditor)d).NumberMaskPropertyChanged((string)e.NewValue);
        }

        public string NumberMask
        {
            get
            {
                return (string)GetValue(UnifyNumericEditor.NumberMaskProperty);
            }
            set
            {
                SetValue(UnifyNumericEditor.NumberMaskProperty, value);
            }
        }

        private void NumberMaskPropertyChanged(string numberMask)
        {
            Mask = numberMask;
        }
    }
}
