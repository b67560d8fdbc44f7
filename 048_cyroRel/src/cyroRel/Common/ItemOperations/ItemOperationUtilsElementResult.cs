using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Base class for a result jsonable DTO for folder operations: Cut, Copy, Paste, Link, ...
    /// It exposes one property:
    /// - <see cref="SourceElement"/>.
    /// </summary>
    /// <remarks>Preferably should not contain elements without a JsonConstructor attribute</remarks>
    public abstract class ItemOperationUtilsElementResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="ItemOperationUtilsElementResult"/> object
        /// with mandatory properties (Format + Name, URI + RevNumber + VersionName)
        /// </summary>
        /// <param name="sourceElement">For <see cref="LinkElementResult"/>, source element is the link element</param>
        protected ItemOperationUtilsElementResult(HierarchyElement sourceElement) =>
            SourceElement = sourceElement ?? throw new ArgumentNullException(nameof(sourceElement));

        /// <summary>Source/Cut or Mapped target element for link/copy operation</summary>
        public HierarchyElement SourceElement { get; }

        /// <summary>Creates a human readable string of the current instance</summary>
        /// <returns>Human readable string of the current instance</returns>
        public override string ToString() =>
            $"Source='{SourceElement.WebDavName}' ({SourceElement.ItemUri})";
    }
}
