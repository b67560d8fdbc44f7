using System.Text.RegularExpressions;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// The definition of a new <c>ArchiveSuggestionMatch</c>
    /// </summary>
    public class ArchiveSuggestionMatchDefinition
    {
        /// <summary>
        /// All properties keep their defaults, so Name, Breadcrumb, ItemUri and Matches stay null
        /// until they are set.
        /// </summary>
        public ArchiveSuggestionMatchDefinition()
        {
            
        }

        /// <summary>
        /// The ID of the <c>ArchiveSuggestionMatch</c>
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// The name of the <c>ArchiveSuggestionMatch</c>
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The breadcrumb of the <c>ArchiveSuggestionMatch</c>
        /// </summary>
        public string Breadcrumb { get; set; }

        /// <summary>
        /// The ItemUri of the <c>ArchiveSuggestionMatch</c>
        /// </summary>
        public string ItemUri { get; set; }

        /// <summary>
        /// The <c>ArchiveSuggestionMatchOperand</c> of the <c>ArchiveSuggestionMatch</c>
        /// </summary>
        public ArchiveSuggestionMatchOperand MatchOperand { get; set; }

        /// <summary>
        /// The list of patterns within the <c>ArchiveSuggestionMatch</c> with the definition of the name and pattern
        /// </summary>
        public List<ArchiveSuggestionPatternDefinition> Matches { get; set; }
    }

    /// <summary>
    /// The definition of a new <c>ArchiveSuggestionPatternDefinition</c>
    /// </summary>
    public class ArchiveSuggestionPatternDefinition
    {
        /// <summary>
        /// This constructor design is not recommended.
        /// The <c>ArchiveSuggestionPattern</c> may have a dictionary instead of the <c>propertyKey</c>
        /// </summary>
        [Obsolete("Might be removed in the future. Please use the constructors with parameters!")]
        public ArchiveSuggestionPatternDefinition()
        {
        }

        /// <summary>
        /// Constructor overload, that uses the same ID for the <c>ArchiveSuggestionPatternDefinition</c>
        /// as the <c>ArchiveSuggestionPattern</c>
        /// </summary>
        /// <param name="id">ID of <c>ArchiveSuggestionPattern</c></param>
        /// <param name="propertyKey">name of the <c>ArchiveSuggestionPattern</c></param>
        public ArchiveSuggestionPatternDefinition(Guid id, string propertyKey) : this(id, propertyKey, null)
        {
        }

        /// <summary>
        /// Constructor overlad, that automatically generates the ID
        /// </summary>
        /// <param name="properties">Dictionary of the <c>ArchiveSuggestionPatternDefinition</c>s and their properties</param>
        public ArchiveSuggestionPatternDefinition(string propertyKey, Dictionary<string, object> properties) : this(Guid.NewGuid(), propertyKey, properties)
        {
        }

        /// <summary>
        /// Both public overloads end up here. The string-key overload gets a fresh Guid on every
        /// call, so two definitions built from the same input differ in ID.
        /// </summary>
        private ArchiveSuggestionPatternDefinition(Guid id, string propertyKey, Dictionary<string, object> properties)
        {
            ID = id;
            MatchProperties = propertyKey;
            // With no dictionary, Pattern stays null.
            if(properties != null)
            {
                // Throws KeyNotFoundException when propertyKey is missing from the dictionary. The
                // value is escaped so it matches literally: "a.b" becomes "a\.b". A null value
                // gives an empty pattern.
                Pattern = Regex.Escape(properties[propertyKey]?.ToString() ?? "");
            }
        }

        /// <summary>
        /// The id of the <c>ArchiveSuggestionPatternDefinition</c>
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// The pattern of the <c>ArchiveSuggestionPatternDefinition</c> with a regular expression
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// The name of the <c>ArchiveSuggestionPatternDefinition</c>
        /// </summary>
        public string MatchProperties { get; set; }

        /// <summary>
        /// returns the <c>MatchProperties</c> and the <c>Pattern</c>
        /// </summary>
        public override string ToString()
        {
            // For example "Title matches a\.b"; a null Pattern prints as nothing after "matches ".
            return MatchProperties + " matches " + Pattern;
        }
    }
}
