/*
 * Defines the pub/sub event that carries a document URI to preselect, and a view model holding the
 * grid's grouping and filtering flags. The constructor hooks the instance's own PropertyChanged
 * event, so each flag change made through its property is mirrored to the matching shared ribbon
 * toggle button.
 */
using cyroRel.API.Events;
using cyroRel.Forms.ViewModel;
using cyroRel.SharedRibbon;
using System.ComponentModel;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    public class DocumentGridAddItemUriForPreselect : MonitorPubSubEvent<string>
    {

    }

    public class DataGridFilterGroupViewModel : ViewModelBase
    {
        private bool _grouping;
        private bool _filtering;

        /// <summary>
        /// Assigning the fields directly leaves the ribbon untouched during construction.
        /// </summary>
        public DataGridFilterGroupViewModel()
        {
            PropertyChanged += DataGridFilterGroupViewModel_PropertyChanged;

            _filtering = false;
            _grouping = false;
        }

        private void DataGridFilterGroupViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "Filtering":
                    MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.Filtering, Filtering);
                    break;
                case "Grouping":
                    MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.Grouping, Grouping);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets both flags and both ribbon buttons to one state; the document grid calls
        /// SetAllTo(false) before each load.
        /// </summary>
        public void SetAllTo(bool state)
        {
            MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.Filtering, state);
            Filtering = state;

            MainViewModel.SharedRibbon.ToggleButton(RibbonToogleButtonType.Grouping, state);
            Grouping = state;
        }

        public bool Filtering 
        {
            get { return _filtering; }
            set { SetProperty(ref _filtering, value, nameof(Filtering)); }
        }

        public bool Grouping
        {
            get { return _grouping; }
            set { SetProperty(ref _grouping, value, nameof(Grouping)); }
        }

        /// <summary>
        /// Flips the flag; the PropertyChanged handler then updates the ribbon button.
        /// </summary>
        public void ToggleGrouping()
        {
            Grouping = !Grouping;
        }

        public void ToggleFiltering()
        {
            Filtering = !Filtering;
        }


    }
}
