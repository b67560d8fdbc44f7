/*
 * Cleans and merges grid layout XML: a custom layout is checked against a base layout, stripped of
 * every fieldList entry, record filter, sorted field and field element whose name the base layout
 * does not define, and then extended with the base fields it lacks. processLayout drives that
 * sequence and calls TryCheckLayout on both inputs and after each rewrite, so each stage sees at
 * most one fieldLayout. The allowed names come from the base layout's field elements through
 * GetValidFieldLayoutFieldsDescription. The nested FieldLayoutFieldDescription carries each
 * field's name, column and in-use flag from ResolveIsFieldInUse into
 * MergeNewFieldsIntoValidLayout. Most methods parse the XML string, edit the XElement tree in
 * place and serialize it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Nornenia.Unify.Common;

// ReSharper disable once CheckNamespace
namespace cyroRel.Forms.Controls.DocumentGrid
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// item definition for fields of infragistics document grid layout xml
    /// </summary>
    public class XamDataGridLayoutHelper
    {
        /// <summary>
        /// Describes one field element; GetXElement turns it back into XML, either by patching the
        /// element it was read from or by building a new one.
        /// </summary>
        public class FieldLayoutFieldDescription
        {
            /// <summary>
            /// Kept as the attribute's text, so it may be non-numeric; only ColumnInt requires a
            /// number.
            /// </summary>
            public string Column { get; set; }

            public int ColumnInt
            {
                get
                {
                    int ret;
                    // Parses Column, e.g. "11" gives 11; a null or non-numeric Column throws, and
                    // the setter writes the decimal text back so both views stay in step.
                    if (int.TryParse(Column, out ret))
                        return ret;
                    throw new Exception("column not set to valid value");
                }
                set
                {
                    Column = value.ToString();
                }
            }

            public string Name { get; set; }

            public string ExtendedInfo { get; set; }

            /// <summary>
            /// Set by ResolveIsFieldInUse when the name appears in a fieldList;
            /// MergeNewFieldsIntoValidLayout adds only descriptions left false.
            /// </summary>
            public bool IsFieldInUse { get; set; }

            /// <summary>
            /// Set by FromXElements; null for descriptions from
            /// GetValidFieldLayoutFieldsDescription, which makes GetXElement build a fresh element.
            /// </summary>
            public XElement FromXElement { get; set; }

            public XElement GetXElement()
            {
                if (FromXElement == null)
                {
                    // The template supplies the full attribute set with defaults (visible, row 0,
                    // spans of 1); only name, extendedInfo and column are overwritten, so the
                    // template's own values for those never survive.
                    var xml = @"<field name=""Text5"" extendedInfo=""Text5"" Visibility=""Visible"" IgnoreFieldVisibilityOverrides=""false"" row=""0"" column=""11"" rowSpan=""1"" columnSpan=""1"" isCollapsedInLayout=""false"" />";
                    var ret = XElement.Parse(xml);
                    ret.Attribute("name").SetValue(Name);
                    ret.Attribute("extendedInfo").SetValue(ExtendedInfo);
                    ret.Attribute("column").SetValue(Column);
                    return ret;
                }

                // The source element is changed in place and returned, not copied. Only column
                // overwrites an existing value; row, spans and collapse state are added only when
                // absent, so values already present are kept.
                var toLayout = FromXElement;
                /*
                 * <field name="Keyw3" extendedInfo="Keyw3" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="4" rowSpan="1" columnSpan="1" />
                 */
                AddOrUpdateAttribute("column", Column, toLayout, true);
                AddOrUpdateAttribute("row", 0, toLayout);
                AddOrUpdateAttribute("rowSpan", 1, toLayout);
                AddOrUpdateAttribute("columnSpan", 1, toLayout);
                AddOrUpdateAttribute("isCollapsedInLayout", "false", toLayout);
                return toLayout;
            }

            public override string ToString()
            {
                // Diagnostic text built from Name, Column, IsFieldInUse and FromXElement;
                // ExtendedInfo is not part of it.
                var x = new NameValueCollectionEx(new Expression<Func<object>>[]
                {
                    () => Name,
                    () => Column,
                    () => IsFieldInUse,
                    () => FromXElement,
                });
                return x.ToString();
            }

            /// <summary>
            /// Adds the attribute when it is missing; when it exists, its value is replaced only if
            /// overrideExistingValue is true. The value is an object, so numbers such as row 0 are
            /// converted by XAttribute.
            /// </summary>
            private static void AddOrUpdateAttribute(string attributeName, object defaultValue, XElement toAddUpdateTo, bool overrideExistingValue = false)
            {
                XAttribute attributeComparerPriceCalculationModel;
                if ((attributeComparerPriceCalculationModel = toAddUpdateTo.Attribute(attributeName)) != null)
                {   // update only if requested
                    if (overrideExistingValue)
                        attributeComparerPriceCalculationModel.SetValue(defaultValue);
                }
                else
                {   // add
                    toAddUpdateTo.Add(new XAttribute(attributeName, defaultValue));
                }
            }


            /// <summary>
            /// A missing column attribute falls back to the element's position, e.g. the third
            /// element without one gets "2". The name and extendedInfo attributes are required; a
            /// missing one raises NullReferenceException.
            /// </summary>
            public static List<FieldLayoutFieldDescription> FromXElements(IEnumerable<XElement> elements)
            {
                var items = new List<FieldLayoutFieldDescription>();
                // Materialized so that i counts elements and the sequence is enumerated once.
                var xitems = elements.ToList();
                for (int i = 0; i < xitems.Count; i++)
                {
                    var xitem = xitems[i];
                    var item = new FieldLayoutFieldDescription();
                    var attr = xitem.Attribute("column");
                    if (attr != null)
                        item.Column = attr.Value;
                    else
                        item.Column = i.ToString();
                    item.Name = xitem.Attribute("name").Value;
                    item.ExtendedInfo = xitem.Attribute("extendedInfo").Value;
                    // Kept so GetXElement patches this element instead of building a new one.
                    item.FromXElement = xitem;
                    items.Add(item);
                }
                return items;
            }
        }

        /// <summary>
        /// input xml must represent a valid fieldLayouts node
        /// </summary>
        public static string ValidateFieldsLayoutFieldListNode(IList<string> fieldNames, string fieldList)
        {
            // Keeps each comma-separated entry whose trimmed part before the first ';' is in
            // fieldNames, with its original text. E.g. names {A, B} and "A, C;x, B;y" give "A,
            // B;y". Both name-list checks run before the empty-fieldList shortcut.
            if (fieldNames == null)
                throw new ArgumentNullException("fieldNames");
            if (fieldNames.Count == 0)
                throw new ArgumentException("list of field names is empty");

            if (string.IsNullOrEmpty(fieldList))
                return fieldList;

            var fields = fieldList.Split(',');
            var ret = new StringBuilder();
            char[] semiColon = { ';' };
            for (var i = 0; i < fields.Length; i++)
            {
                /* <fieldLayout key="AllFields" fieldList="ClassCode;ClassTitle;DocNumLink;DocTitle;Keyw1;Keyw2;Keyw3;Keyw4;PropEnt1Name;StructName;" labelPosition="LeftOfValue">...d*/
                var field = fields[i];
                var fieldParts = field.Split(semiColon);
                if (fieldParts.Length == 0)
                    continue;
                if (fieldNames.Contains(fieldParts[0].Trim()))
                    ret.AppendFormat("{0}{1}", field, ",");
            }
            // Removes the last appended comma. If no entry matched, the builder is empty and an
            // empty list is returned.
            if (ret.Length == 0)
                return string.Empty;
            return ret.Remove(ret.Length - 1, 1).ToString();
        }


        public static void ResolveIsFieldInUse(List<FieldLayoutFieldDescription> fieldNames, string fieldList)
        {
            // Unlike the filter above, an empty fieldList throws here instead of being returned.
            if (fieldNames == null)
                throw new ArgumentNullException("fieldNames");
            if (fieldNames.Count == 0)
                throw new ArgumentException("list of field names is empty");

            if (string.IsNullOrEmpty(fieldList))
                throw new ArgumentException("fieldList is empty");

            // Reset first so that flags from an earlier call on the same descriptions do not carry
            // over.
            fieldNames.ForEach(x => x.IsFieldInUse = false);

            var fields = fieldList.Split(',');
            char[] semiColon = { ';' };
            for (var i = 0; i < fields.Length; i++)
            {
                /* <fieldLayout key="AllFields" fieldList="ClassCode;ClassTitle;DocNumLink;DocTitle;Keyw1;Keyw2;Keyw3;Keyw4;PropEnt1Name;StructName;" labelPosition="LeftOfValue">...d*/
                var field = fields[i];
                var fieldParts = field.Split(semiColon);
                if (fieldParts.Length == 0)
                    continue;
                // With duplicate names only the first description is marked, so later duplicates
                // stay false and are treated as missing by the merge.
                var fieldToMarkInUse = fieldNames.FirstOrDefault(x => x.Name == fieldParts[0].Trim());
                if (fieldToMarkInUse != null)
                {
                    fieldToMarkInUse.IsFieldInUse = true;
                }
            }
        }

        /// <summary>
        /// input xml must represent a valid fields node
        /// </summary>
        public static XElement ValidateFieldLayoutFieldsNode(IList<string> fieldNames, XElement fieldLayout)
        {
            // Keeps only child field elements whose name attribute is in fieldNames, in their
            // original order. The passed element is edited in place and the same instance is
            // returned.
            if (fieldNames == null)
                throw new ArgumentNullException("fieldNames");
            if (fieldNames.Count == 0)
                throw new ArgumentException("list of field names is empty");
            if (fieldLayout == null)
                throw new ArgumentNullException("fieldLayout");

            /*
              <fields>
                <field name="ClassCode" extendedInfo="ClassCode" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="8" rowSpan="1" columnSpan="1" />
                <field name="ClassTitle" extendedInfo="_ClassTitle" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="7" rowSpan="1" columnSpan="1" />
                <field name="DocNumLink" extendedInfo="DocNumLink" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="14" rowSpan="1" columnSpan="1" />
                <field name="DocTitle" extendedInfo="_DocTitle" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="2" rowSpan="1" columnSpan="1" />
                <field name="Keyw1" extendedInfo="Keyw1" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="3" rowSpan="1" columnSpan="1" />
                <field name="Keyw2" extendedInfo="Keyw2" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="4" rowSpan="1" columnSpan="1" />
                <field name="Keyw3" extendedInfo="Keyw3" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="5" rowSpan="1" columnSpan="1" />
                <field name="Keyw4" extendedInfo="Keyw4" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="6" rowSpan="1" columnSpan="1" />
                <field name="PropEnt1Name" extendedInfo="PropEnt1Name" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="13" rowSpan="1" columnSpan="1" />
                <field name="StructName" extendedInfo="StructName" Visibility="Visible" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="12" rowSpan="1" columnSpan="1" />
                <field name="Titl" extendedInfo="Titl" Visibility="Hidden" isCollapsedInLayout="false" IgnoreFieldVisibilityOverrides="false" row="0" column="14" rowSpan="1" columnSpan="1" />
              </fields>
             */
            var fields = fieldLayout.Elements("field");
            // Collected before RemoveAll, which would otherwise empty the lazy sequence being
            // read.
            var validElements = new List<XElement>();
            foreach (var field in fields)
            {
                var attr = field.Attribute("name");
                if (attr != null && fieldNames.Contains(attr.Value))
                    validElements.Add(field);
            }
            // RemoveAll also drops this element's attributes and any children that are not field
            // elements.
            fieldLayout.RemoveAll();
            fieldLayout.Add(validElements);
            return fieldLayout;
        }

        /// <summary>
        /// this function reduces the layout to the single fieldLayout with the given key.
        /// it fails if the key is empty or not exactly one fieldLayout has this key.
        /// </summary>
        public static bool TryGetLayoutForKey(string layoutToClear, string key, out string cleanLayout)
        {
            // Set up front so callers get "" on every false return.
            cleanLayout = "";
            var inXml = XElement.Parse(layoutToClear);


            if(key != "")
            {
                var validFieldLayoutsForKey = inXml.XPathSelectElements("fieldLayouts/fieldLayout[@key='" + key + "']").ToList();
                // Zero matches or several layouts with the same key both give false.
                if (validFieldLayoutsForKey.Count != 1)
                    return false;

                // Cannot be null here, because a match under fieldLayouts was just found.
                var fieldLayouts = inXml.XPathSelectElement("fieldLayouts");
                // The matching layout is removed with its siblings and then added back as the only
                // child; fieldLayouts also loses its own attributes.
                fieldLayouts.RemoveAll();
                fieldLayouts.Add(validFieldLayoutsForKey[0]);
                cleanLayout = inXml.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// first, we get the layout fields,
        /// second, we order these fields
        /// </summary>
        public static string Normalize(string xml)
        {
            // Sorts the children of the first element on the fields path by their name attribute;
            // without such a path the input string is returned unchanged.
            var root = XElement.Parse(xml);
            var fields = root.XPathSelectElement("/fieldLayouts/fieldLayout/fields");
            if (fields == null)
                return xml;
            // OrderBy is stable and compares with the current culture; elements without a name
            // give null and sort first. ToList fixes the order before the children are removed.
            var fieldsOrderedByName = fields.Elements().OrderBy(x => (string)x.Attribute("name")).ToList();
            fields.RemoveAll();
            foreach (var field in fieldsOrderedByName)
            {
                fields.Add(field);
            }
            return root.ToString();
        }

        public static string ValidDataGridLayoutCustomization(string xml, IList<string> validFields)
        {
            // Only the first fieldLayout is pruned; processLayout has already made sure there is
            // no second one. A missing fieldLayout makes the attribute lookup throw.
            var inXml = XElement.Parse(xml);
            var fieldLayout = inXml.XPathSelectElement("fieldLayouts/fieldLayout");

            var fieldListAttributes = fieldLayout.Attribute("fieldList");
            if (fieldListAttributes != null)
            {
                var fieldList = fieldListAttributes.Value;
                // This yields an empty list if none of the entries in the fieldList is an allowed field.
                var validFieldList = ValidateFieldsLayoutFieldListNode(validFields, fieldList);
                fieldListAttributes.SetValue(validFieldList);
            }

            // Valid recordFilters
            // <RecordFilter FieldName="DocNumLink">
            var recordFilters = fieldLayout.XPathSelectElement("recordFilters");
            // Adding an element that already has a parent copies it, so this detached element
            // holds copies that survive the RemoveAll below.
            var validRecordFilters = new XElement("recordFilters");
            if (recordFilters != null)
            {
                var recordFilter = recordFilters.Elements("RecordFilter");
                foreach (var x in recordFilter)
                {
                    // Every RecordFilter must carry FieldName; a missing one raises
                    // NullReferenceException.
                    var name = x.Attribute("FieldName").Value;
                    if (validFields.Contains(name))
                        validRecordFilters.Add(x);
                }
                // RemoveAll also clears attributes of recordFilters itself, not only its children.
                recordFilters.RemoveAll();
                var tl = validRecordFilters.Elements();
                foreach (var fr in tl)
                    recordFilters.Add(fr);
            }

            // Valid sortedFields
            // <sortedField fieldName="Titl" sortDirection="Ascending" />
            var sortedFields = fieldLayout.XPathSelectElement("sortedFields");
            var validSorteFields = new XElement("sortedFields");
            if (sortedFields != null)
            {
                var sortedField = sortedFields.Elements("sortedField");
                foreach (var x in sortedField)
                {
                    // Sorted fields use a lowercase fieldName attribute, unlike RecordFilter.
                    var name = x.Attribute("fieldName").Value;
                    if (validFields.Contains(name))
                        validSorteFields.Add(x);
                }
                sortedFields.RemoveAll();
                var tl = validSorteFields.Elements();
                foreach (var fr in tl)
                    sortedFields.Add(fr);
            }

            var fields = fieldLayout.Element("fields");

            // Edits the fields element in place, so the return value is not needed; a layout
            // without fields makes this throw ArgumentNullException.
            ValidateFieldLayoutFieldsNode(validFields, fields);
            return inXml.ToString();
        }

        /// <summary>
        /// only valid, when better fit exists
        /// </summary>
        public static string MergeNewFieldsIntoValidLayout(string xml, List<FieldLayoutFieldDescription> validFields)
        {
            // Adds base-layout fields that the custom layout lacks, both to fieldList and to the
            // fields element. Without a fieldList attribute the flags are not resolved;
            // descriptions fresh from GetValidFieldLayoutFieldsDescription are all false, so every
            // one is then inserted.
            var inXml = XElement.Parse(xml);
            var fieldLayout = inXml.XPathSelectElement("fieldLayouts/fieldLayout");

            var fieldListAttributes = fieldLayout.Attribute("fieldList");
            if (fieldListAttributes != null)
            {
                var fieldList = fieldListAttributes.Value;
                // Throws on an empty fieldList; processLayout rejects that case before calling
                // here.
                ResolveIsFieldInUse(validFields, fieldList);
                foreach (var x in validFields.Where(x => x.IsFieldInUse == false))
                {
                    // E.g. "A,B" missing C becomes "A,B, C"; the leading space is trimmed whenever
                    // the list is read back.
                    fieldList = fieldList + ", " + x.Name;
                }
                fieldListAttributes.SetValue(fieldList);
            }


            var fields = fieldLayout.Element("fields");
            if (fields != null)
            {
                // Sorted by numeric column so that the fields at or after a column form the tail
                // of the list; a non-numeric column throws.
                var fls = FieldLayoutFieldDescription.FromXElements(fields.Elements("field")).OrderBy(x => x.ColumnInt).ToList();

                foreach (var newfield in validFields.Where(x => x.IsFieldInUse == false))
                {
                    // Each missing field goes to its base-layout column. E.g. A=0, B=1, C=2 and
                    // new N with column 1: B and C shift to 2 and 3, and N is inserted before B,
                    // giving A0, N1, B2, C3.
                    var following = fls.Where(x => x.ColumnInt >= newfield.ColumnInt).ToList();

                    if (following.Count > 0)
                    {
                        foreach (var x in following)
                        {
                            x.ColumnInt = x.ColumnInt + 1;
                        }
                        // Inserting before the first shifted field keeps the list sorted by
                        // column.
                        fls.Insert(fls.IndexOf(following[0]), newfield);
                    }
                    else
                    {
                        // A column past every existing one is replaced by max+1, e.g. max 3 and
                        // column 9 gives 4. This changes the caller's description. An empty list
                        // would make Max throw; processLayout's check requires at least one field
                        // first.
                        var max = fls.Max(x => x.ColumnInt) + 1;
                        newfield.ColumnInt = max;
                        fls.Add(newfield);
                    }
                }
                // Existing elements are re-added with their overwritten column; new descriptions
                // have no source element, so GetXElement builds them.
                fields.RemoveAll();
                foreach (var x in fls)
                    fields.Add(x.GetXElement());
            }

            return inXml.ToString();
        }

        public static bool processLayout(string customlayout, string baseLayout, string expectedKey, out string finalLayout)
        {
            // only single fieldLayout allowed
            // only single fieldLayout.key atttribute allowed
            // fields not valid will be cleared, fields missing will be made available
            finalLayout = "";

            // Both inputs must pass the shape check before any rewrite starts.
            if (!TryCheckLayout(baseLayout, expectedKey))
                return false;

            if (!TryCheckLayout(customlayout, expectedKey))
                return false;

            // The allowed names come from the base layout's field elements, not from its
            // fieldList.
            var validFields = GetValidFieldLayoutFieldsDescription(baseLayout);
            if (validFields.Count == 0)
                return false;

            // Pruning may remove every field; with a key given, the following check then fails
            // because the layout has no field left.
            var appendFieldsTolayout = ValidDataGridLayoutCustomization(customlayout, validFields.Select(x => x.Name).ToList());
            if (!TryCheckLayout(appendFieldsTolayout, expectedKey))
                return false;

            var customFieldList = XElement.Parse(appendFieldsTolayout).XPathSelectElement("fieldLayouts/fieldLayout").Attribute("fieldList");
            // A fieldList pruned to "" stops here because ResolveIsFieldInUse would throw on it; a
            // missing fieldList attribute passes.
            if (customFieldList != null && customFieldList.Value == "")
                return false;

            // The descriptions are shared, so the merge changes their IsFieldInUse and columns.
            var newFields = MergeNewFieldsIntoValidLayout(appendFieldsTolayout, validFields.ToList());
            if (!TryCheckLayout(newFields, expectedKey))
                return false;

            // finalLayout stays "" on every false return.
            finalLayout = newFields;
            return true;
        }

        public static IList<FieldLayoutFieldDescription> GetValidFieldLayoutFieldsDescription(string layoutxml)
        {
            // Collects field elements under every fieldLayout's fields, in document order, with
            // the same index fallback for a missing column as FromXElements. No source element is
            // kept, and name and extendedInfo are required.
            var items = new List<FieldLayoutFieldDescription>();
            var doc = XElement.Parse(layoutxml);
            var fields = doc.XPathSelectElements("fieldLayouts/fieldLayout/fields").Elements("field").ToList();
            for (var i = 0; i < fields.Count(); i++)
            {
                var field = fields[i];
                var item = new FieldLayoutFieldDescription();
                var attr = field.Attribute("column");
                if (attr != null)
                    item.Column = attr.Value;
                else
                    item.Column = i.ToString();
                item.Name = field.Attribute("name").Value;
                item.ExtendedInfo = field.Attribute("extendedInfo").Value;
                items.Add(item);
            }

            return items;
        }


        public static bool TryCheckLayout(string layoutxml, string expectedKey = "")
        {
            // More than one fieldLayout fails. With a non-empty key and exactly one layout, that
            // layout must carry the key and have at least one fields/field child. Zero layouts
            // pass, and so does any single layout when the key is empty. Malformed XML makes Parse
            // throw instead of returning false.
            var doc = XElement.Parse(layoutxml);
            var numLayouts = doc.XPathSelectElements("fieldLayouts/fieldLayout").Count();
            if (numLayouts > 1)
                return false;

            if (expectedKey != "")
            {
                if (numLayouts == 1)
                {
                    // With one layout present this yields zero or one match.
                    var validFieldLayoutsForKey = doc.XPathSelectElements("fieldLayouts/fieldLayout[@key='" + expectedKey + "']").ToList();
                    if (validFieldLayoutsForKey.Count() != 1)
                        return false;

                    var validfieldsLayout = validFieldLayoutsForKey[0];
                    var validfields = validfieldsLayout.XPathSelectElements("fields/field").ToList();
                    if (validfields.Count == 0)
                        return false;

                }
            }

            return true;
        }

        /// <summary>
        /// Get the list of field names which may be used in the layout.
        /// This can happen if :
        /// - list the fields of layout, represented by  fieldLayout/fieldLayout(@fieldList).
        ///     ( else there may be no valid field at all )
        ///     
        ///     all other settings should be based on this values
        /// </summary>
        public static IList<string> GetValidFieldLayoutFields(string layoutxml)
        {
            // Reads names from the first fieldLayout's fieldList: each comma-separated entry
            // contributes its trimmed part before the first ';', e.g. "A;x, B" gives [A, B]. A
            // missing layout, a missing attribute or a blank value gives an empty list.
            var ret = new List<string>();
            var doc = XElement.Parse(layoutxml);
            var fields = doc.XPathSelectElement("fieldLayouts/fieldLayout");
            if (fields == null)
                return ret;

            var fieldlist = fields.Attribute("fieldList");
            if (fieldlist != null)
            {
                var lst = fieldlist.Value;
                if (string.IsNullOrEmpty(lst.Trim()) == true)
                    return ret;
                var fieldnames = lst.Split(',');
                char[] semiColon = { ';' };
                for (var i = 0; i < fieldnames.Length; i++)
                {
                    /* fieldList="ClassCode;ClassTitle;DocNumLink;DocTitle;Keyw1;Keyw2;Keyw3;Keyw4;PropEnt1Name;StructName;" */
                    var fieldParts = fieldnames[i].Split(semiColon);
                    if (fieldParts.Length == 0)
                        continue;
                    ret.Add(fieldParts[0].Trim());
                }
            }
            return ret;
        }
    }
}
