using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace cyroRel.Utils.WPF
{
    /// <summary>
    /// Loads each Source URI once per process. Later instances with the same URI merge the cached
    /// dictionary instead of loading it again.
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Internal cache of loaded dictionaries
        /// </summary>
        static Dictionary<Uri, ResourceDictionary> _sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        private Uri _sourceUri;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Uri Source
        {
            get
            {
                // At runtime returns _sourceUri, because base.Source is set only on the first
                // instance for a URI.
                return IsInDesignMode
                    ? base.Source
                    : _sourceUri;
            }
            set
            {
                // Stored before loading, so the getter reports the value even if loading throws.
                _sourceUri = value;
                lock (_sharedDictionaries)
                {// If the dictionary is not yet loaded, load it by setting the source of the base class
                    // The lock makes check-and-add atomic, so concurrent setters with the same URI
                    // load it only once.
                    if (!_sharedDictionaries.ContainsKey(value))
                    {
                        try
                        {
                            // This line will do the actual loading
                            base.Source = value;
                            // Add it to the cache
                            _sharedDictionaries.Add(value, this);
                        }
                        catch (System.Exception ex)
                        {
                            throw new System.Exception($"Error assigning base.Source={value}", ex);
                        }
                    }
                    else
                    {// The dictionary is already in the cache, just take it from there
                        try
                        {
                            // The cached dictionary becomes a merged child. Its content is not
                            // copied.
                            MergedDictionaries.Add(_sharedDictionaries[value]);
                        }
                        catch (System.Exception ex)
                        {
                            throw new System.Exception($"Error adding {_sharedDictionaries[value]} to MergedDictionaries", ex);
                        }
                    }
                }
            }
        }

        public bool IsInDesignMode
        {
            get
            {
                // Reads the default value of the design-mode property metadata. Outside a designer
                // this is false.
                var prop = DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty,
                    typeof(DependencyObject));
                return (bool) prop.Metadata.DefaultValue;
            }
        }
    }
}
