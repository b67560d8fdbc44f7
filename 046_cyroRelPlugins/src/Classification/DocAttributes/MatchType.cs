/*
 * Names three match kinds: equals, regex and custom.
 */
namespace cyroRel.Plugins.Classification.DocAttributes
{
    public enum MatchType { equals, regex, custom }
}
