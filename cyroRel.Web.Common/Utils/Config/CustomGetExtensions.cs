using System;
using System.Collections;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace cyroRel.Web.Common.Utils.Config
{
  /// <summary>
  /// <c>section.CustomGet&lt;T&gt;()</c> (031 ConfigService for "General"): binds like Get&lt;T&gt;, but
  /// a collection that the section configures replaces the collection the type starts with
  /// instead of being appended to it (the plain binder adds configured items to default lists).
  /// Null when the section does not exist.
  /// </summary>
  public static class CustomGetExtensions
  {
    public static T CustomGet<T>(this IConfiguration section) where T : class, new()
    {
      if (section == null)
        throw new ArgumentNullException(nameof(section));
      if (section is IConfigurationSection configurationSection && !configurationSection.Exists())
        return null;

      var result = new T();
      foreach (var property in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
      {
        if (property.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
          continue;
        if (section.GetSection(property.Name).GetChildren().Any())
          property.SetValue(result, null);
      }
      section.Bind(result);
      return result;
    }
  }
}
