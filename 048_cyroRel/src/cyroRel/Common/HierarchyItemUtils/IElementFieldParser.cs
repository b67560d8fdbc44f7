/*
 * Contract for parsing an element field value under a common name and for mapping field names to
 * and from view settings within a format.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Common.HierarchyItemUtils
{
    public interface IElementFieldParser
    {
        FieldResult Parse(ElementField field, string commonName, object value);
        ElementFieldViewSettings GetSettingsFromName(ElementFormat format, string name);
        string GetNameFromSettings(ElementFormat format, ElementField field);
    }
}
