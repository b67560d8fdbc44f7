namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// The editor-control kind a conversion handles (ExtraAttributesDateConversion names it in its trace
/// line). The names are 046's export names of the editor controls.
/// </summary>
public enum EditorControlType
{
    Date,
}
