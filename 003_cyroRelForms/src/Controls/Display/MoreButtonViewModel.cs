/*
 * Keeps a "more" button that toggles a pop-up list of the display types allowed for one search
 * form field type, and reports which type is hovered and which is chosen. Changes to the base
 * Visible property go through TriggerVisible into VisibleEx. While the mouse is over the control,
 * the new value is held in _deferedVisibilitySet and applied only when the pop-up later closes.
 * Hover changes are delayed through one DelayedAction before HoveredDisplayType is set. A
 * selection change stops that pending hover update. After one selection is taken, further
 * selection changes are ignored until a second DelayedAction clears the flag.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Serilog;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.List;
using Nornenia.Unify.Common;
using cyroRel.Forms.Controls.MicroControls;
using cyroRel.Forms.Controls.SearchFormWizard;
using cyroRel.Forms.Controls.Display;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.Display
{
    public class MoreButtonViewModel : DisplayViewModelBase, IDisplayViewModel
    {
        public DelegateCommand MoreButtonCommand { get; set; }

        /// <summary>
        /// Backing field for PopupIsOpen, which MoreButton_Execute toggles.
        /// </summary>
        private bool _popupIsOpen;
        public bool PopupIsOpen
        {
            get { return _popupIsOpen; }
            set
            {
                // The old value is captured before SetProperty so that only a real open-to-closed
                // transition applies the deferred visibility.
                var oldValue = _popupIsOpen;
                SetProperty(ref _popupIsOpen, value);
                if (!_popupIsOpen)
                {
                    if (oldValue == true)
                    {
                        log.Debug("pop-up closing detected");
                        // Any deferred visibility is applied and then cleared, so it is used once.
                        // A close that finds nothing deferred leaves VisibleEx unchanged.
                        if (_deferedVisibilitySet != null)
                        {
                            log.Debug("deferred Visibility has Value");
                            this.VisibleEx = _deferedVisibilitySet.Value;
                        }
                        log.Debug("resetting deferred visibility");
                        _deferedVisibilitySet = null;
                    }
                }
            }
        }

        /// <summary>
        /// Null means no visibility change is waiting. TriggerVisible sets it while the mouse is
        /// over the control, and the PopupIsOpen setter consumes it.
        /// </summary>
        private System.Windows.Visibility? _deferedVisibilitySet = null;
        private System.Windows.Visibility _visibleEx;
        public System.Windows.Visibility VisibleEx
        {
            get { return _visibleEx; }
            set
            {
                log.Debug("in setter of VisibleEx");
                System.Windows.Visibility newValue;
                // Only two states are stored: Hidden and Collapsed both become Hidden, and
                // anything else becomes Visible. For example, setting Collapsed stores Hidden.
                switch (value)
                {
                    case System.Windows.Visibility.Hidden:
                    case System.Windows.Visibility.Collapsed: newValue = System.Windows.Visibility.Hidden; break;
                    default: newValue = System.Windows.Visibility.Visible; break;
                }
                SetProperty(ref _visibleEx, newValue);
            }
        }

        private MicroViewModelBase _popupViewModel;
        public MicroViewModelBase PopupViewModel
        {
            get { return _popupViewModel; }
            set { SetProperty(ref _popupViewModel, value); }
        }

        private SearchFormFieldDisplayTypeEnum? _hoveredDisplayType = null;
        public SearchFormFieldDisplayTypeEnum? HoveredDisplayType
        {
            get { return _hoveredDisplayType; }
            set { SetProperty(ref _hoveredDisplayType, value); }
        }

        private SearchFormFieldDisplayTypeEnum? _selectedDisplayType = null;
        public SearchFormFieldDisplayTypeEnum? SelectedDisplayType
        {
            get { return _selectedDisplayType; }
            set { SetProperty(ref _selectedDisplayType, value); }
        }

        private string _label = null;
        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }


        /// <summary>
        /// While true, selection changes from the pop-up list are ignored. _reenableSelectedChanged
        /// sets it back to false.
        /// </summary>
        private bool _selectedChangedDisabled = false;
        private DelayedAction _reenableSelectedChanged = null;

        private DelayedAction _setHoveredDisplayType = null;

        public MoreButtonViewModel(SearchFormFieldTypeEnum fieldType)
        {
            MoreButtonCommand = new DelegateCommand(MoreButton_Execute, MoreButton_CanExecute);
            // The base Visible and VisibleEx both start Hidden before the handler is attached, so
            // the initial assignment does not go through TriggerVisible.
            Visible = System.Windows.Visibility.Hidden;
            this.VisibleEx = System.Windows.Visibility.Hidden;
            OnPropertyChanged(() => Visible, TriggerVisible);

            // *** create viewmodel for contained List Control
            var typeList = SearchFormFieldTypeEnumHelper.DisplayTypeFromType(fieldType);
            // Each allowed display type becomes a MicroItem that pairs its localized text with the
            // enum value. The handlers below cast that value back to
            // SearchFormFieldDisplayTypeEnum.
            ListViewModel lVM = ListViewModel.FromIEnumerable(typeList, val =>
            new MicroItem(cyroRel.Common.WPF.Localizations.ValueFromSearchFormFieldDisplayTypeEnum(val), val), ListViewModelMode.AutoSelectNone, SearchFormFieldDisplayTypeEnum.List);
            this.PopupViewModel = lVM;
            this.Label = Localization.SearchFormField_MoreButton;
            // Reads the list's current MouseOverItem when the delay has run out, not when it was
            // triggered. Leaving all items sets HoveredDisplayType to null.
            _setHoveredDisplayType = new DelayedAction(() =>
            {
                var hoveredValue = lVM.MouseOverItem as MicroItem;
                if (hoveredValue != null)
                    this.HoveredDisplayType = (SearchFormFieldDisplayTypeEnum)hoveredValue.Value;
                else
                    this.HoveredDisplayType = null;
            }, 150);
            // Every change of the hovered item only triggers the delayed update.
            // HoveredDisplayType is written inside _setHoveredDisplayType.
            lVM.OnPropertyChanged(() => lVM.MouseOverItem, (mouseOverItem) =>
            {
                _setHoveredDisplayType.Trigger();
            });
            _reenableSelectedChanged = new DelayedAction(() =>
            {
                _selectedChangedDisabled = false;
            }, 1000);
            lVM.OnPropertyChanged(() => lVM.SelectedDDItem, (selectedItem) =>
            {
                // Stopping the pending hover update first prevents it from firing after a
                // selection has been made.
                _setHoveredDisplayType.Stop();
                if (!_selectedChangedDisabled)
                {
                    // The flag is set before the type check, so a selection change to something
                    // that is not a MicroItem, such as null, also blocks further changes until the
                    // re-enable action runs.
                    _selectedChangedDisabled = true;
                    if (selectedItem is MicroItem selectedMicroItem)
                    {
                        // With two selection changes in quick succession, only the first reaches
                        // SelectedDisplayType; the second arrives while the flag is still set.
                        this.SelectedDisplayType = (SearchFormFieldDisplayTypeEnum)selectedMicroItem.Value;
                    }
                    _reenableSelectedChanged.Trigger();
                }
            });
        }

        private bool MoreButton_CanExecute()
        {
            return true;
        }

        private static readonly Serilog.ILogger log = Serilog.Log.ForContext<MoreButtonViewModel>();
        /// <summary>
        /// The command always runs (MoreButton_CanExecute returns true) and flips the pop-up
        /// between open and closed.
        /// </summary>
        private void MoreButton_Execute()
        {
            PopupIsOpen = !PopupIsOpen;
        }

        /// <summary>
        /// Handler for changes of the base Visible property; obj is the new Visibility. It is
        /// applied at once or deferred until the pop-up closes, depending on _isMouseOver.
        /// </summary>
        private void TriggerVisible(object obj)
        {
            log.Information("TriggerVisible called");
            var val = (System.Windows.Visibility)obj;
            if (_isMouseOver)
            {
                log.Debug("mouseover true, setting defered vis");
                _deferedVisibilitySet = val;
            }
            else
            {
                log.Debug("mouseover not true, setting visibility directly");
                this.VisibleEx = val;
            }
        }

    }
}
