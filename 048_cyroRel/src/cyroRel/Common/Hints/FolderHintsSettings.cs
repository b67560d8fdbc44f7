/*
 * Rebuilds folder hint settings from a compact text form and deep-copies them. The text is Base64
 * that HintsSettingsFactory decompresses and then parses as JSON.
 */
using Newtonsoft.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints;

public class FolderHintsSettings : HintsSettingsBase
{
    public FolderHintsSettings()
    {
        HintsByQueryType = new List<HintsBase>();
    }

    #region Compression

    public static FolderHintsSettings FromBase64GZipJSON(string hintsSettingsBase64GZipJSON)
    {
        // Null or empty input gives null instead of an exception, while malformed Base64 makes
        // Convert.FromBase64String throw a FormatException.
        if (string.IsNullOrEmpty(hintsSettingsBase64GZipJSON)) return null;

        return (FolderHintsSettings)HintsSettingsFactory.FromJSON(HintsSettingsFactory.Decompress(Convert.FromBase64String(hintsSettingsBase64GZipJSON)));
    }

    #endregion

    public FolderHintsSettings Clone()
    {
        return new FolderHintsSettings { ResultSize = ResultSize, HintsByQueryType = HintsByQueryType?.CloneList(s => s.Clone())};
    }
}
