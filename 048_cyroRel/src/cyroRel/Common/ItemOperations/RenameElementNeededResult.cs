using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Base class for a result jsonable DTO for folder that need to be re-classified
    /// This result contains a <see cref="ItemOperationUtilsElementResult.SourceElement"/> and the
    /// <see cref="RecommendedNewName"/> property.
    /// </summary>
    public class RenameElementNeededResult : ItemOperationUtilsElementResult
    {
        /// <summary>
        /// Initialize an instance of <see cref="RenameElementNeededResult"/> object
        /// </summary>
        /// <param name="source">Source <see cref="HierarchyElement"/></param>
        /// <param name="elementFormat">Element Format</param>
        /// <param name="recommendedNewName">Suggested new name for the folder (copy)</param>
        public RenameElementNeededResult(HierarchyElement source, ElementFormat elementFormat,
            string recommendedNewName) : base(source) =>
            (ElementFormat, RecommendedNewName) = (
                elementFormat ?? throw new ArgumentNullException(nameof(elementFormat)), recommendedNewName);

        /// <summary>
        /// Gets target <see cref="ElementFormat"/>
        /// </summary>
        public ElementFormat ElementFormat { get; }

        /// <summary>
        /// Gets recommended new name for folder (copy)
        /// </summary>
        public string RecommendedNewName { get; }

        /// <inheritdoc cref="ItemOperationUtilsElementResult.ToString"/>
        public override string ToString() =>
            base.ToString() + (ElementFormat == null ? null : $", Format='{ElementFormat.Caption}' #{ElementFormat.Id}") +
            (string.IsNullOrEmpty(RecommendedNewName) ? null : ", RecommendedNewName='" + RecommendedNewName + "'");
    }
}
