using Microsoft.AspNetCore.JsonPatch.Operations;
using Nornenia.Unify.Common;
using System.Collections.Generic;

namespace cyroRel.API
{
    /// <summary>
    /// Defines output and patch creation operations for persisting attribute changes to the hierarchy index
    /// </summary>
    public interface IHierarchyItemPatchBuilder
    {
        /// <summary>
        /// Gets a set of operations that modifies a document by comparing an original document with a modified one.
        /// If the original is null, the complete modified document is returned.
        /// </summary>
        /// <param name="original">The original document without any modifications</param>
        /// <param name="modified">The document which contains new and changed properties</param>
        /// <returns>A list of operations which patch the documents to transform it into another</returns>
        List<Operation> Build(HierarchyDocument original, HierarchyDocument modified);

        /// <summary>
        /// Gets a set of operations that modifies an element by comparing an original element with a modified one.
        /// If the original is null, the complete modified element is returned.
        /// </summary>
        /// <param name="original">The original element without any modifications</param>
        /// <param name="modified">The element which contains new and changed properties</param>
        /// <returns>A list of operations which patch the element to transform it into another</returns>
        List<Operation> Build(HierarchyElement original, HierarchyElement modified);

        /// <summary>
        /// Gets a set of operations that modifies a document by comparing an original document with a modified one.
        /// If the original is null, the complete modified document is returned.
        /// </summary>
        /// <param name="original">The original document without any modifications</param>
        /// <param name="modified">The document which contains new and changed properties</param>
        /// <param name="format">The format to use when checking for property old value changes</param>
        /// <returns>A list of operations which patch the documents to transform it into another</returns>
        List<Operation> Build(HierarchyDocument original, HierarchyDocument modified, ElementFormat format);

        /// <summary>
        /// Gets a set of operations that modifies an element by comparing an original element with a modified one.
        /// If the original is null, the complete modified element is returned.
        /// </summary>
        /// <param name="original">The original element without any modifications</param>
        /// <param name="modified">The element which contains new and changed properties</param>
        /// <param name="format">The format to use when checking for property old value changes</param>
        /// <returns>A list of operations which patch the element to transform it into another</returns>
        List<Operation> Build(HierarchyElement original, HierarchyElement modified, ElementFormat format);
    }
}
