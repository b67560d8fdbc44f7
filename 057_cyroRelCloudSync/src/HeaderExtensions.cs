/*
 * Reads single values, with a fallback default, from HTTP header dictionaries and from Kiota
 * additional-data dictionaries.
 */
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace cyroRel.CloudSync
{
   public static class HeaderExtensions
   {
      public static TValue GetHeaderOrDefault<TValue>(this IDictionary<string, IList<TValue>> header, string name, TValue defaultValue = default(TValue))
      {
         IList<TValue> valueList = null;
         // An exact key lookup comes first, then a case-insensitive scan; a null header skips both
         // and returns the default.
         if (header != null && !header.TryGetValue(name, out valueList))
         {
            valueList = header.FirstOrDefault(kv => string.Equals(kv.Key, name, StringComparison.InvariantCultureIgnoreCase)).Value;
         }

         if (valueList == null)
         {
            return defaultValue;
         }
         else
         {
            // An empty value list also yields the default.
            return valueList.FirstOrDefault(defaultValue);
         }
      }

      public static TValue GetAdditionalDataOrDefault<TColl, TValue>(this Microsoft.Kiota.Abstractions.Serialization.IAdditionalDataHolder page, string name, TValue defaultValue = default(TValue))
      {
         // A null holder passes null on, which yields the default.
         return GetAdditionalDataOrDefault(page?.AdditionalData, name, defaultValue);
      }

      public static TValue GetAdditionalDataOrDefault<TValue>(this IDictionary<string, object> additionalData, string name, TValue defaultValue = default(TValue))
      {
         if (additionalData?.TryGetValue(name, out var value) == true)
         {
            if (value is TValue tv)
            {
               return tv;
            }
            else if (value is JsonElement je)
            {
               return JsonSerializer.Deserialize<TValue>(je);
            }
            else
            {
               return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.InvariantCulture);
            }
         }

         return defaultValue;
      }
   }
}
