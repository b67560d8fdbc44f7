namespace cyroRel.DORMELIA.CMIS.DB;

/// <summary>
/// The table definitions (CSDBI.cs) name the column length kinds LenType.Precision/Length/None;
/// 032's enum calls them prec/len/none. These names, in the
/// tables' own namespace, stand for 032's values.
/// </summary>
internal static class LenType
{
  public const Nornenia.DB.LenType Precision = Nornenia.DB.LenType.prec;
  public const Nornenia.DB.LenType Length = Nornenia.DB.LenType.len;
  public const Nornenia.DB.LenType None = Nornenia.DB.LenType.none;
}
