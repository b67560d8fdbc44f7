namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Values are grouped by range: 1 to 8 are specific errors, 100 to 103 are argument and access
/// errors, and 200 and up are runtime errors.
/// </summary>
public enum CmisErrorType
{
    // generic errors
    [System.Obsolete(">This marks the empty value and should not be used")]
    unknown = 0,

	constraint = 1,

	contentAlreadyExists = 2,

	filterNotValid = 3,

	nameConstraintViolation = 4,

	storage = 5,

	streamNotSupported = 6,

	updateConﬂict = 7,

	versioning = 8,

	invalidArgument = 100,

	notSupported = 101,

	objectNotFound = 102,

	permissionDenied = 103,

	runtime = 200,
	// non-standard CMIS errors for our purposes
	InvalidConfiguration = 201,
	// used by RepositoryApi.Data (unknown property) and RepositoryDatabaseFactory (repository not usable)
	propertyNotDefined = 202,
	serviceUnavailable = 203,
}
