using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Specific subclass of the DTO which is returned when a Document has been Copied (and not Moved).
    /// </summary>
    public class CopyDocumentResult : ItemOperationUtilsDocumentResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="CopyDocumentResult"/>  object with mandatory properties <para/>
        /// (source element Format + Name, URI + RevNumber) + (document URI + ShortURI + Caption + Name) +
        /// (target element URI + ShortURI)
        /// </summary>
        /// <param name="mappedSourceDocument">Document which was Copied</param>
        /// <param name="targetElementFormat">Element Format which the Document was Copied into</param>
        /// <param name="targetElementItemShortURI">Short version of the item URI of the Element which the Document
        /// was Copied into</param>
        public CopyDocumentResult(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat,
                                  string targetElementItemShortURI)
            : base(mappedSourceDocument, targetElementFormat) =>
            TargetElementItemShortURI = targetElementItemShortURI ??
                                        throw new ArgumentNullException(nameof(targetElementItemShortURI));

        /// <summary>Short version of the URI of the element which the document was Copied into</summary>
        public string TargetElementItemShortURI { get; }

        /// <summary>
        /// Appends the target to the base description. The constructor rejects a null short URI, so
        /// the suffix always names a target, although it may be empty.
        /// </summary>
        public override string ToString() => base.ToString() + ", Target=" + TargetElementItemShortURI;
    }
}
