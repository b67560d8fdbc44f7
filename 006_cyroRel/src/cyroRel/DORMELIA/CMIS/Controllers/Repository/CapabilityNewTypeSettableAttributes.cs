#pragma warning disable CS1591

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository
{
    public record CapabilityNewTypeSettableAttributes
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CapabilityNewTypeSettableAttributes()
        {
            this.LocalName = true;
            this.LocalNamespace = true;
            this.DisplayName = true;
            this.Description = true;
            this.Creatable = true;
        }

        /// <summary>
        /// Is id setable?
        /// </summary>
        public bool Id { get; set; }
        /// <summary>
        /// Is localName setable?
        /// </summary>
        public bool LocalName { get; set; }
        /// <summary>
        /// Is localNamespace setable?
        /// </summary>
        public bool LocalNamespace { get; set; }
        /// <summary>
        /// Is displayName setable?
        /// </summary>
        public bool DisplayName { get; set; }
        /// <summary>
        /// Is queryName setable?
        /// </summary>
        public bool QueryName { get; set; }
        /// <summary>
        /// Is description setable?
        /// </summary>
        public bool Description { get; set; }
        /// <summary>
        /// Is creatable setable?
        /// </summary>
        public bool Creatable { get; set; }
        /// <summary>
        /// Is fileable setable?
        /// </summary>
        public bool Fileable { get; set; }
        /// <summary>
        /// Is queryable setable?
        /// </summary>
        public bool Queryable { get; set; }
        /// <summary>
        /// Is fulltextIndexed setable?
        /// </summary>
        public bool FulltextIndexed { get; set; }
        /// <summary>
        /// Is includedInSupertypeQuery setable?
        /// </summary>
        public bool IncludedInSupertypeQuery { get; set; }
        /// <summary>
        /// Is controllablePolicy setable?
        /// </summary>
        public bool ControllablePolicy { get; set; }
        /// <summary>
        /// Is controllableACL setable?
        /// </summary>
        public bool ControllableACL { get; set; }
    }
}
#pragma warning restore CS1591
