/*
 * Builds two-way lookups between field common names and nonzero localisation ids from an
 * ElementFormat. Document fields and element fields are kept in separate pairs of dictionaries.
 * The constructor seeds all four maps. Each Add overload then writes a forward entry and a reverse
 * entry to one pair, so the two halves of a pair mirror each other. The getters answer in either
 * direction and return null or 0 when nothing matches.
 */
namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Nornenia.Unify.Common;

    public class FieldToLocIdMap
    {
        private readonly Dictionary<string, int> _documentNameToLocId;
        private readonly Dictionary<string, int> _elementNameToLocId;
        private readonly Dictionary<int, string> _locIdToDocumentName;
        private readonly Dictionary<int, string> _locIdToElementName;

        public FieldToLocIdMap(ElementFormat currentEF)
        {
            if (currentEF == null)
            {
                throw new ArgumentNullException(nameof(currentEF));
            }

            // Settings with LocID 0 or no CommonName are skipped, so 0 is never a stored id.
            // ToDictionary throws ArgumentException if two kept settings share a CommonName.
            this._documentNameToLocId = currentEF.DocumentFieldViewSettings
                .Where(f => f.LocID != 0)
                .Where(f => !string.IsNullOrEmpty(f.CommonName))
                .ToDictionary(k => k.CommonName, v => v.LocID);

            // Inverting throws if two names carry the same LocID, for example names A and B both
            // with LocID 12.
            this._locIdToDocumentName = this._documentNameToLocId
                .ToDictionary(k => k.Value, v => v.Key);

            this._elementNameToLocId = currentEF.ElementFieldViewSettings
                .Where(f => f.LocID != 0)
                .Where(f => !string.IsNullOrEmpty(f.CommonName))
                .ToDictionary(k => k.CommonName, v => v.LocID);

            this._locIdToElementName = this._elementNameToLocId
                .ToDictionary(k => k.Value, v => v.Key);
        }

        /// <summary>
        /// Both reverse maps are searched, so true does not say whether a document field or an
        /// element field holds the id.
        /// </summary>
        public bool HasLocId(int locId)
        {
            return _locIdToDocumentName.ContainsKey(locId) || _locIdToElementName.ContainsKey(locId);
        }

        public void Add(DocumentFieldViewSettings setting, int locId)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            if (string.IsNullOrEmpty(setting.CommonName))
            {
                throw new ArgumentException($"Cannot add to field name {setting}", nameof(setting));
            }

            // Only ids of 1 or more may be added, although the constructor keeps any nonzero id,
            // negatives included.
            if (locId < 1)
            {
                throw new ArgumentException($"Cannot add locId={locId} to field name {setting}", nameof(locId));
            }

            if (!string.IsNullOrEmpty(setting.CommonName))
            {
                // Both Adds throw on an existing key, and the forward one runs first, so a
                // duplicate id fails after the name entry is written.
                _documentNameToLocId.Add(setting.CommonName, locId);
                _locIdToDocumentName.Add(locId, setting.CommonName);
            }
        }

        public void Add(ElementFieldViewSettings setting, int locId)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            if (string.IsNullOrEmpty(setting.CommonName))
            {
                throw new ArgumentException($"Cannot add to field name {setting}", nameof(setting));
            }

            if (locId < 1)
            {
                throw new ArgumentException($"Cannot add locId={locId} to field name {setting}", nameof(locId));
            }

            if (!string.IsNullOrEmpty(setting.CommonName))
            {
                _elementNameToLocId.Add(setting.CommonName, locId);
                _locIdToElementName.Add(locId, setting.CommonName);
            }
        }

        /// <summary>
        /// Returns null when no document field has the id, even if an element field has it.
        /// </summary>
        public string GetDocumentFieldNameOrDefault(int locId)
        {
            if (_locIdToDocumentName.TryGetValue(locId, out string field))
            {
                return field;
            }

            return default;
        }

        public string GetElementFieldNameOrDefault(int locId)
        {
            if (_locIdToElementName.TryGetValue(locId, out string field))
            {
                return field;
            }

            return default;
        }

        /// <summary>
        /// Returns 0 for an unknown name, and because 0 is never stored, 0 can only mean not found.
        /// A null field throws ArgumentNullException from the dictionary.
        /// </summary>
        public int GetDocumentLocIdOrDefault(string field)
        {
            if (_documentNameToLocId.TryGetValue(field, out int locId))
            {
                return locId;
            }

            return default;
        }

        public int GetElementLocIdOrDefault(string field)
        {
            if (_elementNameToLocId.TryGetValue(field, out int locId))
            {
                return locId;
            }

            return default;
        }
    }
}
