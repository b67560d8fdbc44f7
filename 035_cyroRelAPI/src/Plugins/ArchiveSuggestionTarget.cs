/*
 * A bindable model for one archive suggestion, holding its URI, breadcrumb, score, category,
 * reason, open state and optional tree links. ItemUri, Breadcrumb, RelativeScore and IsOpen raise
 * PropertyChanged through one shared setter, while the other properties notify nobody.
 * TargetAttributes is set only by the second constructor and stays null otherwise.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using cyroRel.Common;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    public class ArchiveSuggestionTarget: INotifyPropertyChanged
    {
        private string _itemUri;
        private BreadcrumbData _breadcrumb;
        private int _relativeScore;
        private bool _isOpen;

        /// <summary>
        /// Defaults to System unless a caller assigns another type.
        /// </summary>
        public ArchiveSuggestionTargetType TargetType { get; set; } = ArchiveSuggestionTargetType.System;

        public ArchiveSuggestionTarget()
        {
        }

        public ArchiveSuggestionTarget(IReadOnlyCollection<KeyValuePair<string, object>> targetAttributes)
        {
            TargetAttributes = targetAttributes;
        }

        public string ItemUri
        {
            get => _itemUri;
            set => SetProperty(ref _itemUri, value);
        }

        public BreadcrumbData Breadcrumb
        {
            get => _breadcrumb;
            set => SetProperty(ref _breadcrumb, value);
        }

        public string CategoryName { get; set; }

        public int RelativeScore
        {
            get => _relativeScore;
            set => SetProperty(ref _relativeScore, value);
        }

        public string Reason { get; set; }

        public bool IsOpen
        {
            get => _isOpen;
            set => SetProperty(ref _isOpen, value);
        }

        public object ChildTreeViewModel { get; set; }

        /// <summary>
        /// Uses object.Equals, so assigning an equal value, or null over null, returns false and
        /// raises no event. CallerMemberName supplies the calling property's name.
        /// </summary>
        private bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(backingField, value))
            {
                return false;
            }

            backingField = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public IReadOnlyCollection<KeyValuePair<string, object>> TargetAttributes { get; }
        
        public TreeItem TreeItem { get; set; }
        
        /// <summary>
        /// Null parts show as empty text in the interpolated string.
        /// </summary>
        public override string ToString() => $"ArchiveSuggestionTarget({CategoryName}: {this.Breadcrumb}, {ItemUri})";
    }
}
