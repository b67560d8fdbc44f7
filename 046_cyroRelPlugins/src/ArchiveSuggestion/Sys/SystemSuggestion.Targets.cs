namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    public partial class SystemSuggestion
    {
        /// <summary>
        /// A favourite or recent entry is offered only if it names a hierarchy item, not a site root
        /// ("nornenia-item://hierarchy=0@sf="): the same test as Helpers.Stuff.IsValidFolderItemUri.
        /// </summary>
        private static bool isValidTarget(string itemUri)
        {
            return !string.IsNullOrEmpty(itemUri)
                && itemUri.StartsWith("nornenia-item://")
                && !itemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
        }
    }
}
