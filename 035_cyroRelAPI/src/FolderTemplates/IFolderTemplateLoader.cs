/*
 * Declares asynchronous loading and saving of folder template lists, each keyed by a scope, and
 * the interface as a whole is marked obsolete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Plugins.CommandAction.FolderTemplates;
using Nornenia.Unify.Common.FolderTemplates;
namespace cyroRel.API.FolderTemplates
{
	/// <summary>
	/// interface to configure the folder templates
	/// </summary>
	[System.Obsolete("old FolderTemplates!")]
	public interface IFolderTemplateLoader
	{
		#region old API!
		/// <summary>
		/// This pair takes the element-scope type, and its Obsolete marks, like the others here,
		/// only warn at build time.
		/// </summary>
		[System.Obsolete("old FolderTemplates! old API!")]
		Task<List<FolderTemplate>> GetTemplates(IFolderTemplateCurrentElementScope unusedInfos);

		[System.Obsolete("old FolderTemplates! old API!")]
		Task SaveTemplates(IFolderTemplateCurrentElementScope unusedInfos, List<FolderTemplate> templates);
		#endregion

		Task<List<FolderTemplate>> GetTemplates(FolderTemplateScope scope);

		Task SaveTemplates(FolderTemplateScope scope, List<FolderTemplate> templates);
	}
}
