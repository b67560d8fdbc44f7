/*
 * Shows a dialog for saving a SearchQuery as a favorite. It builds a FavoriteSearchAddViewModel,
 * makes it the DataContext, and supplies two close callbacks that set DialogResult to false or
 * true before closing, so a caller of ShowDialog can tell whether the OK path ran.
 */
using cyroRel.Forms.Controls.FavoriteSearch;
using Nornenia.Unify.Common.Search;
using System;
using System.Windows;

namespace cyroRel.Forms.Controls.FavoriteSearchAdd
{
    /// <summary>
    /// Interaction logic for FavoriteSearchAddWindow.xaml
    /// </summary>
    public partial class FavoriteSearchAddWindow : CyroRelWindow
    {
        public FavoriteSearchAddWindow(SearchQuery toAddToFavorites)
        {
            InitializeComponent();

            FavoriteSearchAddViewModel FavoriteSearchAddModel = new FavoriteSearchAddViewModel(toAddToFavorites);

            DataContext = FavoriteSearchAddModel;
            // The null checks keep callbacks that are already assigned; a freshly constructed view
            // model has none, so here both are installed.
            if(FavoriteSearchAddModel.CloseWindow == null)
            {
                FavoriteSearchAddModel.CloseWindow = new Action(() =>
                {
                    DialogResult = false;
                    Close();
                });
            }
            if (FavoriteSearchAddModel.CloseWindowOK == null)
            {
                FavoriteSearchAddModel.CloseWindowOK = new Action(() =>
                {
                    DialogResult = true;
                    Close();
                });
            }
        }

        /// <summary>
        /// Activating on load brings the dialog to the foreground once it has been shown.
        /// </summary>
        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
        }
    }
}
