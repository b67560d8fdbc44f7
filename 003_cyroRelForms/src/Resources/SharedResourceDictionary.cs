/*
 * Loads each resource source URI once; later dictionaries with the same source merge that first
 * instance instead of loading it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Forms.Resources
{
    /// <summary>
    /// ResourceDictionary which loads each source only once and shares it afterwards.
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        public static Dictionary<Uri, ResourceDictionary> _sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        private Uri _sourceUri;

        public SharedResourceDictionary() { }

        public new Uri Source
        {
            get { return _sourceUri; }
            set
            {
                _sourceUri = value;
                // The first dictionary given a URI loads it and registers itself in the static
                // map; later ones only merge it and leave their own base Source unset.
                if (!_sharedDictionaries.ContainsKey(value))
                {
                    base.Source = value;
                    _sharedDictionaries.Add(value, this);
                    return;
                }
                MergedDictionaries.Add(_sharedDictionaries[value]);
            }
        }
    }
}
