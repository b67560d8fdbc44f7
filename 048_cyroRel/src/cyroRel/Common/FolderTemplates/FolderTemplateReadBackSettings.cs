using System.Runtime.Serialization;

namespace cyroRel.Common.FolderTemplates
{
    /// <summary>
    /// Defines the reload mode for a folder template.
    /// </summary>
    /// <remarks>
    /// This enum defines different modes in which a folder template can be read back.
    /// It is used by the FolderTemplateReadBack.UpdateFolderTemplate method to determine the type of update to perform.
    /// </remarks>
    [DataContract]
    public enum FolderTemplateReadBackSettings
    {
        /// <summary>
        /// Reload everything.
        /// </summary>
        [EnumMember]
        Everything,
        /// <summary>
        /// Reload metadata and custom field values.
        /// </summary>
        [EnumMember]
        Metadata,
        /// <summary>
        /// Only load folders.
        /// </summary>
        [EnumMember]
        Short,
        [EnumMember]
        None,
        // members cyroRel.Plugins.WPF (066) names (ManageTemplatesWindow, SaveCommandAction)
        [EnumMember]
        DirectChildrenOnly = 4,
        [EnumMember]
        NecessaryDataWithoutElementStructure = 5,
        [EnumMember]
        ClippingInformation = 6,
        // member cyroRel.Web.EnterpriseServices (065) names (FolderTemplatesPluginHelper.GetTemplates: ids and display data only)
        [EnumMember]
        OnlyIDAndVisual = 7,
    }
}
