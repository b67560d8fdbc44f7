using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors.Primitives
{
	/// <summary>
	/// A control that is associated with a <see cref="MarginBase"/> instance.
	/// </summary>
	/// <remarks>
	/// This class should have the same relationship with <see cref="MarginBase"/> that <see cref="TextViewPresenter"/>
	/// has with <see cref="DocumentView"/>
	/// </remarks>
	public abstract class MarginPresenterBase : Control
	{
		#region Member Variables

		private DocumentViewBase _documentView;
		private MarginBase _marginDefinition;

		#endregion Member Variables

		#region Constructor

		/// <summary>
		/// Only code in this assembly can create a presenter. The view and margin definition are
		/// fixed for its whole lifetime.
		/// </summary>
		internal MarginPresenterBase(DocumentViewBase documentView, MarginBase marginDefinition)
		{
			// A null view fails here, before any field is set. Subclasses subscribe to the view's
			// events right after this base constructor runs.
			CoreUtilities.ValidateNotNull(documentView, "documentView");
			CoreUtilities.ValidateNotNull(this.Margin, "Margin");

			_documentView = documentView;
			_marginDefinition = marginDefinition;
		}

		#endregion Constructor	

		#region Base Class Overrides

		#region OnUnloaded

		/// <summary>
		/// Callback invoked when the presenter is being recycled as a result of the associated margin being removed from the presenter list.
		/// </summary>
		protected internal virtual void OnUnloaded()
		{
		}

		#endregion //OnUnloaded

		#endregion //Base Class Overrides

		#region Properties

		#region Public

		#region DocumentView

		/// <summary>
		/// Returns the associated editor view.
		/// </summary>
        public DocumentViewBase DocumentView
		{
			get
			{
				return _documentView;
			}
		}

		#endregion //DocumentView

		#region Internal

		/// <summary>
		/// Margin definition this presenter was created for. Read-only, so a presenter is never
		/// moved to another margin.
		/// </summary>
		internal MarginBase MarginDefinition
		{
			get
			{
				return _marginDefinition;
			}
		}

		#endregion Internal

		#endregion Public

		#endregion Properties
	}
}
