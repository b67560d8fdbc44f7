using System.Windows;

namespace cyroRel.Forms.Controls
{
    /// <summary>
    /// Represents the XamDateTimeEditor that corresponds to the selected setting in the User profile > My Settings > Regional Settings > Unify > Use the following date format
    /// </summary>
    public class UnifyDateTimeEditor : Infragistics.Windows.Editors.XamDateTimeEditor
    {
        /// <summary>
        /// The default mask comes from the workflow due date format, so an editor with no DateMask
        /// set still follows the regional date setting.
        /// </summary>
        public static readonly DependencyProperty DateMaskProperty = DependencyProperty.Register("DateMask", typeof(string), typeof(UnifyDateTimeEditor), new PropertyMetadata(Nornenia.Unify.Common.CustomFormats.WorkflowDueDate.GetCustomFormatDefinition_EditMask(), new PropertyChangedCallback(DateMaskPropertyChanged)));

        public UnifyDateTimeEditor()
        {
            // Setting a dependency property to its default value raises no change callback, so the
            // constructor copies the default mask into Mask itself.
            DateMaskPropertyChanged(DateMask);
            // after maping EditMask for DateMask FixCalendar is called in order to clear nonunify charcters from calendar
            cyroRel.Common.WPF.Helper.FixCalendar(this);
        }

        private static void DateMaskPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnifyDateTimeEditor)d).DateMaskPropertyChanged((string)e.NewValue);
        }

        /// <summary>
        /// Every DateMask value goes straight into Mask, so binding DateMask is enough to change
        /// the editor's input mask.
        /// </summary>
        private void DateMaskPropertyChanged(string dateMask)
        {
            Mask = dateMask;
        }

        public string DateMask
        {
            get
            {
                return (string)GetValue(UnifyDateTimeEditor.DateMaskProperty);
            }
            set
            {
                SetValue(UnifyDateTimeEditor.DateMaskProperty, value);
            }
        }
    }
}
