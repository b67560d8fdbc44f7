/*
 * Lists repositories as integer and string pairs, and field names per repository id.
 */
namespace cyroRel.Forms.Controls.SearchFormWizard;

public interface IRepositoryInfoCache
{
    List<KeyValuePair<int, string>> GetRepositories();
    List<string> GetRepositoryFields(int repositoryId);
}
