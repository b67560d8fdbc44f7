/*
 * Writes an object graph as indented text, two spaces per level, by recursing from Dump through
 * Write. Strings, formattable, primitive, enum, Type and delegate values end a branch on one line;
 * anything else gets a header line, then its items or readable public properties below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace cyroRel.Utils.WPF.EventAggregators.Monitor {
  /// <summary>
  /// Writes a readable tree of an object to a writer: "name = value [Type]" per line, public
  /// properties and items of collections indented below. Objects already written on the current
  /// path are marked as cycles, and the depth is limited.
  /// </summary>
  internal static class Dumper {
    /// <summary>
    /// Headers at depth 5 are still written, but nothing below them.
    /// </summary>
    private const int MaxDepth = 5;

    public static void Dump(object value, string name, TextWriter writer) {
      // Reference equality, so distinct objects whose Equals says they match are not taken for one
      // another.
      Write(value, name, writer, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
    }

    private static void Write(object value, string name, TextWriter writer, int depth, HashSet<object> path) {
      var indent = new string(' ', depth * 2);
      if (value == null) {
        writer.WriteLine($"{indent}{name} = null");
        return;
      }
      var type = value.GetType();
      if (value is string || value is IFormattable || type.IsPrimitive || type.IsEnum || value is Type || value is Delegate) {
        writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2} [{3}]", indent, name, value, type.Name));
        return;
      }
      // The set holds only ancestors; the finally removes each object, so one reached twice by
      // separate branches is written both times.
      if (!path.Add(value)) {
        writer.WriteLine($"{indent}{name} = <cycle> [{type.Name}]");
        return;
      }
      try {
        writer.WriteLine($"{indent}{name} [{type.Name}]");
        if (depth >= MaxDepth) return;
        if (value is IEnumerable enumerable) {
          var index = 0;
          foreach (var item in enumerable) Write(item, $"[{index++}]", writer, depth + 1, path);
          return;
        }
        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)) {
          object propertyValue;
          try {
            propertyValue = property.GetValue(value);
          } catch (Exception e) {
            writer.WriteLine($"{indent}  {property.Name} = <{(e.InnerException ?? e).GetType().Name}>");
            continue;
          }
          Write(propertyValue, property.Name, writer, depth + 1, path);
        }
      } finally {
        path.Remove(value);
      }
    }
  }
}
