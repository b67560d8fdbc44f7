namespace cyroRel.Forms
{
    public static class LastFocusedItemExtensions
    {
        /// <summary>True when no last-focused item is set (the reference is null).</summary>
        public static bool IsNull(this LastFocusedItem item) => item is null;
    }
}
