/*
 * Backs a wizard where the user picks a search attribute and edits its captions. The constructor
 * creates the Save and Close commands and loads the attribute list. It blocks until that query
 * finishes. Choosing an attribute through SelectedAttribute reloads AttributeCaptions. Save is
 * enabled only while every caption has text. Save and Close hand their work to actions the view
 * assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Nornenia.API;
using cyroRel.Forms.ViewModel;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using cyroRel.Forms.Controls.Search.SearchFormWizard;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// SearchForm attribute wizard view model.
    /// </summary>
    public class SearchFormAttributeWizardViewModel : ViewModelBase
    {
        public DelegateCommand<object> Save { get; set; }
        /// <summary>
        /// Assigned by the view; DoSave does nothing while this is null.
        /// </summary>
        public Action Save_Click_CodeBehind { get; set; }
        public DelegateCommand<object> Close { get; set; }
        public Action Close_Click_CodeBehind { get; set; }

        public List<SearchFormDetailSectionViewModel> SearchFormControls { get; set; }

        public SearchFormAttributeWizardViewModel ViewModel
        {
            get { return this; }
        }

        public List<AttributeNameViewModel> Attributes { get; set; }
        private AttributeNameViewModel _selectedAttribute;
        public AttributeNameViewModel SelectedAttribute
        {
            get { return _selectedAttribute; }
            set { 
                _selectedAttribute = value;
                // Every assignment reloads the captions, even when the same attribute is set
                // again.
                UpdateCaptions();
            }
        }
            
        private List<AttributeCaptionViewModel> _attributeCaption;
        public List<AttributeCaptionViewModel> AttributeCaptions
        {
            get { return _attributeCaption; }

            set
            {
                SetProperty(ref _attributeCaption, value);
            }
        }

        public SearchFormAttributeWizardViewModel()
        {
            Save = new DelegateCommand<object>(DoSave, CanDoSave);
            Close = new DelegateCommand<object>(DoClose, CanDoClose);
            SearchFormControls = new List<SearchFormDetailSectionViewModel>();

            GetAttributes();
        }

        /// <summary>
        /// Aktualisiert die Captions zum ausgewählten Attribut
        /// </summary>
        private void UpdateCaptions()
        {
            if (SelectedAttribute == null)
            {
                AttributeCaptions = null;
                return;
            }

            // An attribute that is not in Attributes is rejected. Setting SelectedAttribute to
            // null re-enters this method through the setter, which clears the captions.
            if (!Attributes.Any(a => a == SelectedAttribute))
            {
                SelectedAttribute = null;
                return;
            }

            AttributeCaptions = AttributeCaptionHelper.GetCaptions(SelectedAttribute.Name);
            // A single stored caption with no text is filled with defaults: the attribute's name,
            // its description and the client culture.
            if (AttributeCaptions.Count == 1)
            {
                if (string.IsNullOrEmpty(AttributeCaptions[0].Caption))
                {
                    AttributeCaptions[0].AttributeName = SelectedAttribute.Name;
                    AttributeCaptions[0].Caption = SelectedAttribute.Description;
                    AttributeCaptions[0].Culture = Nornenia.Client.Environment.ClientInformation.Culture;
                }
            }

            // An empty result gets one blank caption so there is a row to edit. Save then stays
            // disabled until that caption has text.
            if (!AttributeCaptions.Any())
                AttributeCaptions.Add(new AttributeCaptionViewModel());
        }

        private bool CanDoSave(object obj)
        {
            // Null captions, meaning no attribute is selected, or any empty caption disables Save.
            return AttributeCaptions != null && AttributeCaptions.All(a => !string.IsNullOrEmpty(a.Caption));
        }

        private void DoSave(object obj)
        {
            if (Save_Click_CodeBehind != null)
            {
                Save_Click_CodeBehind();

                // The dictionary reload is started without awaiting it, and only after the
                // code-behind has run.
                if (!SearchscopeDictionaryProvider.Instance.AreResourcesAvailable) {
                    SearchscopeDictionaryProvider.Instance.ReloadSearchscopeDictionaryAsync();
                }
            }
        }

        private bool CanDoClose(object obj)
        {
            return true;
        }

        private void DoClose(object obj)
        {
            if (Close_Click_CodeBehind != null)
            {
                Close_Click_CodeBehind();
            }
        }

        /// <summary>
        /// Runs from the constructor, so creating the view model waits on the attribute query.
        /// </summary>
        private void GetAttributes()
        {
            Attributes = SearchscopeDictionaryProvider.Instance.GetAllSearchscopeDictionaryAttributeAsync().ContinueWith(t =>
            {
                if (t.IsCompleted && t.Exception == null)
                {
                    // Runtime-only and hidden attributes are dropped first, then Extension and
                    // Grouping types, then standard properties.
                    var availableAttributes = t.Result
                        .Where(a => !a.RuntimeOnly && a.Visibility != AttributeVisibility.Hidden
                        );

                    var avTypes = availableAttributes.Where(a => a.Type != Nornenia.API.Base.AttributeType.Extension && a.Type != Nornenia.API.Base.AttributeType.Grouping );

                    // Falls Attribut als "Standard" Attribut abgespeichert ist werden diese hier gefiltert (z.B. "BKey")
                    System.Collections.Generic.List<SearchscopeDictionaryAttributeDTO> avTypesFiltererd = avTypes.ToList();
                    avTypesFiltererd = avTypesFiltererd.Where(i => !i.IsStandardProperty).ToList();

                    // UniqueName is passed for both constructor arguments.
                    return avTypesFiltererd.Select(a => new AttributeNameViewModel(a.UniqueName, a.UniqueName)).ToList();
                }
                else
                {
                    // A faulted or cancelled query rethrows its error here instead of returning a
                    // list.
                    t.GetAwaiter().GetResult();
                    return null;
                }

            }).Result;
            // Sorted by Name with the default string comparer. If the load failed, the query's
            // error has already been thrown by .Result above.
            Attributes.Sort((x, y) => Comparer<string>.Default.Compare(x.Name, y.Name));
        }
    }
}
