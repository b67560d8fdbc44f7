namespace cyroRel.Forms
{
    public static class ListExtensions
    {
        /// <summary>The collection's content becomes the given item(s); items leave one by one (Remove notifications, so
        /// handlers attached per item are detached, as AddReminderViewModel's collection handler expects).</summary>
        public static void Replace<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            var newItems = items?.ToList() ?? new List<T>();
            foreach (var old in collection.ToList())
                collection.Remove(old);
            foreach (var item in newItems)
                collection.Add(item);
        }

        public static void Replace<T>(this ICollection<T> collection, T item) => collection.Replace(new[] { item });

        /// <summary>True when the sequence has no element (ReminderItemControl: no erroneous column left).</summary>
        public static bool None<T>(this IEnumerable<T> items) => !items.Any();

        /// <summary>Adds the items one by one (collections without an AddRange of their own, e.g. the grid's selected records).</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>Replaces the first entry that matches with item, or appends item when none matches.</summary>
        public static void AddOrUpdate<T>(this List<T> list, T item, Predicate<T> match)
        {
            int index = list.FindIndex(match);
            if (index >= 0)
                list[index] = item;
            else
                list.Add(item);
        }

        /// <summary>The list takes the given items as its whole content (IndexMapControl writes the checked ids of a map:
        /// ids unchecked since must go too).</summary>
        public static void AddOrUpdate<T>(this List<T> list, IEnumerable<T> items)
        {
            var newItems = items?.ToList() ?? new List<T>();
            list.Clear();
            list.AddRange(newItems);
        }
    }
}
