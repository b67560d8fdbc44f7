/*
 * Holds small static utilities: overlapping substring counting, certificate loading from a file or
 * from the machine store by thumbprint, and merging two dictionaries into a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace cyroRel.CloudSync
{
   public static class Helper
   {
      public static int CountString(string text, string findMe)
      {
         int count = 0;

         if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(findMe))
         {
            return 0;
         }

         int i = 0;
         while (true)
         {
            i = text.IndexOf(findMe, i, StringComparison.Ordinal);
            if (i < 0)
               break;
            count++;
            // Advancing by one rather than by findMe's length counts overlapping matches: "aaa"
            // with "aa" finds index 0, then index 1, then none, giving 2.
            i++;
         }

         return count;
      }

      public static X509Certificate2 GetCert(string thumbprintOrPath)
      {
         if (string.IsNullOrEmpty(thumbprintOrPath))
            return null;

         if (thumbprintOrPath.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
         {
            var spl = thumbprintOrPath.Substring("file://".Length).Split("?");
            if (spl.Length != 2)
               throw new ArgumentException("Cert thumbprint missing password");
            return new X509Certificate2(spl[0], spl[1]);
         }
         else
         {
            // On Windows the LocalMachine My store is searched, elsewhere the LocalMachine Root
            // store; the thumbprint match ignores case, and null is returned when nothing matches.
            var storeName = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? StoreName.My : StoreName.Root;
            using (X509Store store = new(storeName, StoreLocation.LocalMachine))
            {
               store.Open(OpenFlags.OpenExistingOnly);
               return store.Certificates
                  .OfType<X509Certificate2>()
                  .FirstOrDefault(x => x.Thumbprint.Equals(thumbprintOrPath, StringComparison.OrdinalIgnoreCase));
            }
         }
      }

      internal static Dictionary<TKey, TValue> CopyIfSet<TKey, TValue>(this Dictionary<TKey, TValue> dict, Dictionary<TKey, TValue> additional = null)
      {
         // With a null source, the additional dictionary itself is returned, not a copy.
         if (dict == null)
            return additional;

         var entries = new Dictionary<TKey, TValue>(dict);
         if (additional != null)
         {
            // Entries from additional overwrite entries with the same key copied from dict.
            foreach (var i in additional)
               entries[i.Key] = i.Value;
         }

         return entries;
      }
   }
}
