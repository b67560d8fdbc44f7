/*
 * Adds List-style helpers to any IList. Where the list is a List<T> or an array, they delegate to
 * its built-in methods; otherwise they fall back to plain loops or LINQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Web.Domain.Extensions;

public static class IListExtensions
{
    public static int FindIndex<T>(this IList<T> list, Func<T, bool> predicate, int startIndex = 0)
    {
        ArgumentNullException.ThrowIfNull(list);
        ArgumentNullException.ThrowIfNull(predicate);

        // Returns the first matching index at or after startIndex, or -1 when nothing matches; a
        // startIndex at or past Count returns -1 at once.
        for (var i = startIndex; i < list.Count; i++)
        {
            if (predicate(list[i]))
            {
                return i;
            }
        }

        return -1;
    }

    public static void ForEach<T>(this IList<T> list, Action<T> action)
    {
        ArgumentNullException.ThrowIfNull(list);
        ArgumentNullException.ThrowIfNull(action);
        
        foreach (var item in list)
        {
            action(item);
        }
    }

    public static T Find<T>(this IList<T> list, Predicate<T> match)
    {
        ArgumentNullException.ThrowIfNull(list);

        // All three paths return default(T) when nothing matches.
        if (list is List<T> listOfT) return listOfT.Find(match);
        if (list is T[] array) return Array.Find(array, match);

        return list.FirstOrDefault(i => match(i));
    }

    public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
    {
        ArgumentNullException.ThrowIfNull(list);
        ArgumentNullException.ThrowIfNull(items);

        // Lists that are not List<T> receive the items one Add at a time, in order.
        if (list is List<T> listOfT)
        {
            listOfT.AddRange(items);
        }
        else
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
