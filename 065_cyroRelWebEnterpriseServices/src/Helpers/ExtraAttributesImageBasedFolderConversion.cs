using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Web.Domain.Helpers;
using Nornenia.Unify.Common;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ImageBasedFolderEditorControl;

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// ImageBasedFolder conversion, named by ExtraAttributesFieldConversion. As the ImageBasedFolder editor control
/// ("Always references the existing Folder Classification Image": Width, Height, DefaultImage): the folder's own image
/// as Base64, else the default image from the plugins folder.
/// </summary>
public class ExtraAttributesImageBasedFolderConversion : IExtraAttributesSizeFieldConversion
{
    public ExtraAttributesImageBasedFolderConversion(IHierarchyProvider provider, IUIStateService uiStateService, IList<ExtraAttributeDefinition> attributes,
        IExtraAttributesFieldConversionManager manager = null)
    {
    }

    private static ImageBasedFolderEditorControlConfig getConfig(ExtraAttributeDefinition attributeDefinition)
        => new ImageBasedFolderEditorControl().GetConfig(attributeDefinition) as ImageBasedFolderEditorControlConfig;

    public (int mIN, int mAX) GetSize(ExtraAttributeDefinition attributeDefinition)
    {
        var config = getConfig(attributeDefinition);
        return (config?.Width ?? 0, config?.Height ?? 0);
    }

    public ValueTask<object> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object attributeValue, CancellationToken cancellationToken = default)
    {
        if (hierarchyItem is HierarchyElement { Image: { } image })
        {
            using var stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            return ValueTask.FromResult<object>(Base64Image.ToString(stream));
        }

        return DefaultImage(getConfig(attributeDefinition)?.DefaultImage);
    }

    /// <summary>An image editor's default image, a file in the plug-ins folder, as Base64; null when none is set or the file is missing.</summary>
    internal static ValueTask<object> DefaultImage(string defaultImage)
    {
        var path = string.IsNullOrEmpty(defaultImage) ? null : Path.Combine(Plugins.PluginsPath, defaultImage);
        return ValueTask.FromResult<object>(File.Exists(path) ? Base64Image.ToString(path) : null);
    }

    /// <summary>The image belongs to the folder, not to the attribute: the value is stored as it comes.</summary>
    public ValueTask<object> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
        => ValueTask.FromResult(value);

    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition) => null;
}
