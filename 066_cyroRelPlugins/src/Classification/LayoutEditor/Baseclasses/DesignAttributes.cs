/*
 * Wraps a list of DesignAttribute entries that can be emptied for reuse.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses
{
    using System.Collections.Generic;

    public class DesignAttributes : IClearable
    {
        public List<DesignAttribute> DAttributes = new List<DesignAttribute>();

        /// <summary>
        /// Empties the existing list in place, keeping the same list instance.
        /// </summary>
        public void Reset()
        {
            DAttributes.Clear();
        }
    }
}
