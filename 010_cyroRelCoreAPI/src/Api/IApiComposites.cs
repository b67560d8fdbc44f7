using cyroRel.Core.API.Client;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICalendarsApi : ICalendarsApiSync, ICalendarsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ICustomApi : ICustomApiSync, ICustomApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocsApi : IDocsApiSync, IDocsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFeedsApi : IFeedsApiSync, IFeedsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface INotesApi : INotesApiSync, INotesApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApi : IRemindersApiSync, IRemindersApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRightsApi : IRightsApiSync, IRightsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISearchApi : ISearchApiSync, ISearchApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISettingsApi : ISettingsApiSync, ISettingsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISharesApi : ISharesApiSync, ISharesApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ITemplatesApi : ITemplatesApiSync, ITemplatesApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApi : IUsersApiSync, IUsersApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ILinksApi : ILinksApiSync, ILinksApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFormatsApi : IFormatsApiSync, IFormatsApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints (only the asynchronous interface was generated)
    /// </summary>
    public interface IFoldersApi : IFoldersApiAsync
    {
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IGroupsApi : IApiAccessor
    {
    }

    /// <summary>
    /// Operations of this group are declared on the class only.
    /// </summary>
    public interface ILinksApiAsync : IApiAccessor
    {
    }

    /// <summary>
    /// Operations of this group are declared on the class only.
    /// </summary>
    public interface IFormatsApiSync : IApiAccessor
    {
    }

    /// <summary>
    /// Operations of this group are declared on the class only.
    /// </summary>
    public interface IFormatsApiAsync : IApiAccessor
    {
    }

}
