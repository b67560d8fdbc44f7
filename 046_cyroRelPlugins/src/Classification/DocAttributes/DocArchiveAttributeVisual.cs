/*
 * Wraps a DocArchiveAttribute as an editable, change-notifying object for WPF binding, and
 * converts whole lists between the two forms. Each property raises PropertyChanged through Prism's
 * SetProperty. Switching MatchType between custom and equals carries the chosen property over:
 * going from equals to custom writes it into Value as a {token}, and going from custom to equals
 * reads such a token back into MatchProperty. Token names come from a dictionary that the owner
 * supplies as a delegate, so every lookup sees the owner's current dictionary. ToVisual and ToBase
 * copy the six fields one by one in each direction.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Mvvm;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public class DocArchiveAttributeVisual : BindableBase
    {
        // Presentation of DocArchiveAttribute. No extender methods!!! Only general property handling
        public Guid ID { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private MatchType _matchType;
        public MatchType MatchType
        {
            get { return _matchType; }
            set { 
                var oldValue = _matchType;
                // SetProperty returns true only when the new value differs, so the token
                // carry-over in matchChanged runs on real changes and not when the same type is
                // assigned again.
                if (SetProperty(ref _matchType, value))
                    matchChanged(oldValue, value);
            }
        }
        private void matchChanged(MatchType oldValue, MatchType newValue)
        {
            switch (oldValue)
            {
                case MatchType.custom:
                    if (newValue == MatchType.equals)
                        if (!string.IsNullOrEmpty(Value))
                        {
                            // Looks for a key whose braced form equals Value. For example, Value
                            // "{Author}" with a key Author sets MatchProperty to Author, while
                            // free text or a null dictionary leaves MatchProperty unchanged.
                            var token = AvailableProperties()?.Where(a => "{" + a.Key + "}" == Value).Select(a => a.Key).FirstOrDefault();
                            if (token!=null)
                                MatchProperty = token;
                        }
                    break;
                case MatchType.equals:
                    if (newValue == MatchType.custom)
                        if (!string.IsNullOrEmpty(MatchProperty))
                            Value = "{" + MatchProperty + "}";
                    break;
            }
        }

        private string _matchProperty;
        public string MatchProperty
        {
            get { return _matchProperty; }
            set { SetProperty(ref _matchProperty, value); }
        }

        private string _pattern;
        public string Pattern
        {
            get { return _pattern; }
            set { SetProperty(ref _pattern, value); }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// The delegate is invoked on each use rather than stored as a dictionary, so a dictionary
        /// the owner replaces later is still picked up.
        /// </summary>
        private Func<Dictionary<string, string>> AvailableProperties { get; }

        public IList<string> AvailableTokens
        {
            get { return AvailableProperties().Keys.ToList(); }
        }

        public DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties)
        {
            AvailableProperties = availableProperties ?? throw new ArgumentNullException(nameof(availableProperties));
            ID = Guid.NewGuid();
        }
        
        public DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties, DocArchiveAttribute @base) : this(availableProperties)
        {
            ID = @base.ID;
            Name = @base.Name;
            // MatchType is set while MatchProperty and Value are still null, so matchChanged finds
            // nothing to carry over and the stored values below are copied unchanged.
            MatchType = @base.MatchType;
            MatchProperty = @base.MatchProperty;
            Pattern = @base.Pattern;
            Value = @base.Value;
        }

        /// <summary>
        /// The list must not be null, because the foreach throws otherwise.
        /// </summary>
        public static ObservableCollection<DocArchiveAttributeVisual> ToVisual(Func<Dictionary<string, string>> availableProperties, List<DocArchiveAttribute> @base)
        {
            var collection = new ObservableCollection<DocArchiveAttributeVisual>();
            foreach (DocArchiveAttribute doc in @base)
            {
                collection.Add(new DocArchiveAttributeVisual(availableProperties, doc));
            }
            return collection;
        }

        public static List<DocArchiveAttribute> ToBase(ObservableCollection<DocArchiveAttributeVisual> @base)
        {
            var list = new List<DocArchiveAttribute>();
            foreach (DocArchiveAttributeVisual doc in @base)
            {
                list.Add(new DocArchiveAttribute {
                    ID = doc.ID,
                    Name = doc.Name,
                    MatchType = doc.MatchType,
                    MatchProperty = doc.MatchProperty,
                    Pattern = doc.Pattern,
                    Value = doc.Value
                });
            }
            return list;
        }
    }
}
