/*
 * Drag and drop needs mail data only when an archive category is set.
 */
using System;

namespace cyroRel.API
{
    public class RequireOutlookDataForDragAndDropResult
    {
        public string EmailPostArchiveCategory { get; internal set; }
        public bool Required => !String.IsNullOrEmpty(EmailPostArchiveCategory);
    }
}
