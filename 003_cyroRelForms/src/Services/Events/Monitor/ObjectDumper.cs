using System;
using System.IO;
using System.Text;
using cyroRel.Utils.WPF.EventAggregators.Monitor;

namespace cyroRel.Forms.Services.Events.Monitor
{
    /// <summary>
    /// These extend unconstrained T and object, so they attach to every value, and a null receiver
    /// is passed on rather than rejected.
    /// </summary>
    public static class ObjectDumperExtensions
    {

        /// <summary>
        /// This should be the kickoff method for doing this.  It allows simple
        /// single call access when wanting to dump an object graph without
        /// keeping the generated text.
        /// </summary>
        /// <typeparam name="T">type of the incoming object</typeparam>
        /// <param name="value">value that is being dumped to string</param>
        /// <param name="name">name of the object</param>
        /// <returns>the object for use in the fluent interface</returns>
        public static T Dump<T>(this T value, string name)
        {
            // Empty and whitespace names are rejected too, all as ArgumentNullException.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            // DebugWriter drops all text, so this overload produces no output; the value is
            // returned unchanged.
            using (var writer = new DebugWriter())
            {
                return Dump(value, name, writer);
            }
        }

        /// <summary>
        /// This should be the kickoff method for doing this.  It allows simple
        /// single call access when wanting to dump a string to a text file.
        /// </summary>
        /// <typeparam name="T">type of the incoming object</typeparam>
        /// <param name="value">value that is being dumped to string</param>
        /// <param name="name">name of the object</param>
        /// <param name="filename">file to dump the stream of values to</param>
        /// <returns>the object for use in the fluent interface</returns>
        public static T Dump<T>(this T value, string name, string filename)
        {
            // On .NET 8 Encoding.Default is UTF-8.
            return Dump(value, name, filename, Encoding.Default);
        }

        /// <summary>
        /// This should be the kickoff method for doing this.  It allows simple
        /// single call access when wanting to dump a string to a text file.
        /// </summary>
        /// <typeparam name="T">type of the incoming object</typeparam>
        /// <param name="value">value that is being dumped to string</param>
        /// <param name="name">name of the object</param>
        /// <param name="filename">file to dump the stream of values to</param>
        /// <returns>the object for use in the fluent interface</returns>
        public static T Dump<T>(this T value, string name, string filename, Encoding encoding)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            if (string.IsNullOrWhiteSpace(filename))
                throw new ArgumentNullException("filename");

            if (encoding == null)
                throw new ArgumentNullException("encoding");

            // append is false, so an existing file is overwritten.
            using (var sw = new StreamWriter(filename, false, encoding))
            {
                return Dump(value, name, sw);
            }
        }

        /// <summary>
        /// main callable of this class to get a generated object graph output
        /// </summary>
        /// <typeparam name="T">type of the object value to dump to a text stream</typeparam>
        /// <param name="value">value to dump to text stream</param>
        /// <param name="name">name of the object, usually the variable name</param>
        /// <param name="writer">implementation of a TextWriter object</param>
        /// <returns>the object T for fluency purposes</returns>
        public static T Dump<T>(this T value, string name, TextWriter writer)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            if (writer == null)
                throw new ArgumentNullException("writer");

            Dumper.Dump(value, name, writer);
            return value;
        }

        /// <summary>
        /// This should be the kickoff method for doing this.  It allows simple
        /// single call version getttin back the string intead of debug ouput
        /// </summary>
        /// <typeparam name="T">type of hte object parameter</typeparam>
        /// <param name="value">object that want the string output of</param>
        /// <param name="name">name of the iobject for simple printing</param>
        /// <returns>a string that is the generated object graph of the parameter</returns>
        public static string DumpToString<T>(this T value, string name)
        {
            // The writer carries the invariant culture, so formatting done through it does not
            // follow the user's locale. A blank name throws ArgumentNullException from Dump.
            using (StringWriter tw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                Dump(value, name, tw);
                return tw.ToString();
            }
        }

        /// <summary>
        /// This should be the kickoff method for doing this.  It allows simple
        /// single call version getttin back the string intead of debug ouput
        /// </summary>
        /// <param name="value">object that want the string output of</param>
        /// <param name="name">name of the iobject for simple printing</param>
        /// <returns>a string that is the generated object graph of the parameter</returns>
        public static string DumpToString(this object value, string name)
        {
            using (StringWriter tw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                Dump<object>(value, name, tw);
                return tw.ToString();
            }
        }
    }

    /// <summary>
    /// The DebugWriter class is a TextWriter that discards everything written to it.
    /// </summary>
    public sealed class DebugWriter : TextWriter
    {
        /// <summary>
        /// Only Write(char) and Write(string) are overridden. The base TextWriter routes its other
        /// Write overloads through these, so all output is discarded.
        /// </summary>
        public DebugWriter()
            : base(System.Globalization.CultureInfo.InvariantCulture)
        {
        }

        public override void Write(char value)
        {

        }

        public override Encoding Encoding
        {
            get
            {
                // Reported only to satisfy TextWriter; nothing is ever encoded.
                return Encoding.Default;
            }
        }

        public override void Write(string value)
        {

        }
    }
}
