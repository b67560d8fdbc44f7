/*
 * Code-behind for a search form attribute control. Its two handlers pass the end of a fade-out or
 * fade-in to the display view model of the attribute bound as DataContext, by running that view
 * model's FadeOutCompletedCommand or FadeInCompletedCommand with a null parameter.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Display;
using cyroRel.Forms.Controls.List;
using cyroRel.Forms.Controls.SearchFormWizard;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.SearchForm
{
    public partial class SearchFormAttributeControl : UserControl
    {
        public SearchFormAttributeControl()
        {
            InitializeComponent();
        }

        private void FadeOut_Completed(object sender, EventArgs e)
        {
            // Nothing happens if the DataContext is not a SearchFormAttributeViewModel, its
            // DisplayVM is not a DisplayViewModelBase, or the command is null.
            var displayVM = (this.DataContext as SearchFormAttributeViewModel)?.DisplayVM as DisplayViewModelBase;
            displayVM?.FadeOutCompletedCommand?.Execute(null);
        }

        private void FadeIn_Completed(object sender, EventArgs e)
        {
            // Same null-tolerant path as FadeOut_Completed, but for the fade-in command.
            var displayVM = (this.DataContext as SearchFormAttributeViewModel)?.DisplayVM as DisplayViewModelBase;
            displayVM?.FadeInCompletedCommand?.Execute(null);
        }
    }
}
