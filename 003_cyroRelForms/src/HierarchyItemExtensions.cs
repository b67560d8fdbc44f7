using System.Reflection;

namespace cyroRel.Forms
{
    /// <summary>
    /// SaveClassificationHelper copies a plug-in's changes into the caller's existing instance with Update, so
    /// references the caller holds see the new values.
    /// </summary>
    public static class HierarchyItemExtensions
    {
        /// <summary>Copies every public read/write property value of changedItem into existingItem (null changedItem: nothing).</summary>
        public static void Update<T>(this T existingItem, T changedItem) where T : HierarchyItem
        {
            if (existingItem == null || changedItem == null || ReferenceEquals(existingItem, changedItem))
                return;
            foreach (var p in changedItem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.DeclaringType.IsAssignableFrom(existingItem.GetType()))
                    p.SetValue(existingItem, p.GetValue(changedItem));
            }
        }
    }
}
