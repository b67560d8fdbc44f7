namespace Nornenia.Unify.Common;

/// <summary>
/// Manual is 0 and therefore the default.
/// </summary>
public enum ItemLinkType
{
	Manual,
	WorkflowReport,
	Shortcut,
	// members cyroRel.Forms (003) names (DocumentDelete, FolderPasteAsLink, HierarchyDocumentVisualWithChildren, RelationGraphViewModel)
	SecureLink = 3,
	WebFolder = 4,
	Link = 6,
	Normal = 7,
	// member cyroRel.Web.EnterpriseServices (065) names (DocumentService)
	Copy = 8,
	// member cyroRel.Plugins.WPF (066) names (DocRevisioning working copy → its final document; StepAction.PublishFinalRevision; 046's copy calls it DocumentToMaster)
	DocumentFinal = 9,
}
