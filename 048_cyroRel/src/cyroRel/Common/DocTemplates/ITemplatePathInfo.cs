namespace cyroRel.Common.DocTemplates
{
    /// <summary>Marker of the result kinds of DocTemplate.GetTemplatePathInfo.</summary>
    public interface ITemplatePathInfo
    {
    }
}
