/*
 * Holds one mail address with its role, display name and address text. Empty strings are stored as
 * null, so an empty value and a missing one compare equal. Equality and hashing go through a
 * shared SmtpAddressEqualityComparer over all three properties. Because every property is
 * settable, changing one alters the hash of an instance already stored in a set or used as a key.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
  {
  public class SmtpAddress : IEquatable<SmtpAddress>
    {
    private static readonly IEqualityComparer<SmtpAddress> _comparer = new SmtpAddressEqualityComparer();

    private string _name;
    private string _emailAddress;


    public bool Equals(SmtpAddress other) => _comparer.Equals(this, other);
    public override bool Equals(object obj) => _comparer.Equals(this, obj as SmtpAddress);
    public override int GetHashCode() => _comparer.GetHashCode(this);


    public AddressType Type { get; set; }

    public string Name
      {
      get => _name;
      set => _name = string.IsNullOrEmpty(value) ? null : value;
      }

    public string EmailAddress
      {
      get => _emailAddress;
      set => _emailAddress = string.IsNullOrEmpty(value) ? null : value;
      }

    /// <summary>
    /// True if either an address or a non-empty name is present.
    /// </summary>
    public bool HasValue => _emailAddress != null || ! string.IsNullOrEmpty(Name);
    public bool HasEmailAddress => _emailAddress != null;

    /// <summary>
    /// The name part is only included when Name is non-null. Without a name, the output has the
    /// form "Type: &lt;address&gt;".
    /// </summary>
    public override string ToString() => Name != null ? $@"{Type}: ""{Name}""<{EmailAddress}>" : $@"{Type}: <{EmailAddress}>";
    }
  }
