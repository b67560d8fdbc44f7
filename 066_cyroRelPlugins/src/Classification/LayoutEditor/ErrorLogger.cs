/*
 * Collects design issues, each a description plus a class string, into an observable collection
 * exposed through a shared static instance. The collection is created on the first AddIssue, so
 * Values is null until then. Reset empties the collection but keeps it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Infragistics.Controls.Charts;
using static cyroRel.Plugins.Classification.LayoutEditor.Baseclasses.IClearable;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class ErrorLogger : Baseclasses.IClearable
    {
        /// <summary>
        /// Created once at type initialization and returned by Instance; the public constructor
        /// still allows separate instances with their own issue lists.
        /// </summary>
        private static readonly ErrorLogger instance = new ErrorLogger();

        public ErrorLogger()
        {
        }

        public static ErrorLogger Instance => instance;

        public void AddIssue(string description, string cls)
        {
            if (ivm.Values == null)
            {
                ivm.Values = new ObservableCollection<DesignIssue>();
            }

            ivm.Values.Add(new DesignIssue
            {
                Class = cls, Description = description
            });
        }

        public void Reset()
        {
            ivm.Values?.Clear();
        }

        private IssuesViewModel ivm = new IssuesViewModel();

        public ObservableCollection<DesignIssue> Values
        {
            get
            {
                return ivm.Values;
            }
        }
    }

    internal class IssuesViewModel
    {
        public ObservableCollection<DesignIssue> Values
        {
            get;
            set;
        }
    }
}
