using System.Windows.Controls;
using System.Windows;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// Class representing the tooltip block presented for hyperlink elements.
	/// </summary>
    public class HyperlinkToolTipPresenter : Control
    {
        #region Constructor

        static HyperlinkToolTipPresenter()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkToolTipPresenter), new FrameworkPropertyMetadata(typeof(HyperlinkToolTipPresenter)));
        } 

		internal HyperlinkToolTipPresenter()
		{
			// DataContext should be this element
			this.DataContext = this;
		}

        #endregion //Constructor

        #region Properties

		#region ToolTipPrompt

		/// <summary>
		/// Returns the prompt displayed in the tooltip.
		/// </summary>
		public string ToolTipPrompt
		{
			get;
			internal set;
		}

		#endregion //ToolTipPrompt	

		#region ToolTipText

		/// <summary>
		/// Returns the text displayed in the tooltip.
		/// </summary>
		public string ToolTipText
		{
			get;
			internal set;
		}

		#endregion //ToolTipText	

        #endregion //Properties
	
    }
}
