/*
 * Finds the most derived type that every object in a sequence shares and builds, through
 * reflection, a List of that type holding the objects, so a mixed selection becomes a typed
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
  public class TypeUtilities
  {
    public static IEnumerable CreateDynamicallyTypedList(IEnumerable source)
    {
      var type = GetCommonBaseClass(source);
      var listType = typeof(List<>).MakeGenericType(type);
      var add = listType.GetMethod("Add");
      var list = listType.GetConstructor(Type.EmptyTypes).Invoke(null);
      foreach (var o in source) add.Invoke(list, new[] {o});
      return (IEnumerable) list;
    }

    public static Type GetCommonBaseClass(IEnumerable e)
    {
      return GetCommonBaseClass(e.Cast<object>().Select(o => o.GetType()).ToArray());
    }

    public static Type GetCommonBaseClass(Type[] types)
    {
      if (types.Length == 0) return typeof(object);

      var type = types[0];
      // Example: Button then TextBox; TextBox is not assignable from Button, so Button climbs
      // through its base types until Control, which accepts TextBox.
      for (var i = 1; i < types.Length; i++)
        if (types[i].IsAssignableFrom(type))
          type = types[i];
        else
          while (!type.IsAssignableFrom(types[i]))
            type = type.BaseType;

      return type;
    }
  }
}
