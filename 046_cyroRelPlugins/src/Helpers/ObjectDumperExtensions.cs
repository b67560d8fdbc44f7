/*
 * Extension methods that pass any value to Dumper.Dump with a name and a TextWriter, then return
 * the value unchanged so they can be used inside expressions. The overloads differ only in where
 * the text goes. It can be overwritten into a file, collected into an invariant-culture string, or
 * sent to DebugWriter, which drops it. Every path ends in the TextWriter overload, so a blank name
 * always throws ArgumentNullException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using cyroRel.Utils.WPF.EventAggregators.Monitor;

namespace cyroRel.Plugins.Helpers
{
    public static class ObjectDumperExtensions
    {
        public static T Dump<T>(this T value, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // DebugWriter makes this overload run Dumper.Dump while discarding the text written
            // through its overridden Write methods.
            using (var writer = new DebugWriter())
            {
                return value.Dump(name, writer);
            }
        }

        public static T Dump<T>(this T value, string name, string filename)
        {
            return value.Dump(name, filename, Encoding.Default);
        }

        public static T Dump<T>(this T value, string name, string filename, Encoding encoding)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentNullException(nameof(filename));
            }

            if (encoding == null)
            {
                throw new ArgumentNullException(nameof(encoding));
            }

            // Passing false for append truncates an existing file rather than adding to it.
            using (var writer = new StreamWriter(filename, false, encoding))
            {
                return value.Dump(name, writer);
            }
        }

        public static T Dump<T>(this T value, string name, TextWriter writer)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // The original value is returned below, so a call like x.Dump("x") can wrap an
            // expression.
            Dumper.Dump(value, name, writer);

            return value;
        }

        public static string DumpToString<T>(this T value, string name)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                value.Dump(name, writer);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Overload resolution picks this over the generic version only when the argument's static
        /// type is object. Inside it, the generic Dump runs with T as object.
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

    /// <summary>
    /// A TextWriter whose char and string Write overrides do nothing.
    /// </summary>
    public sealed class DebugWriter : TextWriter
    {
        public DebugWriter() : base(CultureInfo.InvariantCulture)
        {
        }

        public override Encoding Encoding
        {
            get { return Encoding.Default; }
        }
        public override void Write(char value)
        {
        }
        public override void Write(string value)
        {
        }
    }
}
