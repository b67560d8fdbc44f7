/*
 * Wraps a SecuritySuggestionMatchDefinition for binding. The constructor copies its fields and
 * turns each stored pattern into a VisualSecuritySuggestionPatternDefinition, and the explicit
 * cast builds a new definition back from the current state. Matches is the only property that
 * raises change notification: replacing it notifies, and the collection itself notifies on add and
 * remove.
 */
using Nornenia.Security;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace cyroRel.Forms.Controls.Security
{
    public class VisualSecuritySuggestionMatchDefinition : BindableBase
    {
        private ObservableCollection<VisualSecuritySuggestionPatternDefinition> _matches = new ObservableCollection<VisualSecuritySuggestionPatternDefinition>();

        public Guid ID { get; set; }
        public string Name { get; set; }
        public SecuritySuggestionMatchOperand MatchOperand { get; set; }
        public string AssignedNames { get; set; }
        /// <summary>
        /// The same list instance is shared with the source definition and with the result of the
        /// cast.
        /// </summary>
        public List<AssignedRights> AssignedRights { get; set; }
        public ObservableCollection<VisualSecuritySuggestionPatternDefinition> Matches
        {
            get => _matches;
            set => SetProperty(ref _matches, value);            
        }

        public VisualSecuritySuggestionMatchDefinition(SecuritySuggestionMatchDefinition @base)
        {
            ID = @base.ID;
            Name = @base.Name;
            MatchOperand = @base.MatchOperand;
            AssignedNames = @base.AssignedNames;
            AssignedRights = @base.AssignedRights;
            Matches = VisualSecuritySuggestionPatternDefinition.AsObservable(@base.Matches);
        }

        /// <summary>
        /// Each cast creates a fresh object and rebuilds the pattern list through AsList, so it
        /// reflects the selections and values at the moment of the call.
        /// </summary>
        public static explicit operator SecuritySuggestionMatchDefinition(VisualSecuritySuggestionMatchDefinition value)
        {
            return new SecuritySuggestionMatchDefinition
            {
                ID = value.ID,
                Name = value.Name,
                MatchOperand = value.MatchOperand,
                AssignedRights = value.AssignedRights,
                Matches = VisualSecuritySuggestionPatternDefinition.AsList(value.Matches)
            };
        }
    }
}
