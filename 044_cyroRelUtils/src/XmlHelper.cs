/*
 * Loads an XML document from a file or a string, then reads or writes node text through XPath
 * evaluated against namespaces registered with AddNamespace. Every query goes through GetXmlNodes,
 * which concatenates the xpath parts and wraps selection errors in XmlHelperException. Typed
 * variants convert text with an ITypeConverter. AddNamespace and the load methods return the
 * instance, so setup can be chained before querying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace cyroRel.Utils
{
    public class XmlHelper
    {
        public string Source { get; private set; }

        /// <summary>
        /// With XmlResolver set to null, external resources such as DTDs referenced by the loaded
        /// XML are not fetched.
        /// </summary>
        public XmlDocument Xml { get; } = new XmlDocument { XmlResolver = null };

        /// <summary>
        /// Records each pair given to _nsm so that repeated registrations can be recognised.
        /// </summary>
        private readonly Dictionary<string, string> _nsMap = new Dictionary<string, string>();
        private readonly XmlNamespaceManager _nsm = new XmlNamespaceManager( new NameTable() );

        public XmlHelper AddNamespace( string prefix, string uri )
        {
            // Adding the same prefix and URI again does nothing; a prefix already mapped to a
            // different URI reaches Dictionary.Add, which throws ArgumentException.
            if( _nsMap.ContainsKey( prefix ) && _nsMap[ prefix ] == uri ) return this;
            _nsm.AddNamespace( prefix, uri );
            _nsMap.Add( prefix, uri );
            return this;
        }

        public XmlHelper AddNamespace( string prefix, Uri uri )
        {
            return AddNamespace( prefix, uri.ToString() );
        }

        public XmlHelper LoadFromFile( string filePath )
        {
            // Empty strings also raise ArgumentNullException.
            if( string.IsNullOrEmpty( filePath ) ) {
                throw new ArgumentNullException( nameof( filePath ) );
            }

            try {
                using( FileStream fs = File.Open( filePath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
                    Xml.Load( fs );

                // Source is set only after a successful load, so it keeps its previous value when
                // loading fails.
                Source = filePath;
            }
            catch( IOException ioe ) {
                // Both catches rethrow the same exception type, with the path added to the message
                // and the original kept as the inner exception.
                throw new IOException( "Error reading from file " + filePath, ioe );
            }
            catch( XmlException xe ) {
                throw new XmlException( "Error parsing xml from file " + filePath, xe );
            }

            return this;
        }

        public XmlHelper LoadFromString( string xmlString )
        {
            if( string.IsNullOrEmpty( xmlString ) ) {
                throw new ArgumentNullException( nameof( xmlString ) );
            }

            Xml.LoadXml( xmlString );
            // Source holds the whole XML text, so it grows with the input.
            Source = "string: " + xmlString;
            return this;
        }

        public TValue GetNode<TValue>( ITypeConverter<TValue> converter, params string[] xpath )
        {
            if( converter == null ) throw new ArgumentNullException( nameof( converter ) );

            string stringValue = GetNode( xpath );

            try {
                // When nothing matches, default(TValue) is returned without calling the converter.
                return stringValue != null ? converter.ToValue( stringValue ) : default( TValue );
            }
            catch( Exception e ) {
                throw new Exception( $"Error parsing value {stringValue.FormatValue()} for data via xpath: {string.Join( "", xpath ?? Array.Empty<string>() )}", e );
            }
        }

        public TValue[] GetNodes<TValue>( ITypeConverter<TValue> converter, params string[] xpath )
        {
            return GetNodes( xpath )
                .Select(
                     stringValue => {
                         try {
                             return converter.ToValue( stringValue );
                         }
                         catch( Exception e ) {
                             throw new XmlHelperException( $"Error parsing value {stringValue.FormatValue()} for data via xpath: {string.Join( "", xpath ?? Array.Empty<string>() )}", e );
                         }
                     }
                 )
                .ToArray();
        }

        public string GetNode( params string[] xpath )
        {
            // When several nodes match, the text of the last one is returned; when none match,
            // null is returned.
            return GetXmlNodes( xpath ).Select( a => a.InnerText ).LastOrDefault();
        }

        public TValue SetNode<TValue>( TValue value, ITypeConverter<TValue> converter, params string[] xpath )
        {
            if( converter == null ) throw new ArgumentNullException( nameof( converter ) );

            string stringValue;

            try {
                stringValue = converter.FromValue( value );
            }
            catch( Exception e ) {
                throw new XmlHelperException( $"Error parsing value {value.FormatValue()} for data via xpath: {string.Join( "", xpath ?? Array.Empty<string>() )}", e );
            }

            // The new text is written before the old text is converted back, so a failure in that
            // conversion still leaves the new value in the document.
            string oldStringValue = SetNode( stringValue, xpath );

            try {
                return converter.ToValue( oldStringValue );
            }
            catch( Exception e ) {
                throw new XmlHelperException( $"Error parsing value {oldStringValue.FormatValue()} for data via xpath: {string.Join( "", xpath ?? Array.Empty<string>() )}", e );
            }
        }

        public string SetNode( string value, params string[] xpath )
        {
            var nodes = GetXmlNodes( xpath )?.ToArray();

            // Exactly one match is required, so an XPath that hits several nodes updates none of
            // them.
            if( nodes == null || nodes.Length == 0 ) {
                throw new XmlHelperException( "Could not update node: XPath " + string.Join( "", xpath ).FormatValue() + " not found." );
            }

            if( nodes.Length > 1 ) {
                throw new XmlHelperException( $"Could not update node: XPath {string.Join( "", xpath ).FormatValue()} found {nodes.Length} times." );
            }

            string oldStringValue = nodes[ 0 ].InnerText;
            // Setting InnerText replaces all child content of the node with a single text node.
            nodes[ 0 ].InnerText = value;

            return oldStringValue;
        }

        public string[] GetNodes( params string[] xpath )
        {
            return GetXmlNodes( xpath ).Select( a => a.InnerText ).ToArray();
        }

        public XmlNode GetXmlNode( params string[] xpath )
        {
            return GetXmlNodes( xpath ).LastOrDefault();
        }

        public IEnumerable<XmlNode> GetXmlNodes( params string[] xpath )
        {
            // Parts are joined without a separator, so ("/root", "/item") selects "/root/item";
            // each part must supply its own slashes.
            string fullPath = string.Join( "", xpath );

            try {
                // Prefixes in the path resolve only through _nsm, so each prefix must be
                // registered with AddNamespace before it is queried.
                return Xml.SelectNodes( fullPath, _nsm )?.Cast<XmlNode>() ?? Array.Empty<XmlNode>();
            }
            catch( Exception e ) {
                throw new XmlHelperException( $"Error retrieving data via xpath: {string.Join( "", xpath ?? Array.Empty<string>() )}", e );
            }
        }
    }
}
