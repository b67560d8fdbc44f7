/*
 * Supplies a fixed list of like/hate rating pairs for a window to bind to, and an OK command that
 * closes that window. The constructor creates the command and the list, then fills the list, so
 * Ratings is populated as soon as the object exists.
 */
using Prism.Mvvm;

using System;
using System.Collections.Generic;
using System.Windows.Documents;

using cyroRel.Common.WPF;

namespace cyroRel.Forms.ViewModel
{
    public class RatingsListViewModel : ViewModelBase
    {
        private List<OneRating> _ratings;

        /// <summary>
        /// Must be assigned by the window before OK is clicked, because Button_OK_Execute calls it
        /// without a null check.
        /// </summary>
        public Action CloseWindow { get; set; }
        public DelegateCommand Button_OK { get; set; }
        public void Button_OK_Execute()
        {
            CloseWindow();
        }

        public bool Button_OK_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Read-only reference to the same list the constructor fills, so it never changes after
        /// construction.
        /// </summary>
        public List<OneRating> Ratings { get => _ratings; }

        public RatingsListViewModel()
        {
            Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
            _ratings = new List<OneRating>();

            createDummyRatings();
        }
        /// <summary>
        /// Adds four entries in a fixed order; the third and fourth set only Like, so their Hate
        /// stays null.
        /// </summary>
        public void createDummyRatings()
        {
            OneRating li1 = new OneRating();
            li1.Like = "Alex Muster";
            li1.Hate = "Jana Probe";

            OneRating li2 = new OneRating();
            li2.Like = "Lena Vogt";
            li2.Hate = "Tim Berger";

            OneRating li3 = new OneRating();
            li3.Like = "Sara Wolf";

            OneRating li4 = new OneRating();
            li4.Like = "Paul Krone";

            _ratings.Add(li1);
            _ratings.Add(li2);
            _ratings.Add(li3);
            _ratings.Add(li4);
        }
    }

    /// <summary>
    /// Plain pair of strings with no change notification, so edits after binding are not pushed to
    /// the view.
    /// </summary>
    public class OneRating
    {
        public string Like { get; set; }
        public string Hate { get; set; }
    }
}
