/*
 * Writes a named dump of a value to debug output, a file, any TextWriter or a string. Every path
 * ends in the TextWriter overload, which calls Dumper.Dump and returns the value unchanged, so
 * calls can be chained inside expressions.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace cyroRel.Plugins.Helpers
{
    public static class ObjectDumperExtensions
    {
        public static T Dump<T>(this T value, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            // The writer is disposed as soon as the dump returns.
            using (var writer = new DebugWriter())
                return value.Dump(name, writer);
        }

        public static T Dump<T>(this T value, string name, string filename)
        {
            return value.Dump(name, filename, Encoding.Default);
        }

        public static T Dump<T>(this T value, string name, string filename, Encoding encoding)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrWhiteSpace(filename))
                throw new ArgumentNullException("filename");
            if (encoding == null)
                throw new ArgumentNullException("encoding");

            // The false argument overwrites an existing file instead of appending to it.
            using (var writer = new StreamWriter(filename, false, encoding))
                return value.Dump(name, writer);
        }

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
        /// An empty name is rejected by the TextWriter overload, which throws before anything is
        /// written; the writer uses the invariant culture as its format provider.
        /// </summary>
        public static string DumpToString<T>(this T value, string name)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                value.Dump(name, writer);
                return writer.ToString();
            }
        }

        /// <summary>
        /// For an argument whose static type is object, C# prefers this non-generic overload over
        /// the generic one, with the same result.
        /// </summary>
        public static string DumpToString(this object value, string name)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                value.Dump(name, writer);
                return writer.ToString();
            }
        }
    }
}
