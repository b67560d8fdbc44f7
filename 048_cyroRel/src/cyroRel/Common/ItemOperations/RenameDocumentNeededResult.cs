using cyroRel.Common.Resources;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    ///<inheritdoc cref="DocumentClassificationNeededResult"/>
    public class RenameDocumentNeededResult : DocumentClassificationNeededResult
    {
        ///<inheritdoc cref="DocumentClassificationNeededResult(HierarchyDocument, ElementFormat, string)"/>
        public RenameDocumentNeededResult(HierarchyDocument source, ElementFormat targetElementFormat,
                                          string recommendedNewName) : base(source, targetElementFormat) =>
            RecommendedNewName = recommendedNewName;

        /// <summary>
        /// Gets recommended new name for document (copy)
        /// </summary>
        public string RecommendedNewName { get; }
    }
}
