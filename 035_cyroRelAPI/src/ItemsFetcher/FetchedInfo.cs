/*
 * Holds running counts of fetched elements, documents and errors, with Elements starting at 1, and
 * formats them as localized progress text that names documents only when nonzero and errors only
 * when positive.
 */
using cyroRel.Common.Resources;

namespace cyroRel.API.ItemsFetcher
{
  public class FetchedInfo
  {
    public FetchedInfo() => Elements = 1;
    public int Elements { get; set; }
    public int Documents { get; set; }
    public int Errors { get; set; }

    public override string ToString()
    {
      string msg = (Documents != 0) ?
        string.Format(Localization.ItemsFetcher_FetchedElementsAndDocuments, Elements, Documents) :
        string.Format(Localization.ItemsFetcher_FetchedElements, Elements);

      if(Errors > 0) msg += ", " + string.Format(Localization.ItemsFetcher_FetchedErrors, Errors);
      return msg;
    }
  }
}
