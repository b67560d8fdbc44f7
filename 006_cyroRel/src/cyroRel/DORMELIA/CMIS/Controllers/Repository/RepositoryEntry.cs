/*
 * Holds a repository's id, name, URL and root folder URL as a record.
 */
using cyroRel.DORMELIA.CMIS.Common;
using Nornenia;
using Nornenia.Archive;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository; 

public record RepositoryEntry(string RepositoryId, string RepositoryName, string RepositoryUrl,
	string RootFolderUrl);
