/*
 * Data contracts for full-text search that pair field values with counts; the types hold no logic.
 * A FulltextProperty describes one indexed field and its value. SearchContextor links such a
 * property with a count, and SearchContextorResult lists, under one field name, each value with
 * its count. SearchContextorField holds per-field display and fetch settings. Only members marked
 * DataMember are serialized.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract()]
    public class FulltextProperty
    {
        /// <summary>
        /// Not marked DataMember, so the DataContractSerializer skips this field and it never
        /// crosses the wire.
        /// </summary>
        public ExtensionDataObject extensionDataField;

        [DataMember()]
        public string AsStringField;

        [DataMember()]
        public FulltextDataType DataTypeField;

        [DataMember()]
        public bool ExcludeGlobalSearchField;

        [DataMember()]
        public string NameField;

        [DataMember()]
        public bool TokenizeField;

        /// <summary>
        /// Typed as object, so the serializer must recognise the runtime type stored here, or
        /// serialization throws.
        /// </summary>
        [DataMember()]
        public object ValueField;
    }

    [DataContract()]
    public class SearchContextor
    {
        public ExtensionDataObject extensionDataField;
        [DataMember()]
        public int CountField;
        [DataMember()]
        public FulltextProperty PropertyField;
        [DataMember()]
        public string PropertyStringValueField;
    }

    [DataContract()]
    public class SearchContextorResult
    {
        [DataMember()]
        public string FieldName;
        /// <summary>
        /// Stays null after deserialization if the sender omits it, because the serializer runs no
        /// constructor.
        /// </summary>
        [DataMember()]
        public List<SearchContextorResultValues> ContextorValues;
    }

    [DataContract()]
    public class SearchContextorResultValues
    {
        [DataMember()]
        public int Count;
        /// <summary>
        /// Like the extension fields above, this is not serialized.
        /// </summary>
        public ExtensionDataObject ExtensionData;
        [DataMember()]
        public object Value;
    }

    [DataContract()]
    public class SearchContextorField
    {
        [DataMember()]
        public string DisplayNameField;

        [DataMember()]
        public string FieldNameField;

        [DataMember()]
        public string IconsPathField;

        [DataMember()]
        public int MaxResultsField;

        [DataMember()]
        public bool PrefetchField;

        [DataMember()]
        public string SeparatorTextField;

        [DataMember()]
        public bool ShowSeparatorField;
    }
}
