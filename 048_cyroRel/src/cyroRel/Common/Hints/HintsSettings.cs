/*
 * Concrete hints settings that can be rebuilt from the Base64 GZip JSON text made by
 * ToBase64GZipJSON, and copied with their containers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Hints
{
    public class HintsSettings : HintsSettingsBase
    {
        public HintsSettings()
            : base()
        {
            HintsByQueryType = new List<HintsBase>();
        }

        public static HintsSettings FromBase64GZipJSON(string hintsSettingsBase64GZipJSON)
        {
            if (hintsSettingsBase64GZipJSON == null || string.IsNullOrEmpty(hintsSettingsBase64GZipJSON)) return null;
            // This reverses ToBase64GZipJSON: it Base64-decodes, gunzips to UTF-8 JSON, then
            // deserialises. The cast throws if the JSON names a different settings type.
            var hintsSettingsJSON = HintsSettingsFactory.Decompress(Convert.FromBase64String(hintsSettingsBase64GZipJSON));
            return (HintsSettings)HintsSettingsFactory.FromJSON(hintsSettingsJSON);
        }

        /// <summary>
        /// Each container is copied through its own Clone, and a null list stays null.
        /// </summary>
        public HintsSettings Clone() => new HintsSettings
        {
            ResultSize = ResultSize,
            HintsByQueryType = HintsByQueryType?.CloneList((s) => s.Clone()),
        };

    }
}
