/*
 * Compares SmtpAddress values on Type, Name and EmailAddress with the default comparers, so the
 * string fields match case-sensitively. Two nulls are equal, and a null never equals a non-null.
 * The hash is computed null-safely: each field's hash is passed through CommonHelper.ROL with its
 * own count (0, 1 or 2), and the results are XORed together.
 */
using System;
using System.Collections.Generic;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
  {
  public class SmtpAddressEqualityComparer : IEqualityComparer<SmtpAddress>
    {
    public bool Equals(SmtpAddress x, SmtpAddress y)
      {
      if(x == null && y == null)
        return true;

      if(x == null || y == null)
        return false;

      return EqualityComparer<AddressType>.Default.Equals(x.Type, y.Type)
             && EqualityComparer<string>.Default.Equals(x.Name, y.Name)
             && EqualityComparer<string>.Default.Equals(x.EmailAddress, y.EmailAddress);
      }

    public int GetHashCode(SmtpAddress obj)
      {
      if(obj == null)
        return 0;

      int       result = 0;

      // Giving each field its own count means equal hashes in two fields are not simply XORed
      // together unchanged.
      result ^= rol(safeGetHashCode(obj.Type               ), 0);
      result ^= rol(safeGetHashCode(obj.Name               ), 1);
      result ^= rol(safeGetHashCode(obj.EmailAddress       ), 2);
      return result;

      }


    private static int safeGetHashCode(object obj) => CommonHelper.SafeGetHashCode(obj);
    private static int rol(int value, int count) => CommonHelper.ROL(value, count);
    }
  }
