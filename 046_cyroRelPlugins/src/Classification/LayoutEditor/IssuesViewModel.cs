/*
 * Holds the issue collection that ErrorLogger creates, fills and clears.
 */
using System.Collections.ObjectModel;

namespace cyroRel.Plugins.Classification.LayoutEditor
{
    class IssuesViewModel
    {
        public ObservableCollection<DesignIssue> Values { get; set; }
    }
}
