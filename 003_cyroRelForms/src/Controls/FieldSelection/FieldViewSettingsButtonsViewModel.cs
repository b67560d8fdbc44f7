/*
 * Holds the commands and tooltips behind the up, down, add, delete and properties buttons of a
 * field settings list. The commands start null and are assigned from outside; each setter goes
 * through SetProperty so a replaced command is announced. Setting Mode picks all five tooltip
 * texts from localized resources for Document, Element or any other mode. The Raise methods let
 * the owner re-query button availability after the selection or list changes, skipping commands
 * never assigned.
 */
using cyroRel.Resources;
using System;

namespace cyroRel.Forms.Controls.FieldSelection
{
	/// <summary>
	/// View Model for FieldViewSettingsButtonsControl - Up, Down, Add, Delete and Properties Buttons
	/// </summary>
	public class FieldViewSettingsButtonsViewModel : ViewModel.ViewModelBase
	{
		// Fields
		private Common.WPF.DelegateCommand _upCommand;
		private Common.WPF.DelegateCommand _downCommand;
		private Common.WPF.DelegateCommand _addCommand;
		private Common.WPF.DelegateCommand _deleteCommand;
		private Common.WPF.DelegateCommand _propertiesCommand;
		/// <summary>
		/// Unlike the others it takes a parameter; the folder helper reads it as the field family
		/// name Text, Date or Number.
		/// </summary>
		private Common.WPF.DelegateCommand<object> _addFieldCommand;
		private string _toolTipUp;
		private string _toolTipDown;
		private string _toolTipAdd;
		private string _toolTipDelete;
		private string _toolTipProperties;
		/// <summary>
		/// Starts at -1 cast to the enum, so assigning any other mode value counts as a change and
		/// fills the tooltips.
		/// </summary>
		private FieldViewSettingsButtonsMode _mode = (FieldViewSettingsButtonsMode)(-1);


		/// <summary>
		/// Chooses the correct mode
		/// </summary>
		public FieldViewSettingsButtonsMode Mode
		{
			get { return _mode; }
			set
			{
				// Tooltips are recomputed only when SetProperty reports that the mode actually
				// changed.
				if (SetProperty(ref this._mode, value))
				{
					bool isDoc = (_mode == FieldViewSettingsButtonsMode.Document);
					bool isElement = (_mode == FieldViewSettingsButtonsMode.Element);
					// Any mode that is neither Document nor Element gets the Plugin texts.
					UpToolTip = isDoc ? Localization.FieldSelection_TT_Doc_MoveUp : isElement ? Localization.FieldSelection_TT_Ele_MoveUp : Localization.FieldSelection_TT_Plugin_MoveUp;
					DownToolTip = isDoc ? Localization.FieldSelection_TT_Doc_MoveDown : isElement ? Localization.FieldSelection_TT_Ele_MoveDown : Localization.FieldSelection_TT_Plugin_MoveDown;
					AddToolTip = isDoc ? Localization.FieldSelection_TT_Doc_Add : isElement ? Localization.FieldSelection_TT_Ele_Add : Localization.FieldSelection_TT_Plugin_Add;
					DeleteToolTip = isDoc ? Localization.FieldSelection_TT_Doc_Delete : isElement ? Localization.FieldSelection_TT_Ele_Delete : Localization.FieldSelection_TT_Plugin_Delete;
					PropertiesToolTip = isDoc ? Localization.FieldSelection_TT_Doc_Settings : isElement ? Localization.FieldSelection_TT_Ele_Settings : Localization.FieldSelection_TT_Plugin_Settings;
				}
			}
		}


		/// <summary>
		/// UpCommand
		/// </summary>
		public Common.WPF.DelegateCommand UpCommand
		{
			get { return _upCommand; }
			set { SetProperty(ref _upCommand, value); }
		}


		/// <summary>
		/// DownCommand
		/// </summary>
		public Common.WPF.DelegateCommand DownCommand
		{
			get { return _downCommand; }
			set { SetProperty(ref _downCommand, value); }
		}


		/// <summary>
		/// AddCommand
		/// </summary>
		public Common.WPF.DelegateCommand AddCommand
		{
			get { return _addCommand; }
			set { SetProperty(ref _addCommand, value); }
		}


		/// <summary>
		/// DeleteCommand
		/// </summary>
		public Common.WPF.DelegateCommand DeleteCommand
		{
			get { return _deleteCommand; }
			set { SetProperty(ref _deleteCommand, value); }
		}


		/// <summary>
		/// PropertiesCommand
		/// </summary>
		public Common.WPF.DelegateCommand PropertiesCommand
		{
			get { return _propertiesCommand; }
			set { SetProperty(ref _propertiesCommand, value); }
		}


		/// <summary>
		/// AddFieldCommand
		/// </summary>
		public Common.WPF.DelegateCommand<Object> AddFieldCommand
		{
			get { return _addFieldCommand; }
			set { SetProperty(ref _addFieldCommand, value); }
		}


		/// <summary>
		/// ToolTipUp
		/// </summary>
		public string UpToolTip
		{
			get { return _toolTipUp; }
			// Private setter: tooltips change only through Mode.
			private set { SetProperty(ref _toolTipUp, value); }
		}


		/// <summary>
		/// ToolTipDown
		/// </summary>
		public string DownToolTip
		{
			get { return _toolTipDown; }
			private set { SetProperty(ref _toolTipDown, value); }
		}


		/// <summary>
		/// ToolTipAdd
		/// </summary>
		public string AddToolTip
		{
			get { return _toolTipAdd; }
			private set { SetProperty(ref _toolTipAdd, value); }
		}


		/// <summary>
		/// ToolTipDelete
		/// </summary>
		public string DeleteToolTip
		{
			get { return _toolTipDelete; }
			private set { SetProperty(ref _toolTipDelete, value); }
		}


		/// <summary>
		/// ToolTipProperties
		/// </summary>
		public string PropertiesToolTip
		{
			get { return _toolTipProperties; }
			private set { SetProperty(ref _toolTipProperties, value); }
		}


		/// <summary>
		/// Call all CanExecuteChanged
		/// </summary>
		public void RaiseCanExecuteChangedForModifying()
		{
			// Covers every command that depends on the selection: up, down, delete and properties;
			// add is raised separately.
			RaiseCanExecuteChangedForUpDown();
			DeleteCommand?.RaiseCanExecuteChanged();
			PropertiesCommand?.RaiseCanExecuteChanged();
		}


		/// <summary>
		/// Call all CanExecuteChanged
		/// </summary>
		public void RaiseCanExecuteChangedForAdd()
		{
			AddCommand?.RaiseCanExecuteChanged();
		}


		/// <summary>
		/// Call all CanExecuteChanged
		/// </summary>
		public void RaiseCanExecuteChangedForUpDown()
		{
			UpCommand?.RaiseCanExecuteChanged();
			DownCommand?.RaiseCanExecuteChanged();
		}


		/// <summary>
		/// Constructor
		/// </summary>
		public FieldViewSettingsButtonsViewModel() { }
	}
}
