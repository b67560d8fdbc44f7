/*
 * Contract for the icon helper, covering the icon list, URI lookup with fallback, source
 * classification, and the fallback URI as an object.
 */
namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public interface IDocTemplateIconBuilder
    {
        DocTemplateIconBuilder.PredefinedIcon[] PredefinedIcons { get; }

        DocTemplateIconBuilder.PredefinedIcon GetPredefinedIconOrDefault(string iconSource);

        DocTemplateIconBuilder.IconTypeValues DetectIconType(string iconSource, string fileExtension);

        object GetSystemPredefinedIconOrDefault(string iconSource);
    }
}
