using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Serilog.Core;
using Serilog.Events;

namespace Serilog.Enrichers
{
  /// <summary>
  /// Adds the signed-in user of the current request as "UserName" to every log event (031 Program
  /// registers it and its output template shows {UserName}). Events outside a request, or of an
  /// anonymous one, get no property.
  /// </summary>
  public class UserInfoEnricher : ILogEventEnricher
  {
    public const string PropertyName = "UserName";
    private readonly IHttpContextAccessor httpContextAccessor;

    public UserInfoEnricher(IHttpContextAccessor httpContextAccessor)
    {
      this.httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
    }

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
      var user = httpContextAccessor.HttpContext?.User;
      if (user?.Identity?.IsAuthenticated != true)
        return;

      var name = user.Identity.Name
        ?? user.Claims.FirstOrDefault(c => c.Type == "name" || c.Type == "preferred_username" || c.Type == "sub")?.Value;
      if (!string.IsNullOrEmpty(name))
        logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(PropertyName, name));
    }
  }
}
