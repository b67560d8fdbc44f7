/*
 * Keeps a lock-guarded record of the item URIs already placed, keyed so that URIs differing only
 * in their link id count as the same item. Each key maps to a stored URI. Adding or checking a URI
 * whose non-zero link id differs from the stored one replaces the stored URI. GetItemOriginal
 * returns whatever URI is currently stored for the key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Nornenia.Unify.CommonItemURI;

#nullable enable

namespace cyroRel.Forms.Controls.Related.Utils {
    public class UsedItemUriChecker : IUsedItemUriChecker, IDisposable {
        /// <summary>
        /// The key is the URI's string form with LinkId set to 0. The value is a URI as it was
        /// passed in. Every access locks on this dictionary.
        /// </summary>
        readonly Dictionary<string, ItemURI> _usedItemUris = new Dictionary<string, ItemURI>();

        public UsedItemUriChecker() {
        }

        public void Clear() {
            lock (_usedItemUris) {
                _usedItemUris.Clear();
            }
        }

        public void Dispose() {
            Clear();
        }

        /// <summary>
        /// Null is ignored. For a key that already exists, only the conditional replacement below
        /// can change the stored URI.
        /// </summary>
        public void AddItemUri(ItemURI documentItemURIorShortcut) {
            KeyValuePair<string, ItemURI>? cleaned = removeLinkId(documentItemURIorShortcut);
            if (cleaned == null) {
                return;
            }

            lock (_usedItemUris) {
                if (_usedItemUris.ContainsKey(cleaned.Value.Key)) {
                    nonSynced_updateAlreadyUsedItemUris(cleaned.Value);
                    return;
                }

                _usedItemUris[cleaned.Value.Key] = cleaned.Value.Value;
            }
        }

        /// <summary>
        /// This is a query, but when the key exists it can still replace the stored URI, as
        /// AddItemUri does.
        /// </summary>
        public bool WasItemUriAlreadyAdded(ItemURI documentItemURIorShortcut) {
            KeyValuePair<string, ItemURI>? cleaned = removeLinkId(documentItemURIorShortcut);
            if (cleaned == null) {
                return false;
            }

            lock (_usedItemUris) {
                bool result = _usedItemUris.ContainsKey(cleaned.Value.Key);
                if (result) {
                    nonSynced_updateAlreadyUsedItemUris(cleaned.Value);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the stored URI for the key, or the input unchanged when nothing is stored or the
        /// input is null.
        /// </summary>
        public ItemURI GetItemOriginal(ItemURI documentItemURIorShortcut) {
            KeyValuePair<string, ItemURI>? cleaned = removeLinkId(documentItemURIorShortcut);
            if (cleaned == null) {
                return documentItemURIorShortcut;
            }

            lock (_usedItemUris) {
                if (_usedItemUris.TryGetValue(cleaned.Value.Key, out ItemURI foundItem)) {
                    return foundItem;
                }
            }

            return documentItemURIorShortcut;
        }

        /// <summary>
        /// Callers must already hold the lock. The stored URI is replaced only when the incoming
        /// link id is non-zero, the stored URI has an Eid, and the link ids differ. For example, if
        /// the stored id is 5 and the incoming id is 7, the incoming URI is stored.
        /// </summary>
        private bool nonSynced_updateAlreadyUsedItemUris(KeyValuePair<string, ItemURI> cleaned) {
            if (cleaned.Value.EidLink != null &&
                cleaned.Value.EidLink.LinkId != 0 &&
                _usedItemUris.TryGetValue(cleaned.Key, out ItemURI existingItemUri) &&
                existingItemUri.HasEid &&
                existingItemUri.EidLink.LinkId != cleaned.Value.EidLink.LinkId
            ) {
                _usedItemUris[cleaned.Key] = cleaned.Value;
                return true;
            }

            return false;
        }

        [return: NotNullIfNotNull("documentItemURIorShortcut")]
        static KeyValuePair<string, ItemURI>? removeLinkId(ItemURI? documentItemURIorShortcut) {
            if (documentItemURIorShortcut == null) {
                return null;
            }

            ItemURI.LinkDocEntry? linkDocEntry = documentItemURIorShortcut.EidLink;
            if (linkDocEntry == null) {
                return new KeyValuePair<string, ItemURI>(documentItemURIorShortcut, documentItemURIorShortcut);
            }

            if (linkDocEntry.LinkId == 0) {
                return new KeyValuePair<string, ItemURI>(documentItemURIorShortcut, documentItemURIorShortcut);
            }

            return new KeyValuePair<string, ItemURI>(new ItemURI(documentItemURIorShortcut) {
                EidLink = {
                    LinkId = 0
                }
            }, documentItemURIorShortcut);
        }
    }
}
