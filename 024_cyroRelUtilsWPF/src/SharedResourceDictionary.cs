/*
 * Resource dictionary that loads each source URI only once per process. The first instance given a
 * URI loads it and registers itself in a static map. Every later instance with the same URI merges
 * that registered instance instead of parsing the file again. In design mode, the Source getter
 * reports the base value.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Utils.WPF
{
    public class SharedResourceDictionary : ResourceDictionary
    {
        // Static cache of loaded dictionaries.
        static Dictionary<Uri, ResourceDictionary> _sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();
        
        /// <summary>
        /// Local member of the source uri.
        /// </summary>
        private Uri _sourceUri;

        /// <summary>
        /// The uniform resource indicator of the resource dictionary.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(
            DesignerSerializationVisibility.Hidden)]
        public new Uri Source
        {
            get
            {
                if(IsInDesignMode)
                    return base.Source;
                return _sourceUri;
            }
            set
            {
                // Stored before any loading, so the getter returns the URI even when a cached
                // dictionary is merged and base.Source stays unset.
                _sourceUri = value;

                // A null URI is only stored; nothing is loaded or merged.
                if(value != null)
                {
                    // Locking the static map keeps two instances that set the same URI at once
                    // from both loading it.
                    lock(_sharedDictionaries)
                    {
                        if(!_sharedDictionaries.ContainsKey(value))
                        {
                            try
                            {
                                base.Source = value;
                                _sharedDictionaries.Add(value, this);
                            }
                            catch(Exception ex)
                            {
                                // Load errors are rethrown with the URI in the message, and the
                                // map gets no entry, so a later instance tries the load again.
                                throw new Exception($"Error assigning base.Source={value}", ex);
                            }
                        }
                        else
                        {
                            try
                            {
                                MergedDictionaries.Add(_sharedDictionaries[value]);
                            }
                            catch(Exception ex)
                            {
                                throw new Exception($"Error adding {_sharedDictionaries[value]} to MergedDictionaries", ex);
                            }
                        }
                    }
                }
            }
        }

        public bool IsInDesignMode
        {
            get
            {
                // Reads the default value of the designer's IsInDesignMode property, which a
                // designer host sets differently from a running application.
                return (bool)DependencyPropertyDescriptor.FromProperty(
                    DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject))
                        .Metadata.DefaultValue;
            }
        }
    }
}
