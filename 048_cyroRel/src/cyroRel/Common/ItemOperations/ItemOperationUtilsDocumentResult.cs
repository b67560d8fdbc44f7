/*
 * Result types for document transfers: an abstract base holds the mapped source document and the
 * target format, and DocumentClassificationNeededResult signals that the document must be
 * classified for the target format first.
 */
using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    public abstract class ItemOperationUtilsDocumentResult
    {
        public HierarchyDocument MappedSourceDocument { get; }
        public ElementFormat TargetElementFormat { get; }
        protected ItemOperationUtilsDocumentResult(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat)
        {
            // Both values are required and null throws, so ToString and subclasses use them
            // without checks.
            MappedSourceDocument = mappedSourceDocument ?? throw new ArgumentNullException(nameof(mappedSourceDocument));
            TargetElementFormat = targetElementFormat ?? throw new ArgumentNullException(nameof(targetElementFormat));
        }

        public override string ToString()
        {
            // Example: MappedSource='a.pdf' (uri), TargetFormat='Invoice' #5.
            return $"MappedSource='{MappedSourceDocument.WebDavName}' ({MappedSourceDocument.ItemUri})" +
                $", TargetFormat='{TargetElementFormat.Caption}' #{TargetElementFormat.Id}";
        }
    }

    public class DocumentClassificationNeededResult : ItemOperationUtilsDocumentResult
    {
        public DocumentClassificationNeededResult(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat)
            : base(mappedSourceDocument, targetElementFormat)
        {
        }
    }
}
