/*
 * Holds the property values of one WebDAV response entry: standard DAV properties in the "DAV:"
 * namespace and SAP ILM properties in SapNamespace, plus the src and dst lists of link and the
 * case list of legal_hold. Each optional member has a companion XxxSpecified flag, which
 * XmlSerializer checks before writing the element and sets when it reads one. The static GetSet
 * fields bundle, for each SAP string property, the four lambdas that set and read the value and
 * its flag, so other code can fill or test those properties through one set of fields instead of
 * naming each member.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WebDav
{
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class link
    {
        /// <summary>
        /// Each entry becomes its own src element beside the others, with no wrapping list element.
        /// </summary>
        [XmlElement("src")]
        public List<string> src { get; set; } = new List<string>();

        /// <summary>
        /// Same repeated-element form as src.
        /// </summary>
        [XmlElement("dst")]
        public List<string> dst { get; set; } = new List<string>();
    }

    /// <summary>SAP ILM legal hold property: the list of legal hold cases.</summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = prop.SapNamespace)]
    public class legal_hold
    {
        /// <summary>
        /// The @ prefix lets the C# keyword serve as a member name; each entry is written as one
        /// case element.
        /// </summary>
        [XmlElement("case")]
        public List<string> @case { get; set; } = new List<string>();
    }

    /// <summary>
    /// The SAP ILM property set of a WebDAV response, in the XmlSerializer form of the request classes (propfind,
    /// propertyupdate). SapNamespace is the SAP ILM property namespace.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public partial class prop
    {
        /// <summary>
        /// Used by the XmlType of legal_hold and by the XmlElement attributes below.
        /// </summary>
        public const string SapNamespace = "http://www.sap.com/ilm";

        /// <summary>
        /// A DateTime always has a value, so only creationdateSpecified keeps the element out of
        /// the output; set the flag together with the value.
        /// </summary>
        public DateTime creationdate { get; set; }

        [XmlIgnore]
        public bool creationdateSpecified { get; set; }

        public string displayname { get; set; }

        public string getcontentlanguage { get; set; }

        /// <summary>
        /// Zero is a valid length, so only getcontentlengthSpecified tells whether the element is
        /// absent.
        /// </summary>
        public long getcontentlength { get; set; }

        [XmlIgnore]
        public bool getcontentlengthSpecified { get; set; }

        public string getcontenttype { get; set; }

        public string getetag { get; set; }

        /// <summary>
        /// Same rule as creationdate: the value is written only while getlastmodifiedSpecified is
        /// set.
        /// </summary>
        public DateTime getlastmodified { get; set; }

        [XmlIgnore]
        public bool getlastmodifiedSpecified { get; set; }

        /// <summary>
        /// Null writes no resourcetype element.
        /// </summary>
        public resourcetype resourcetype { get; set; }

        /// <summary>
        /// Placed in SapNamespace, while the unmarked members stay in "DAV:", the namespace of the
        /// class.
        /// </summary>
        [XmlElement(Namespace = SapNamespace)]
        public legal_hold legal_hold { get; set; }

        /// <summary>The repository item this entry was built from (not serialized).</summary>
        [XmlIgnore]
        public BriveVan.ContentServer.ILM.RepositoryWebDav.SapItem SapItem { get; set; }

        /// <summary>
        /// For these string properties a value is written only while its flag is true; setting the
        /// string alone leaves it out of the output.
        /// </summary>
        [XmlElement(Namespace = SapNamespace)]
        public string al_crep_id { get; set; }

        /// <summary>
        /// XmlSerializer reads this flag to decide whether to write al_crep_id; the flag itself
        /// never appears as an element.
        /// </summary>
        [XmlIgnore]
        public bool al_crep_idSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_doc_class { get; set; }

        [XmlIgnore]
        public bool al_doc_classSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_doc_id { get; set; }

        [XmlIgnore]
        public bool al_doc_idSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_doc_type { get; set; }

        [XmlIgnore]
        public bool al_doc_typeSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_mime_type { get; set; }

        [XmlIgnore]
        public bool al_mime_typeSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_obj_id { get; set; }

        [XmlIgnore]
        public bool al_obj_idSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_obj_type { get; set; }

        [XmlIgnore]
        public bool al_obj_typeSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_sid { get; set; }

        [XmlIgnore]
        public bool al_sidSpecified { get; set; }

        /// <summary>
        /// Held as text, not as a DateTime, so the output carries the string exactly as the caller
        /// formatted it.
        /// </summary>
        [XmlElement(Namespace = SapNamespace)]
        public string al_store_date { get; set; }

        [XmlIgnore]
        public bool al_store_dateSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string al_table { get; set; }

        [XmlIgnore]
        public bool al_tableSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string origin { get; set; }

        [XmlIgnore]
        public bool originSpecified { get; set; }

        /// <summary>
        /// Like al_store_date, the retention dates below are plain strings, each with its own flag.
        /// </summary>
        [XmlElement(Namespace = SapNamespace)]
        public string expiration_date { get; set; }

        [XmlIgnore]
        public bool expiration_dateSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string start_of_retention { get; set; }

        [XmlIgnore]
        public bool start_of_retentionSpecified { get; set; }

        [XmlElement(Namespace = SapNamespace)]
        public string compulsory_destruction_date { get; set; }

        [XmlIgnore]
        public bool compulsory_destruction_dateSpecified { get; set; }

        /// <summary>
        /// Lambda order: set value, read value, set flag, read flag. Each field must pair a member
        /// with its own flag, because a crossed pair would write or hide the wrong element.
        /// </summary>
        public static readonly GetSet<prop, string> Al_crep_id = new GetSet<prop, string>((p, v) => p.al_crep_id = v, p => p.al_crep_id, (p, s) => p.al_crep_idSpecified = s, p => p.al_crep_idSpecified);
        public static readonly GetSet<prop, string> Al_doc_class = new GetSet<prop, string>((p, v) => p.al_doc_class = v, p => p.al_doc_class, (p, s) => p.al_doc_classSpecified = s, p => p.al_doc_classSpecified);
        public static readonly GetSet<prop, string> Al_doc_id = new GetSet<prop, string>((p, v) => p.al_doc_id = v, p => p.al_doc_id, (p, s) => p.al_doc_idSpecified = s, p => p.al_doc_idSpecified);
        public static readonly GetSet<prop, string> Al_doc_type = new GetSet<prop, string>((p, v) => p.al_doc_type = v, p => p.al_doc_type, (p, s) => p.al_doc_typeSpecified = s, p => p.al_doc_typeSpecified);
        public static readonly GetSet<prop, string> Al_mime_type = new GetSet<prop, string>((p, v) => p.al_mime_type = v, p => p.al_mime_type, (p, s) => p.al_mime_typeSpecified = s, p => p.al_mime_typeSpecified);
        public static readonly GetSet<prop, string> Al_obj_id = new GetSet<prop, string>((p, v) => p.al_obj_id = v, p => p.al_obj_id, (p, s) => p.al_obj_idSpecified = s, p => p.al_obj_idSpecified);
        public static readonly GetSet<prop, string> Al_obj_type = new GetSet<prop, string>((p, v) => p.al_obj_type = v, p => p.al_obj_type, (p, s) => p.al_obj_typeSpecified = s, p => p.al_obj_typeSpecified);
        public static readonly GetSet<prop, string> Al_sid = new GetSet<prop, string>((p, v) => p.al_sid = v, p => p.al_sid, (p, s) => p.al_sidSpecified = s, p => p.al_sidSpecified);
        public static readonly GetSet<prop, string> Al_store_date = new GetSet<prop, string>((p, v) => p.al_store_date = v, p => p.al_store_date, (p, s) => p.al_store_dateSpecified = s, p => p.al_store_dateSpecified);
        public static readonly GetSet<prop, string> Al_table = new GetSet<prop, string>((p, v) => p.al_table = v, p => p.al_table, (p, s) => p.al_tableSpecified = s, p => p.al_tableSpecified);
        /// <summary>
        /// Origin and the three date fields below follow the same pattern as the al_ fields above.
        /// </summary>
        public static readonly GetSet<prop, string> Origin = new GetSet<prop, string>((p, v) => p.origin = v, p => p.origin, (p, s) => p.originSpecified = s, p => p.originSpecified);
        public static readonly GetSet<prop, string> Expiration_date = new GetSet<prop, string>((p, v) => p.expiration_date = v, p => p.expiration_date, (p, s) => p.expiration_dateSpecified = s, p => p.expiration_dateSpecified);
        public static readonly GetSet<prop, string> Start_of_retention = new GetSet<prop, string>((p, v) => p.start_of_retention = v, p => p.start_of_retention, (p, s) => p.start_of_retentionSpecified = s, p => p.start_of_retentionSpecified);
        public static readonly GetSet<prop, string> Compulsory_destruction_date = new GetSet<prop, string>((p, v) => p.compulsory_destruction_date = v, p => p.compulsory_destruction_date, (p, s) => p.compulsory_destruction_dateSpecified = s, p => p.compulsory_destruction_dateSpecified);
    }
}
