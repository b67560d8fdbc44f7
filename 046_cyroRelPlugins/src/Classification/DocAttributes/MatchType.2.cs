namespace cyroRel.Plugins.Classification.DocAttributes
{
    /// <summary>
    /// How a field is compared against a rule value.
    /// </summary>
    public enum MatchType
    {
        equals, // The field needs to have this exact value
        regex, // The Field needs to match a pattern
        custom // a custom evaluation
    }
}
