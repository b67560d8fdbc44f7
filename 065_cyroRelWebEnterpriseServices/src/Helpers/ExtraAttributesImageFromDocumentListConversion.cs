using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Web.Domain.Helpers;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageFromDocumentListEditorControl;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// ImageFromDocumentList conversion, named by ExtraAttributesFieldConversion. As the ImageFromDocumentList editor
/// control ("Renders an image in the current folder or a default image": Width, Height, Image, DefaultImage,
/// CreatePlaceholder): an image file given as value, else the default image from the plugins folder, as Base64.
/// </summary>
public class ExtraAttributesImageFromDocumentListConversion : IExtraAttributesSizeFieldConversion
{
    public ExtraAttributesImageFromDocumentListConversion(IHierarchyProvider provider, IUIStateService uiStateService, IList<ExtraAttributeDefinition> attributes,
        IExtraAttributesFieldConversionManager manager = null)
    {
    }

    private static ImageFromDocumentListEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
        => new ImageFromDocumentListEditorControl().GetConfig(attributeDefinition) as ImageFromDocumentListEditorControlConfig;

    public (int mIN, int mAX) GetSize(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        return (config?.Width ?? 0, config?.Height ?? 0);
    }

    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
    {
        if (attributeValue is string file && !string.IsNullOrEmpty(file) && File.Exists(file))
        {
            return ValueTask.FromResult<object>(Base64Image.ToString(file));
        }

        return ExtraAttributesImageBasedFolderConversion.DefaultImage(getConfig(attributeDefinition)?.DefaultImage);
    }

    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
        => ValueTask.FromResult(value);

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        return new Dictionary<string, object>
        {
            ["image"] = config?.Image,
            ["createPlaceholder"] = config?.CreatePlaceholder ?? false,
        };
    }
}
