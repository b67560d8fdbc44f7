/*
 * Display wrapper around a hierarchy element, with an editable Name that starts as the element's
 * WebDavName.
 */
using cyroRel.API;

namespace cyroRel.Forms
{
    public class HierarchyElementVisual
    {
        public HierarchyElementVisual(Nornenia.Unify.Common.HierarchyElement hierarchyElement)
        {
            _hierarchyElement = hierarchyElement;
            _name = hierarchyElement.WebDavName;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            // Changing Name only changes the displayed text and is not written back to the wrapped
            // element.
            set { _name = value; }
        }

        private Nornenia.Unify.Common.HierarchyElement _hierarchyElement;
        public Nornenia.Unify.Common.HierarchyElement HierarchyElement
        {
            get { return _hierarchyElement; }
        }
    }
}
