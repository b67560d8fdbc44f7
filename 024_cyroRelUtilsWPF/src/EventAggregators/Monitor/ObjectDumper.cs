using System;
using System.Globalization;
using System.IO;

namespace cyroRel.Utils.WPF.EventAggregators.Monitor {
  /// <summary>
  /// Extension methods that write a named value through Dumper and return the value itself, so a
  /// call can sit inside an expression.
  /// </summary>
  public static class ObjectDumperExtensions {
    /// <summary>
    /// Dumps the specified value to a writer that discards the output. Returns the same value.
    /// </summary>
    /// <typeparam name="T">The value's type.</typeparam>
    /// <param name="value">The value to dump.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <returns>Returns the <paramref name="value"/>.</returns>
    public static T Dump<T>(this T value, string name) {
      // Whitespace-only names are rejected too, with ArgumentNullException rather than
      // ArgumentException.
      if (string.IsNullOrWhiteSpace(name)) {
        throw new ArgumentNullException("name");
      }

      // The full dump still runs. Only its text is thrown away.
      using (DebugWriter debugWriter = new DebugWriter()) {
        return Dump(value, name, debugWriter);
      }
    }

    /// <summary>
    /// Dumps the specified value and writes it to a file pointed by <paramref name="filename"/>.
    /// Returns the <paramref name="value"/>.
    /// </summary>
    /// <typeparam name="T">The value's type.</typeparam>
    /// <param name="value">The value to dump.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <param name="filename">The name of a file to write dump to.</param>
    /// <returns>Returns the <paramref name="value"/>.</returns>
    public static T Dump<T>(this T value, string name, string filename) {
      // Encoding.Default is the system ANSI code page on .NET Framework, not UTF-8.
      return Dump(value, name, filename, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Dumps the specified value and writes it to a file pointed by <paramref name="filename"/>.
    /// Returns the <paramref name="value"/>.
    /// </summary>
    /// <typeparam name="T">The value's type.</typeparam>
    /// <param name="value">The value to dump.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <param name="filename">The name of a file to write dump to.</param>
    /// <param name="encoding">The encoding of the file.</param>
    /// <returns>Returns the <paramref name="value"/>.</returns>
    public static T Dump<T>(this T value, string name, string filename, System.Text.Encoding encoding) {
      if (string.IsNullOrWhiteSpace(name)) {
        throw new ArgumentNullException("name");
      }
      if (string.IsNullOrWhiteSpace(filename)) {
        throw new ArgumentNullException("filename");
      }
      if (encoding == null) {
        throw new ArgumentNullException("encoding");
      }

      // false means overwrite: an existing file is truncated, not appended to.
      using (StreamWriter writer = new StreamWriter(filename, false, encoding)) {
        return Dump(value, name, writer);
      }
    }

    /// <summary>
    /// Dumps the specified value and writes it to a <see cref="TextWriter"/>.
    /// Returns the <paramref name="value"/>.
    /// </summary>
    /// <typeparam name="T">The value's type.</typeparam>
    /// <param name="value">The value to dump.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <param name="writer">The writer to write dump to.</param>
    /// <returns>Returns the <paramref name="value"/>.</returns>
    public static T Dump<T>(this T value, string name, TextWriter writer) {
      if (string.IsNullOrWhiteSpace(name)) {
        throw new ArgumentNullException("name");
      }
      if (writer == null) {
        throw new ArgumentNullException("writer");
      }

      // The value itself is not checked, so null is passed on to Dumper unchanged.
      Dumper.Dump(value, name, writer);
      return value;
    }

    /// <summary>
    /// Writes <paramref name="value"/> to a string using Dump() extension method.
    /// </summary>
    /// <typeparam name="T">The value's type.</typeparam>
    /// <param name="value">The value to convert to string.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <returns>The string representation of <paramref name="value"/>.</returns>
    public static string DumpToString<T>(this T value, string name) {
      // The writer's format provider is the invariant culture, not the user's culture.
      using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
        // A null or whitespace name throws here, before anything is written.
        value.Dump(name, writer);
        return writer.ToString();
      }
    }

    /// <summary>
    /// Writes <paramref name="value"/> to a string using Dump() extension method.
    /// </summary>
    /// <param name="value">The value to convert to string.</param>
    /// <param name="name">The name of the value to be displayed with dump.</param>
    /// <returns>The string representation of <paramref name="value"/>.</returns>
    public static string DumpToString(this object value, string name) {
      // Overload for values typed as object. The name is only checked by the inner Dump call.
      using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
        value.Dump(name, writer);
        return writer.ToString();
      }
    }
  }

  /// <summary>
  /// Represents dummy writer that discards everything written to it.
  /// </summary>
  public sealed class DebugWriter : TextWriter {
    /// <summary>
    /// Writer that accepts any text and keeps none of it.
    /// </summary>
    public DebugWriter()
      : base(CultureInfo.InvariantCulture) {
    }

    /// <summary>
    /// Reports the system default encoding, although nothing is ever encoded.
    /// </summary>
    public override System.Text.Encoding Encoding {
      get {
        return System.Text.Encoding.Default;
      }
    }

    /// <summary>
    /// TextWriter's other Write and WriteLine overloads end up in Write(char) or Write(string), so
    /// discarding here discards everything.
    /// </summary>
    public override void Write(char value) {
    }

    public override void Write(string value) {
    }
  }
}
