/*
 * Lists the culture names the host supports and derives CultureInfo objects and two-letter codes
 * from that single array.
 */
using System.Globalization;

namespace cyroRel.WF.Abstractions
{
  public static class Cultures
  {
    public static readonly string[] Supported = new[] { "en", "en-GB", "de", "bg", "hr", "cs", "fr", "it", "lt", "ru", "sk", "es", "uk", "th" };
    /// <summary>
    /// Each CultureInfo is given a GregorianCalendar, so cultures such as th, whose default
    /// calendar is Thai Buddhist, still use Gregorian dates; the Select is lazy, so every
    /// enumeration builds new objects.
    /// </summary>
    public static readonly IEnumerable<CultureInfo> SupportedInfos = Supported.Select(c => new CultureInfo(c)
    {
      DateTimeFormat = 
      {
        Calendar = new GregorianCalendar() // https://connect.microsoft.com/VisualStudio/feedback/details/349232/c-datetime-parse-fails-under-non-gregorian-locale
      }
    });
    /// <summary>
    /// Region parts are cut and duplicates removed: en and en-GB both become en, which turns 14
    /// entries into 13.
    /// </summary>
    public static readonly string[] SupportedTwoLetter = Supported.Select(x=> x.Length>2 ? x.Substring(0,2) : x).Distinct().ToArray();
  }
}
