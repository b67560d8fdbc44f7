using System;
using System.Xml.Serialization;

namespace WebDav
{
    /// <summary>WebDAV precondition/postcondition error element.</summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "DAV:")]
    [XmlRoot(Namespace = "DAV:", IsNullable = false)]
    public class error
    {
        [XmlElement("lock-token-submitted", typeof(locktokensubmitted))]
        public object Item { get; set; }
    }

    /// <summary>DAV:lock-token-submitted: the locked resources (href) the request needed a lock token for.</summary>
    [Serializable]
    [XmlType("lock-token-submitted", AnonymousType = true, Namespace = "DAV:")]
    public class locktokensubmitted
    {
        public string href { get; set; }
    }
}
