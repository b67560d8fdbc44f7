/*
 * Holds the outcome of a folder template query: a status, the templates if any, and clipping
 * details that each pair a property name with its original value.
 */
using System.Runtime.Serialization;
using cyroRel.Utils;

namespace cyroRel.Common.FolderTemplates;

[DataContract]
public class FolderTemplateResult
{
    [DataMember]
    public FolderTemplateResultStatus Status { get; set; }

    [DataMember]
    public List<FolderTemplate>? Templates { get; set; }

    [DataMember]
    public List<ClippingDetails>? ClippingInfo { get; set; }

    public override string ToString()
    {
        return $"{nameof(FolderTemplateResult)}({Status.FormatValue()}, {TemplatesCount.FormatValue()} templates)";
    }

    /// <summary>
    /// Null, not zero, when Templates is null.
    /// </summary>
    int? TemplatesCount => Templates?.Count;
}

[DataContract]
public class ClippingDetails
{
    [DataMember] public string? Property { get; set; }
    [DataMember] public string? Original { get; set; }
    public override string ToString() => $"{nameof(ClippingDetails)}({Property.FormatValue()}={Original.FormatValue()})";
}
