namespace cyroRel.API
{
    /// <summary>A selected hierarchy item known by its uri, read through the hierarchy provider only when needed.</summary>
    public abstract class LazyHierarchyItem<T> where T : class
    {
        public abstract string ItemUri { get; }

        public abstract T Item { get; }

        public override string ToString() => ItemUri ?? "<null>";
    }
}
