/*
 * Holds one mail address as a type, a display name and an address, and gives it value equality
 * through SmtpAddressEqualityComparer, which both Equals overloads and GetHashCode delegate to.
 * The setters turn empty strings into null, so an empty name or address and a missing one compare
 * as equal.
 */
using System.Collections.Generic;
using Nornenia.Unify.Common;
using System;
using cyroRel.Utils;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
{
    public class SmtpAddress : IEquatable<SmtpAddress>
    {
        static readonly SmtpAddressEqualityComparer _comparer = new SmtpAddressEqualityComparer();

        public bool Equals(SmtpAddress other) => _comparer.Equals(this, other);
        public override bool Equals(object obj) => _comparer.Equals(this, obj as SmtpAddress);
        public override int GetHashCode() => _comparer.GetHashCode(this);
        string _name;
        public AddressType Type { get; set; }
        public string Name { get => _name; set => _name = string.IsNullOrEmpty(value) ? null : value; }
        string _emailAddress;
        public string EmailAddress { get => _emailAddress; set => _emailAddress = string.IsNullOrEmpty(value) ? null : value; }
        public bool HasValue => _emailAddress != null || !string.IsNullOrEmpty(Name);

        public bool HasEmailAddress => _emailAddress != null;

        /// <summary>
        /// Prints the type, then the name in quotes if present, then the address in angle brackets:
        /// a name N and an address A give {Type}: "N"&lt;A&gt;. A null address leaves the brackets
        /// empty.
        /// </summary>
        public override string ToString()
        {
            if (_name != null)
                return $"{Type}: \"{_name}\"<{_emailAddress}>";
            else 
                return $"{Type}: <{_emailAddress}>";
        }
    }

    public class SmtpAddressEqualityComparer : IEqualityComparer<SmtpAddress>
    {
        /// <summary>
        /// Two nulls are equal; otherwise Type, Name and EmailAddress must all match. Strings use
        /// ordinal, case-sensitive comparison, so addresses that differ only in letter case are
        /// different.
        /// </summary>
        public bool Equals(SmtpAddress x, SmtpAddress y)
        {
            // First handle null cases
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;

            // Compare each property using the property-wise comparison helper
            return EqualityComparer<AddressType>.Default.Equals(x.Type, y.Type) &&
                   EqualityComparer<string>.Default.Equals(x.Name, y.Name) &&
                   EqualityComparer<string>.Default.Equals(x.EmailAddress, y.EmailAddress) ;
        }

        /// <summary>
        /// Hashes the same three fields that Equals compares, keeping hashes consistent with
        /// equality. Each field is rotated by 0, 1 or 2 bits before the XOR, so the same string
        /// placed in Name or in EmailAddress contributes differently.
        /// </summary>
        public int GetHashCode(SmtpAddress obj)
        {
            if (obj == null) return 0;

            unchecked
            {
                int hash = 0;

                // Combine hash codes using the property-wise comparison helper
                hash ^= rol(safeGetHashCode(obj.Type), 0);       // First property
                hash ^= rol(safeGetHashCode(obj.Name), 1);     // Second property, shifted by 1 bit
                hash ^= rol(safeGetHashCode(obj.EmailAddress), 2); // Third property, shifted by 2 bits

                return hash;
            }
        }

        private static int safeGetHashCode(object obj)
		{
            return CommonHelper.SafeGetHashCode(obj);
        }

        private static int rol(int value, int count)
		{
            return CommonHelper.ROL(value, count);
        }
    }

}
