/*
 * XmlSerializer classes for a WebDAV multistatus reply. multistatus holds one response per
 * resource, each with its href, propstat entries or a bare status, and an optional error. propstat
 * pairs a prop with its status text, and a resourcetype with an empty collection child marks a
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WebDav
{
    /// <summary>
    /// WebDAV (RFC 4918, namespace "DAV:") multistatus response, in the XmlSerializer form of the request classes
    /// (propfind, propertyupdate).
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class multistatus
    {
        /// <summary>
        /// Written as repeated response siblings with no wrapper element; the list starts empty so
        /// callers can add to it straight away.
        /// </summary>
        [XmlElement("response")]
        public List<response> response { get; set; } = new List<response>();

        public string responsedescription { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class response
    {
        public string href { get; set; }

        /// <summary>propstat elements, or a status.</summary>
        [XmlElement("propstat", typeof(propstat))]
        [XmlElement("status", typeof(string))]
        public List<object> Items { get; set; } = new List<object>();

        public string responsedescription { get; set; }

        /// <summary>
        /// A null error writes no element.
        /// </summary>
        public error error { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class propstat
    {
        public prop prop { get; set; }

        public string status { get; set; }

        public string responsedescription { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class resourcetype
    {
        /// <summary>
        /// Only the presence of the empty collection element matters; null leaves an empty
        /// resourcetype, which marks a non-collection.
        /// </summary>
        public collection collection { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class collection
    {
    }
}
