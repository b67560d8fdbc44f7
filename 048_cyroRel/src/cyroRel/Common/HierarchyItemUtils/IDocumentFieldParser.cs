/*
 * Contract for parsing a document field value under a common name and for mapping field names to
 * and from view settings within a format.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Common.HierarchyItemUtils
{
    public interface IDocumentFieldParser
    {
        FieldResult Parse(DocumentField field, string commonName, object value);
        DocumentFieldViewSettings GetSettingsFromName(ElementFormat format, string name);
        string GetNameFromSettings(ElementFormat format, DocumentField field);
    }
}
