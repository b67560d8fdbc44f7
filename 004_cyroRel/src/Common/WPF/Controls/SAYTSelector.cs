/*
 * Implements type-to-select for a ListBox: typed characters build a name prefix, and after a pause
 * the selection jumps to the next item whose name starts with it. Keystrokes accumulate in
 * PreNameFilter. A 0.1-second timer publishes the prefix as NameFilter, and a 0.5-second timer
 * then picks the item and clears both strings. Each keystroke restarts the first timer and stops
 * the second, so quick typing keeps extending the prefix. GetItemNames supplies name and index
 * pairs at the moment of selection.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace cyroRel.Common.WPF.Controls
{
    public class SAYTSelector : Utils.ViewModelBase
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<SAYTSelector>();
        public SAYTSelector(ListBox listView, Func<(string name, int index)[]> getItemNames)
        {
            ListView = listView ??
                throw new ArgumentNullException(nameof(listView));

            GetItemNames = getItemNames ??
                throw new ArgumentNullException(nameof(getItemNames));
        }

        /// <summary>
        /// Prefix typed so far but not yet published; null when no search is in progress.
        /// </summary>
        private string PreNameFilter { get; set; } = null;
        private string _nameFilter = null;
        /// <summary>
        /// Published prefix, raised through SetProperty; set 0.1 s after the last keystroke and
        /// reset to null when the search ends.
        /// </summary>
        public string NameFilter
        {
            get => _nameFilter;
            set => SetProperty(ref _nameFilter, value);
        }

        private ListBox ListView { get; }
        private Func<(string name, int index)[]> GetItemNames { get; }

        /// <summary>
        /// Both timers are created on the first non-empty input and reused afterwards.
        /// </summary>
        private DispatcherTimer _updateNameFilterTrigger = null;
        private DispatcherTimer _clearNameFilterTrigger = null;

        /// <summary>
        /// CallerMemberName fills in the caller's name, which is used only in the log entry.
        /// </summary>
        private void StopClearNameFilterTrigger([System.Runtime.CompilerServices.CallerMemberName]string method = null)
        {
            if (_clearNameFilterTrigger?.IsEnabled == true)
            {
                _log.Debug("{Method}.StopClearNameFilterTrigger: Stopping ClearNameFilterTrigger", method);
                _clearNameFilterTrigger.Stop();
            }
        }

        private void StopUpdateNameFilterTrigger([System.Runtime.CompilerServices.CallerMemberName] string method = null)
        {
            if (_updateNameFilterTrigger?.IsEnabled == true)
            {
                _log.Debug("{Method}.StopClearNameFilterTrigger: Stopping UpdateNameFilterTrigger", method);
                _updateNameFilterTrigger.Stop();
            }
        }

        /// <summary>
        /// Appends the typed text to the pending prefix and marks the event handled, so the text
        /// input does not go on to the ListBox's own handling.
        /// </summary>
        public void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            _log.Debug("OnPreviewTextInput: PreNameFilter='{PreNameFilter}' + e.Text='{Text}'", PreNameFilter, e.Text);

            RunUpdateNameFilter(PreNameFilter + e.Text);

            e.Handled = true;
        }

        /// <summary>
        /// Stopping both timers first makes this a restart: the 0.1-second wait begins again from
        /// this keystroke and any pending clear is cancelled. Null or empty input ends the search
        /// at once instead.
        /// </summary>
        private void RunUpdateNameFilter(string nameFilter = null)
        {
            StopUpdateNameFilterTrigger();
            StopClearNameFilterTrigger();

            if (string.IsNullOrEmpty(nameFilter))
            {
                _log.Debug("RunUpdateNameFilter: Reset!");
                OnClearNameFilterTrigger(null, EventArgs.Empty);
                return;
            }
            _log.Debug("RunUpdateNameFilter: Reset PreNameFilter = '{NameFilter}'", nameFilter);
            PreNameFilter = nameFilter;

            if (_updateNameFilterTrigger == null)
            {
                _log.Debug("new RunUpdateNameFilter!");
                _updateNameFilterTrigger = new DispatcherTimer();
                _updateNameFilterTrigger.Tick += OnUpdateNameFilterTrigger;
                _updateNameFilterTrigger.Interval = TimeSpan.FromSeconds(0.1d);
            }

            if (_clearNameFilterTrigger == null)
            {
                _log.Debug("new ClearNameFilter!");
                _clearNameFilterTrigger = new DispatcherTimer();
                _clearNameFilterTrigger.Tick += OnClearNameFilterTrigger;
                _clearNameFilterTrigger.Interval = TimeSpan.FromSeconds(0.5d);
            }

            _log.Debug("UpdateNameFilter: Starting UpdateNameFilterTrigger");
            _updateNameFilterTrigger.Start();
        }

        /// <summary>
        /// Publishes the prefix and starts the 0.5-second clear timer; a keystroke during that time
        /// cancels it and extends the prefix.
        /// </summary>
        private void OnUpdateNameFilterTrigger(object sender, EventArgs e)
        {
            StopUpdateNameFilterTrigger();
            StopClearNameFilterTrigger();

            _log.Debug("OnUpdateNameFilterTrigger: NameFilter = PreNameFilter ('{PreNameFilter}')", PreNameFilter);
            NameFilter = PreNameFilter;

            _log.Debug("OnUpdateNameFilterTrigger: Starting ClearNameFilterTrigger");
            _clearNameFilterTrigger?.Start();
        }

        /// <summary>
        /// Ends a search by selecting the match for the current NameFilter, resetting both
        /// prefixes, re-applying the item view and scrolling the selection into view.
        /// </summary>
        private void OnClearNameFilterTrigger(object sender, EventArgs e)
        {
            StopClearNameFilterTrigger();
            SelectNextItem();

            _log.Debug("OnClearNameFilterTrigger: NameFilter = PreNameFilter = null and Refresh!");
            NameFilter = PreNameFilter = null;
            ListView.Items.Refresh();
            ListView.ScrollIntoView(ListView.SelectedItem);
        }

        /// <summary>
        /// Searches after the current selection first, then from the start, so typing the same
        /// prefix again cycles through matches. Matching is a case-insensitive prefix test in the
        /// current culture, and a null filter matches every name. Example: with names Apple,
        /// Avocado, Banana, Apple selected and filter "a", Avocado is selected; with Avocado
        /// selected, the search wraps to Apple. No match leaves the selection unchanged.
        /// </summary>
        private void SelectNextItem()
        {
            var filter = NameFilter;
            var itemNames = GetItemNames();

            var selectedIndex = ListView.SelectedIndex;
            _log.Debug("OnUpdateNameFilterTrigger: selectedIndex = {SelectedIndex}", selectedIndex);

            if (selectedIndex >= 0)
            {
                // Skip counts positions in the returned array, while the new selection uses each
                // pair's index field.
                var item = System.Linq.Enumerable.Skip(itemNames, selectedIndex + 1).
                    FirstOrDefault(a => a.name.StartsWith(filter ?? "", StringComparison.CurrentCultureIgnoreCase));
                // A default tuple from FirstOrDefault has a null name, which means no match.
                if (item.name != null)
                {
                    ListView.SelectedIndex = item.index;
                    return;
                }
            }

            {
                var item = System.Linq.Enumerable.FirstOrDefault(itemNames, a => a.name.StartsWith(filter ?? "", StringComparison.CurrentCultureIgnoreCase));
                if (item.name != null)
                {
                    ListView.SelectedIndex = item.index;
                    return;
                }
            }
        }
    }
}
