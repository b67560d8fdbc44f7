/*
 * Exception that XmlHelper throws for XPath selection failures, single-node update failures and
 * conversion failures.
 */
using System;

namespace cyroRel.Utils
{
    public class XmlHelperException :
        Exception
    {
        private XmlHelperException() { }
        public XmlHelperException( string message ) : base( message )
        {
        }

        public XmlHelperException( string message, Exception innerException ) : base( message, innerException )
        {
        }
    }
}
