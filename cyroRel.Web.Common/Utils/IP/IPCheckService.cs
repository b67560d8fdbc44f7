/*
 * Checks a client address against an allow list of single addresses and CIDR networks, and parses
 * addresses in the forms that forwarding headers use. IPCheckService.Contains first turns an
 * IPv4-mapped IPv6 address into IPv4. It then compares that address with each parsable single
 * entry, and after that tests each range through CIDRNotation.TryParse and CIDRNotation.Contains.
 * Entries that fail to parse are skipped, not reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace cyroRel.Web.Common.Utils.IP
{
  /// <summary>Allow-list checks of client addresses (008, 031, 065).</summary>
  public interface IIPCheckService
  {
    /// <summary>True when the address equals one of <paramref name="ips"/> or lies in one of the CIDR <paramref name="ipRanges"/>.</summary>
    bool Contains(IPAddress ip, IEnumerable<string> ips, IEnumerable<string> ipRanges);
  }

  public class IPCheckService : IIPCheckService
  {
    public bool Contains(IPAddress ip, IEnumerable<string> ips, IEnumerable<string> ipRanges)
    {
      if (ip == null)
        return false;
      var address = ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip;

      // A null list counts as empty.
      foreach (var entry in ips ?? Enumerable.Empty<string>())
      {
        if (IPAddress.TryParse(entry?.Trim(), out var allowed))
        {
          if (allowed.IsIPv4MappedToIPv6)
            allowed = allowed.MapToIPv4();
          if (allowed.Equals(address))
            return true;
        }
      }

      foreach (var range in ipRanges ?? Enumerable.Empty<string>())
      {
        if (CIDRNotation.TryParse(range, out var cidr) && cidr.Contains(address))
          return true;
      }

      return false;
    }
  }

  /// <summary>A network in CIDR notation, e.g. "10.0.0.0/8" or "fd00::/8".</summary>
  public class CIDRNotation
  {
    public CIDRNotation(IPAddress address, int maskBits)
    {
      Address = address ?? throw new ArgumentNullException(nameof(address));
      // The prefix length is bounded by the address family: 0 to 32 for IPv4, 0 to 128 for IPv6.
      int max = address.AddressFamily == AddressFamily.InterNetworkV6 ? 128 : 32;
      if (maskBits < 0 || maskBits > max)
        throw new ArgumentOutOfRangeException(nameof(maskBits));
      MaskBits = maskBits;
    }

    public IPAddress Address { get; }
    public int MaskBits { get; }

    /// <summary>Throws a <see cref="FormatException"/> for text that is no CIDR network.</summary>
    public static CIDRNotation Parse(string value)
    {
      if (!TryParse(value, out var result))
        throw new FormatException($"'{value}' is no CIDR notation");
      return result;
    }

    public static bool TryParse(string value, out CIDRNotation result)
    {
      result = null;
      if (String.IsNullOrWhiteSpace(value))
        return false;
      // Text with no slash or more than one slash gives a part count other than 2 and is rejected.
      var parts = value.Trim().Split('/');
      if (parts.Length != 2 || !IPAddress.TryParse(parts[0], out var address) || !int.TryParse(parts[1], out var bits))
        return false;
      int max = address.AddressFamily == AddressFamily.InterNetworkV6 ? 128 : 32;
      if (bits < 0 || bits > max)
        return false;
      result = new CIDRNotation(address, bits);
      return true;
    }

    public bool Contains(IPAddress ip)
    {
      if (ip == null)
        return false;
      // Mapping happens only for an IPv4 network, so an IPv6 network still sees the mapped form.
      if (ip.IsIPv4MappedToIPv6 && Address.AddressFamily == AddressFamily.InterNetwork)
        ip = ip.MapToIPv4();
      // Addresses of different families never match.
      if (ip.AddressFamily != Address.AddressFamily)
        return false;

      var network = Address.GetAddressBytes();
      var candidate = ip.GetAddressBytes();
      int bits = MaskBits;
      for (int i = 0; i < network.Length && bits > 0; i++, bits -= 8)
      {
        int mask = bits >= 8 ? 0xFF : (0xFF << (8 - bits)) & 0xFF;
        if ((network[i] & mask) != (candidate[i] & mask))
          return false;
      }
      return true;
    }
  }

  public static class IPAddressExtensions
  {
    /// <summary>
    /// Parses an address as written in forwarding headers ("1.2.3.4", "1.2.3.4:5678", "[::1]:5678");
    /// a <see cref="FormatException"/> otherwise.
    /// </summary>
    public static IPAddress ParseIp(string value)
    {
      if (value == null)
        throw new FormatException("No IP address");
      var text = value.Trim();
      if (text.StartsWith("[", StringComparison.Ordinal))
      {
        int end = text.IndexOf(']');
        if (end < 0)
          throw new FormatException($"'{value}' is no IP address");
        // "[::1]:5678" keeps "::1" and drops the port.
        text = text.Substring(1, end - 1);
      }
      else if (text.Count(c => c == ':') == 1)
      {
        text = text.Substring(0, text.IndexOf(':'));
      }
      return IPAddress.Parse(text);
    }
  }
}
