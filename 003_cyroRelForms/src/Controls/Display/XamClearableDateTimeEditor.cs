/*
 * Extends the Infragistics date/time editor with the same bindable ClearCommand and
 * ClearVisibility properties as the clearable combo editor; visibility defaults to Collapsed and
 * the command to null. Each instance is passed to Helper.FixCalendar when it is built. The static
 * constructor registers the properties and overrides the default style key so a style keyed on
 * this type is used.
 */
using cyroRel.Common.WPF;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace cyroRel.Forms.Controls.Display
{
    public class XamClearableDateTimeEditor : XamDateTimeEditor
    {
        public static DependencyProperty ClearCommandProperty;
        public static DependencyProperty ClearVisibilityProperty;
        public System.Windows.Visibility ClearVisibility
        {
            get { return (System.Windows.Visibility)GetValue(ClearVisibilityProperty); }
            set { SetValue(ClearVisibilityProperty, value); }
        }
        public cyroRel.Common.WPF.DelegateCommand ClearCommand
        {
            get { return GetValue(ClearCommandProperty) as cyroRel.Common.WPF.DelegateCommand; }
            set { SetValue(ClearCommandProperty, value); }
        }
        public XamClearableDateTimeEditor()
        {
            // Runs for every instance as it is created, before any template or binding is applied.
            Helper.FixCalendar(this);
        }

        static XamClearableDateTimeEditor()
        {
            ClearCommandProperty = DependencyProperty.Register("ClearCommand", typeof(cyroRel.Common.WPF.DelegateCommand), typeof(XamClearableDateTimeEditor), new FrameworkPropertyMetadata(null));
            ClearVisibilityProperty = DependencyProperty.Register("ClearVisibility", typeof(System.Windows.Visibility), typeof(XamClearableDateTimeEditor), new FrameworkPropertyMetadata(System.Windows.Visibility.Collapsed));
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XamClearableDateTimeEditor), new FrameworkPropertyMetadata(typeof(XamClearableDateTimeEditor)));
        }
    }
}
