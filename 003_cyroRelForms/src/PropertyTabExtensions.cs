// GetWindowFromGetViewControlObject, called by the property tabs (Share, History, Reminders, ItemNotes) on the last
// argument of IPropertyTab.GetViewControl. The host passes its dialog (or a control inside it); the tabs use the
// window as owner of the dialogs they open.
using System.Windows;

namespace cyroRel.Forms
{
    public static class PropertyTabExtensions
    {
        /// <summary>The window the GetViewControl argument is or lives in; null when it is neither.</summary>
        public static Window GetWindowFromGetViewControlObject(this object obj)
        {
            if (obj is Window window)
                return window;
            if (obj is DependencyObject dependencyObject)
                return Window.GetWindow(dependencyObject);
            return null;
        }
    }
}
