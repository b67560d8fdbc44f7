namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>How IStorageProvider.GetAsync looks up a template.</summary>
    public enum GetOptions
    {
        /// <summary>Tries the cultures given, in order.</summary>
        Default,
        /// <summary>Only the cultures the template is available in.</summary>
        OnlyAvailableCultures,
    }
}
