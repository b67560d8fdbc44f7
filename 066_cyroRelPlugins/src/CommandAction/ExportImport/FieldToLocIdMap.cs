/*
 * Keeps two-way lookups between field common names and nonzero LocIDs, held apart for the document
 * fields and the element fields of one ElementFormat. The constructor seeds all four dictionaries
 * from the format's field view settings. The Add overloads extend a forward map and its reverse
 * map together. The getters read either direction and return null or 0 when nothing matches.
 */
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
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

            // Settings with LocID 0 or an empty name are skipped. Two settings sharing a
            // CommonName make ToDictionary throw an ArgumentException, so names must be unique
            // within each kind.
            _documentNameToLocId = currentEF.DocumentFieldViewSettings
                .Where(f => f.LocID != 0)
                .Where(f => !string.IsNullOrEmpty(f.CommonName))
                .ToDictionary(k => k.CommonName, v => v.LocID);

            // Inverting also throws if two names share one LocID, so LocIDs must be unique among
            // the document fields and, separately, among the element fields.
            _locIdToDocumentName = _documentNameToLocId.ToDictionary(k => k.Value, v => v.Key);

            _elementNameToLocId = currentEF.ElementFieldViewSettings
                .Where(f => f.LocID != 0)
                .Where(f => !string.IsNullOrEmpty(f.CommonName))
                .ToDictionary(k => k.CommonName, v => v.LocID);

            _locIdToElementName = _elementNameToLocId.ToDictionary(k => k.Value, v => v.Key);
        }
        /// <summary>
        /// Both reverse maps are searched, because a LocID is unique only within its own kind and
        /// may appear among document and element fields alike.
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

            // Add accepts only positive LocIDs, while the constructor takes any nonzero one;
            // either way 0 is never stored, which lets the getters use it as the not-found value.
            if (locId < 1)
            {
                throw new ArgumentException($"Cannot add locId={locId} to field name {setting}", nameof(locId));
            }

            if (!string.IsNullOrEmpty(setting.CommonName))
            {
                // Dictionary.Add throws an ArgumentException if this name is already mapped, and
                // the reverse Add throws if this LocID is already mapped, among the document
                // fields.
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
                // The same rule holds for element fields: a name or LocID already present among
                // them makes Add throw.
                _elementNameToLocId.Add(setting.CommonName, locId);
                _locIdToElementName.Add(locId, setting.CommonName);
            }
        }

        public string GetDocumentFieldNameOrDefault(int locId)
        {
            if (_locIdToDocumentName.TryGetValue(locId, out var field))
            {
                return field;
            }

            return null;
        }

        public string GetElementFieldNameOrDefault(int locId)
        {
            if (_locIdToElementName.TryGetValue(locId, out var field))
            {
                return field;
            }

            return null;
        }

        /// <summary>
        /// A null field makes TryGetValue throw an ArgumentNullException rather than return 0.
        /// </summary>
        public int GetDocumentLocIdOrDefault(string field)
        {
            if (_documentNameToLocId.TryGetValue(field, out var locId))
            {
                return locId;
            }

            return 0;
        }

        public int GetElementLocIdOrDefault(string field)
        {
            if (_elementNameToLocId.TryGetValue(field, out var locId))
            {
                return locId;
            }

            return 0;
        }
    }
}
