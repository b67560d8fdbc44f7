using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Specific subclass of the DTO which is returned when a Document has been linked (and not Copied or Moved).
    /// When a document is Linked, a brand new Link Document is created at the targeted location, inheriting
    /// all meta-data from its parent Document (and some of them are added/updated) <para/>
    /// </summary>
    /// <remarks>Wrapper capturing the document link and its current metadata, among others</remarks>
    public class LinkDocumentResult : ItemOperationUtilsDocumentResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="LinkDocumentResult"/>  object with mandatory properties <para/>
        /// (source element Format + Name, URI + RevNumber) + (document URI + ShortURI + Caption + Name) +
        /// (target element URI + ShortURI)
        /// </summary>
        /// <param name="document">Document which was Linked</param>
        /// <param name="targetElementItemURI">Item URI of the Element which the Document was Linked into</param>
        /// <param name="targetElementFormat">Format of the Element which the Document was Linked into</param>
        public LinkDocumentResult(HierarchyDocument document, ItemURI targetElementItemURI,
                                  ElementFormat targetElementFormat) : base(document, targetElementFormat)
        {
            // The null check runs before the explicit string conversion, so a missing target URI
            // throws ArgumentNullException rather than failing inside the conversion.
            var d = (string)(targetElementItemURI ?? throw new ArgumentNullException(nameof(targetElementItemURI)));
            // If the conversion yields null, an empty string is stored, so TargetItemUriOrLink is
            // never null and comparisons against it need no null guard.
            TargetItemUriOrLink = d ?? string.Empty;
        }

        /// <summary>Displayed description like "Link to (item URL of the actual document)"</summary>
        public string Description => MappedSourceDocument.WebDavName;

        /// <summary>
        /// Contains the soruce item url without any vesion number, so it is absolute and comparable
        /// </summary>
        public string SourceItemUriOrLink => MappedSourceDocument.ItemUri;

        /// <summary>
        /// Contains the target item url without any version number, so it is absolute and comparable.
        /// Additionally contains as well the item URN of the target folder.
        /// </summary>
        public string TargetItemUriOrLink { get; }

        /// <summary>Always of type <see cref="ItemLinkType.Shortcut"/></summary>
        public ItemLinkType LinkType => ItemLinkType.Shortcut;
    }
}
