/*
 * Display wrapper for a hierarchy site type that pairs it with a localized name and an icon path,
 * both resolved once in the constructor.
 */
using cyroRel.API;
using cyroRel.Common.WPF;

namespace cyroRel.Forms
{
    public class HierarchySiteTypeVisual
    {
        public HierarchySiteTypeVisual(Nornenia.Unify.Common.HierarchySiteType hierarchySite)
        {
            _name = Localizations.ValueFromHierarchySiteType(hierarchySite);
            _iconPath = cyroRel.API.IconPaths.IconPathFromHierarchySiteType(hierarchySite);
            _hierarchySite = hierarchySite;
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            // Setting Name only replaces the displayed text, while IconPath and HierarchySite keep
            // the values taken from the constructor argument.
            set { _name = value; }
        }

        private string _iconPath;
        public string IconPath
        {
            get { return _iconPath; }
        }

        private Nornenia.Unify.Common.HierarchySiteType _hierarchySite;
        public Nornenia.Unify.Common.HierarchySiteType HierarchySite
        {
            get { return _hierarchySite; }
        }
    }
}
