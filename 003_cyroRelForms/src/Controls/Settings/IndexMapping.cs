namespace cyroRel.Forms.Controls.Settings
{
    /// <summary>
    /// The value of the index-map setting that IndexMapControl edits, stored as JSON through SerializationHelper: the
    /// list of search index maps.
    /// </summary>
    public class IndexMapping
    {
        public List<IndexMap> Mappings { get; set; } = [];

        /// <summary>Deep copy (the maps and their id lists), so the edited copy leaves the loaded one alone.</summary>
        public IndexMapping Clone() => new IndexMapping
        {
            Mappings = Mappings?.Select(m => new IndexMap { IndexName = m.IndexName, HierarchIds = m.HierarchIds == null ? null : new List<int>(m.HierarchIds) }).ToList()
        };
    }

    /// <summary>One search index and the hierarchy ids it covers.</summary>
    public class IndexMap
    {
        public string IndexName { get; set; }
        public List<int> HierarchIds { get; set; } = [];
    }
}
