namespace cyroRel.Common.Templates
{
    /// <summary>
    /// Defines options for the API method "Templates_Get".
    /// </summary>
    public enum TemplateGetOptions
    {
        /// <summary>
        /// None is 0, so a default value requests no other cultures.
        /// </summary>
        None = 0,
        /// <summary>
        /// Return content for this names for other cultures.
        /// Request culture is not received.
        /// </summary>
        OtherCultures = 1,
        /// <summary>
        /// Members 035 (GetOptionsExtensions) maps the template abstractions' GetOptions to: Default
        /// tries the cultures given, OnlyAvailableCultures returns only the cultures the template exists in.
        /// </summary>
        OnlyAvailableCultures = 2
    }
}
