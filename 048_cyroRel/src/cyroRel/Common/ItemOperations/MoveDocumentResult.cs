using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Specific subclass of the DTO which is returned when a Document has been Moved (and not Copied).
    /// </summary>
    /// <remarks>Wrapper capturing the document and its current metadata, among others</remarks>
    public class MoveDocumentResult : ItemOperationUtilsDocumentResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="MoveDocumentResult"/>  object with mandatory properties <para/>
        /// (source element Format + Name, URI + RevNumber) + (document URI + ShortURI + Caption + Name) +
        /// (target element URI + ShortURI)
        /// </summary>
        /// <param name="mappedSourceDocument">Document which was Moved</param>
        /// <param name="targetElementFormat">Element Format which the Document was moved into</param>
        /// <param name="targetElementItemShortURI">Short version of the item URI of the Element which the Document
        /// was Moved into</param>
        public MoveDocumentResult(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat,
                                  string targetElementItemShortURI) :
            base(mappedSourceDocument, targetElementFormat) =>
            TargetElementItemShortURI = targetElementItemShortURI ??
                                        throw new ArgumentNullException(nameof(targetElementItemShortURI));

        /// <summary>Short version of the URI of the element which the document was moved into</summary>
        public string TargetElementItemShortURI { get; }

        /// <summary>
        /// Appends the target to the base description. TargetElementItemShortURI is never null,
        /// because the constructor throws on null.
        /// </summary>
        public override string ToString() => base.ToString() + ", Target=" + TargetElementItemShortURI;
    }
}
