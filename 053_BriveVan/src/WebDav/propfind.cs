using System;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Diagnostics;

namespace WebDav {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="DAV:")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="DAV:", IsNullable=false)]
    public class propfind {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("allprop", typeof(allprop))]
        [System.Xml.Serialization.XmlElementAttribute("prop", typeof(System.Xml.XmlElement))]
        [System.Xml.Serialization.XmlElementAttribute("propname", typeof(string))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="DAV:")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="DAV:", IsNullable=false)]
    public class allprop {
    }    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="DAV:")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="DAV:", IsNullable=false)]
    public class source {
        
        private System.Collections.Generic.List<link> linkField = new System.Collections.Generic.List<link>();
        
        [System.Xml.Serialization.XmlElementAttribute("link")]
        public System.Collections.Generic.List<link> link {
            get {
                return this.linkField;
            }
            set {
                this.linkField = value;
            }
        }
    }

}
