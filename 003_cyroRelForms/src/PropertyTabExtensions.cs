using System.Windows;

namespace cyroRel.Forms
{
    /// <summary>
    /// The property tabs (Share, History, Reminders, ItemNotes) get the host's dialog, or a control inside it, as the
    /// last argument of IPropertyTab.GetViewControl and use its window as owner of the dialogs they open.
    /// </summary>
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
