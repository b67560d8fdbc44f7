/*
 * Collects design issues in one shared, process-wide list. Callers add a description with a class
 * label, and the list is created on the first add. Reset empties the list without replacing it, so
 * anything bound to Values keeps the same collection.
 */
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
using System.Collections.ObjectModel;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class ErrorLogger : IClearable
    {
        private static readonly ErrorLogger instance = new ErrorLogger();

        public static ErrorLogger Instance
        {
            get { return instance; }
        }

        IssuesViewModel ivm = new IssuesViewModel();

        public void AddIssue(string description, string cls)
        {
            if (ivm.Values == null)
            {
                ivm.Values = new ObservableCollection<DesignIssue>();
            }
            ivm.Values.Add(new DesignIssue { Class = cls, Description = description });
        }

        public void Reset()
        {
            if (ivm.Values != null)
            {
                ivm.Values.Clear();
            }
        }

        public ObservableCollection<DesignIssue> Values { get { return ivm.Values; } }
    }
}
