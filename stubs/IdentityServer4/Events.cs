// Stand-in for IdentityServer4 4.x (not served by any registry): the events 008 raises.
using System;

namespace IdentityServer4.Events
{
    public enum EventTypes { Success = 1, Failure = 2, Information = 3, Error = 4 }

    public static class EventCategories
    {
        public const string Authentication = "Authentication";
    }

    /// <summary>
    /// Unlike IdentityServer4's Event, this base class has no activity id, process id or local and
    /// remote IP address properties to be filled before the event is raised.
    /// </summary>
    public abstract class Event
    {
        protected Event(string category, string name, EventTypes type, int id, string message = null)
        {
            Category = category; Name = name; EventType = type; Id = id; Message = message;
        }
        public string Category { get; set; }
        public string Name { get; set; }
        public EventTypes EventType { get; set; }
        public int Id { get; set; }
        public string Message { get; set; }
        public DateTime TimeStamp { get; set; }
        public override string ToString() => System.Text.Json.JsonSerializer.Serialize(this, GetType());
    }

    public class UserLoginSuccessEvent : Event
    {
        public UserLoginSuccessEvent(string provider, string providerUserId, string subjectId, string name, bool interactive = true, string clientId = null)
            : this()
        {
            Provider = provider; ProviderUserId = providerUserId; SubjectId = subjectId; DisplayName = name; ClientId = clientId;
            Endpoint = interactive ? "UI" : "Token";
        }

        public UserLoginSuccessEvent(string username, string subjectId, string name, bool interactive = true, string clientId = null)
            : this()
        {
            Username = username; SubjectId = subjectId; DisplayName = name; ClientId = clientId;
            Endpoint = interactive ? "UI" : "Token";
        }

        protected UserLoginSuccessEvent() : base(EventCategories.Authentication, "User Login Success", EventTypes.Success, 1000) { }

        public string Username { get; set; }
        public string Provider { get; set; }
        public string ProviderUserId { get; set; }
        public string SubjectId { get; set; }
        public string DisplayName { get; set; }
        public string Endpoint { get; set; }
        public string ClientId { get; set; }
    }

    public class UserLoginFailureEvent : Event
    {
        public UserLoginFailureEvent(string username, string error, bool interactive = true, string clientId = null)
            : base(EventCategories.Authentication, "User Login Failure", EventTypes.Failure, 1001, error)
        {
            Username = username; ClientId = clientId; Endpoint = interactive ? "UI" : "Token";
        }
        public string Username { get; set; }
        public string Endpoint { get; set; }
        public string ClientId { get; set; }
    }

    public class UserLogoutSuccessEvent : Event
    {
        public UserLogoutSuccessEvent(string subjectId, string name)
            : base(EventCategories.Authentication, "User Logout Success", EventTypes.Success, 1002)
        {
            SubjectId = subjectId; DisplayName = name;
        }
        public string SubjectId { get; set; }
        public string DisplayName { get; set; }
    }
}
