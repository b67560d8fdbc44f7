/*
 * Small window that jumps to an element, a kids-grid entry or a document by typed text. Each
 * factory binds the window to a pair of event-aggregator publishers: one for the jump itself and
 * one to activate the current selection. The JumpToViewModel calls these when the user confirms or
 * activates. A closing flag stops the view model's close callback from calling Close again once
 * closing has started.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Forms.Controls.ElementTree;
using cyroRel.Resources;
using Prism.Events;

namespace cyroRel.Forms.View
{
	/// <summary>
	/// Interaction logic for JumpToWindow.xaml
	/// </summary>
	public partial class JumpToWindow
    {
        /// <summary>
        /// Becomes true once the Closing event fires, and it is never reset.
        /// </summary>
        private bool _isClosing;

        public static JumpToWindow CreateForElement(string beginChars)
        {
            // The aggregator is captured once and used inside both lambdas when they run later.
            IEventAggregator eventAggregator = API.EventAggregatorService.Instance.EventAggregator;

            return new JumpToWindow(beginChars, string.Format(Localization.JumpTo_Title, Localization.WindowType_Element),
                (t) => { eventAggregator.GetEvent<JumpToNode>().Publish(t); },
                () => { eventAggregator.GetEvent<TreeActiveCurrentSelectedNode>().Publish(false); });
        }

        /// <summary>
        /// The title uses the element window type here too, and only the published events differ
        /// from CreateForElement.
        /// </summary>
        public static JumpToWindow CreateForKidsGrid(string beginChars)
        {
            IEventAggregator eventAggregator = API.EventAggregatorService.Instance.EventAggregator;

            return new JumpToWindow(beginChars, string.Format(Localization.JumpTo_Title, Localization.WindowType_Element),
                (t) => { eventAggregator.GetEvent<JumpToNodeKidsGrid>().Publish(t); },
                () => { eventAggregator.GetEvent<KidsGridActivateSelectedNode>().Publish(false); });
        }

        public static JumpToWindow CreateForDocument(string beginChars)
        {
            IEventAggregator eventAggregator = API.EventAggregatorService.Instance.EventAggregator;

            // The activate action publishes null here, while the element variants publish false.
            return new JumpToWindow(beginChars, string.Format(Localization.JumpTo_Title, Localization.WindowType_Document),
                (t) => { eventAggregator.GetEvent<JumpToDoc>().Publish(t); },
                () => { eventAggregator.GetEvent<DocumentActivateCurrentSelectedDoc>().Publish(null); });
        }

        public JumpToWindow(string beginChars, string windowTitle, ViewModel.JumpToViewModel.JumpToEnterExecuteDelegate jumpToEnterExecuteAction, Action activateAction)
		{
			this.InitializeComponent();

            // Prefills the text box with the characters typed so far, and the same text also goes
            // to the view model.
            this.jumptotextbox.Text = beginChars;
            ViewModel.JumpToViewModel viewModel = new ViewModel.JumpToViewModel(beginChars, windowTitle, this, jumpToEnterExecuteAction, activateAction);
			this.DataContext = viewModel;
			if (viewModel.CloseWindow == null)
				viewModel.CloseWindow = delegate { if (!_isClosing) this.Close(); };

            // Marks the closing state as soon as closing begins.
            this.Closing += new CancelEventHandler(this.JumpToWindow_Closing);
		}

        private void JumpToWindow_Closing(object sender, CancelEventArgs e)
        {
            this._isClosing = true;
        }
    }
}
