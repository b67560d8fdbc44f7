using System;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Specific subclass of the DTO which is returned when a Folder has been Moved (and not Copied).
    /// </summary>
    public class MoveElementResult : ItemOperationUtilsElementResult
    {
        /// <summary>
        /// Initialize a new instance of <see cref="MoveElementResult"/>  object with mandatory properties <para/>
        /// (source element Format + Name, URI + RevNumber) + (target element URI + ShortURI)
        /// </summary>
        /// <param name="sourceElement">Element which was Moved</param>
        /// <param name="elementFormat">Element Format which the folder was Moved into</param>
        public MoveElementResult(HierarchyElement sourceElement,
                                 ElementFormat elementFormat) : base(sourceElement) =>
            ElementFormat = elementFormat ?? throw new ArgumentNullException(nameof(elementFormat));

        /// <summary>Element Format which the folder was Moved into (the cut location)</summary>
        public ElementFormat ElementFormat { get; }

        /// <inheritdoc cref="ItemOperationUtilsElementResult.ToString"/>
        public override string ToString() =>
            base.ToString() + (ElementFormat == null ? null : $", Format='{ElementFormat.Caption}' #{ElementFormat.Id}");
    }
}
