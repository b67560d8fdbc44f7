/*
 * Implements the up, down, add-field, delete and properties command handlers of the base command
 * class for the element field view settings held by an IFieldSelectionViewModel_Folder. Every
 * handler reads and writes the selection and the observable collection through that view model, so
 * these commands and the view model share one list and one selected item. Each change calls
 * SetHasChanged, and moves re-raise CanExecuteChanged on the lazily built buttons view model so up
 * and down availability follows the new position. Adding takes the lowest-numbered free Text, Date
 * or Number slot from the selected element format's settings, and deleting clears a field's
 * visibility bits and restores its default name.
 */
using cyroRel.Resources;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServices = cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.FieldSelection
{
	/// <summary>
	/// View Model - Commands Helper for Folder View
	/// </summary>
	public class FieldSelectionViewModel_FolderCommandsHelper : FieldSelectionViewModel_CommandsBase
	{

		// Fields -----------------------------------------------------------------------------
		private FieldViewSettingsButtonsViewModel _fieldViewSettingsButtonsViewModel;


		// Constructors -----------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="viewModel"></param>
		public FieldSelectionViewModel_FolderCommandsHelper(IFieldSelectionViewModel_Folder viewModel) : base(viewModel)
		{
			// Stored with the folder-specific interface type so members such as AddSettings,
			// ShowModifyFieldWindow and InitializeGridCollections are reachable here.
			ViewModel = viewModel;
		}


		// Properties -------------------------------------------------------------------------
		/// <summary>
		/// ViewModel
		/// </summary>
		private IFieldSelectionViewModel_Folder ViewModel { get; }


		/// <summary>
		/// FieldViewSettingsButtonsViewModel
		/// </summary>
		public override FieldViewSettingsButtonsViewModel FieldViewSettingsButtonsViewModel
		{
			// Built once on first access in Element mode and cached, so the RaiseCanExecuteChanged
			// calls below always reach the same instance.
			get { return _fieldViewSettingsButtonsViewModel ?? (_fieldViewSettingsButtonsViewModel = BuildFieldViewSettingsButtonsViewModel(FieldViewSettingsButtonsMode.Element)); }
		}


		/// <summary>
		/// DropDownsEnabled
		/// </summary>
		protected bool DropDownsEnabled
		{
			set { this.ViewModel.DropDownsEnabled = value; }
		}


		/// <summary>
		/// SelectedFieldViewSetting
		/// </summary>
		protected ElementFieldViewSettingsVisual SelectedFieldViewSetting
		{
			// Not cached: every access goes to the view model, so reads and writes here stay in
			// step with its selection and collection.
			get { return this.ViewModel.SelectedElementFieldViewSetting; }
			set { this.ViewModel.SelectedElementFieldViewSetting = value; }
		}

		/// <summary>
		/// FieldViewSettingsCollection
		/// </summary>
		protected System.Collections.ObjectModel.ObservableCollection<ElementFieldViewSettingsVisual> FieldViewSettingsCollection
		{
			get { return this.ViewModel.ElementFieldViewSettingsCollection; }
		}



		// Methods -----------------------------------------------
		/// <summary>
		/// Can Execute for Up Command
		/// </summary>
		/// <returns></returns>
		protected override bool upCommand_CanExecute()
		{
			// Up is allowed only with a selection that is not first: index 0 gives false, index 2
			// gives true.
			if (SelectedFieldViewSetting != null && FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting) != 0)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Executed for Up Command
		/// </summary>
		protected override void upCommand_Execute()
		{
			// The selected setting's Order is read before the swap because it is overwritten
			// below.
			FieldViewSettings setting = SelectedFieldViewSetting.Setting;
			int newOrderValue1 = setting.Order;

			int indexFrom = FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting);
			int indexTo = indexFrom - 1;

			// The neighbour just above: for indexFrom 3 this is index 2.
			FieldViewSettings settingUp = (FieldViewSettingsCollection.ElementAt(indexTo).Setting);
			int newOrderValue2 = settingUp.Order;

			// Move reorders the visible list, then the Order values are swapped so stored order
			// matches it. Example: selected at index 3 with Order 7, neighbour with Order 5;
			// afterwards the selected setting has 5 and the neighbour 7.
			FieldViewSettingsCollection.Move(indexFrom, indexTo);

			// Order
			setting.Order = newOrderValue2;
			settingUp.Order = newOrderValue1;

			SetHasChanged();
			// The position changed, so up and down availability must be queried again.
			this.FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForUpDown();
		}



		/// <summary>
		/// Can Execute for Down Command
		/// </summary>
		/// <returns></returns>
		protected override bool downCommand_CanExecute()
		{
			// Down is allowed only when the selected item has a successor: with 3 items, index 1
			// gives 2 < 3, true, while index 2 gives 3 < 3, false.
			if (SelectedFieldViewSetting != null && FieldViewSettingsCollection.Count > 1 && FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting) + 1 < FieldViewSettingsCollection.Count)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Executed for Down Command
		/// </summary>
		protected override void downCommand_Execute()
		{
			FieldViewSettings setting = SelectedFieldViewSetting.Setting;
			int newOrderValue1 = setting.Order;

			int indexFrom = FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting);
			int indexTo = indexFrom + 1;

			// The neighbour just below, whose Order is exchanged with the selected one exactly as
			// in the up command.
			FieldViewSettings settingDown = (FieldViewSettingsCollection.ElementAt(indexTo).Setting);
			int newOrderValue2 = settingDown.Order;

			FieldViewSettingsCollection.Move(indexFrom, indexTo);

			// Order
			setting.Order = newOrderValue2;
			settingDown.Order = newOrderValue1;

			SetHasChanged();
			this.FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForUpDown();
		}



		/// <summary>
		/// Can Execute for AddField Command
		/// </summary>
		/// <returns></returns>
		protected override bool addFieldCommand_CanExecute(object param)
		{
			// The parameter is the field family name; null, empty or any name other than Text,
			// Date or Number disables adding.
			string fieldPrefix = param as string;
			if (string.IsNullOrEmpty(fieldPrefix))
			{
				return false;
			}

			switch (fieldPrefix)
			{
				case "Text":
					// Each family is capped by counting shown fields whose Field name starts with
					// the prefix: 15 Text, 10 Date, 15 Number. With 14 Text fields shown one more
					// may be added; with 15 it may not.
					if (this.FieldViewSettingsCollection.Count(x => x.Field.ToString().StartsWith("Text")) < 15)
					{
						return true;
					}
					break;
				case "Date":
					if (this.FieldViewSettingsCollection.Count(x => x.Field.ToString().StartsWith("Date")) < 10)
					{
						return true;
					}
					break;
				case "Number":
					if (this.FieldViewSettingsCollection.Count(x => x.Field.ToString().StartsWith("Number")) < 15)
					{
						return true;
					}
					break;
			}

			return false;
		}


		/// <summary>
		/// Executed for AddField Command
		/// </summary>
		protected override void addFieldCommand_Execute(object param)
		{
			string fieldPrefix = param as string;
			if (string.IsNullOrEmpty(fieldPrefix))
			{ return; }

			ElementFieldViewSettings freeSetting = null;
			// Candidate slots come from the selected element format; the shown collection only
			// tells which slots are already taken.
			List<ElementFieldViewSettings> settings = this.SelectedElementFormat.ElementFieldViewSettings;


			/// TEXT
			if (fieldPrefix == "Text")
			{
				// Scans Text1 to Text15 in order and takes the first name not shown, so gaps are
				// filled first: with Text1 and Text3 shown, Text2 is picked.
				for (int i = 1; i <= 15; i++)
				{
					// Is the seek setting already in use
					if (!this.FieldViewSettingsCollection.Any(x => x.Field.ToString().Equals("Text" + i.ToString())))
					{
						// First throws when the format has no setting of that name, so every slot
						// name reached by the scan must exist in the format's settings.
						freeSetting = settings.First(x => x.Field.ToString().Equals("Text" + i.ToString()));
						if (freeSetting != null) { break; }
					}
				}
			}


			/// DATE
			if (fieldPrefix == "Date")
			{
				// Same scan over Date1 to Date10.
				for (int i = 1; i <= 10; i++)
				{
					// Is the seek setting already in use
					if (!this.FieldViewSettingsCollection.Any(x => x.Field.ToString().Equals("Date" + i.ToString())))
					{
						freeSetting = settings.First(x => x.Field.ToString().Equals("Date" + i.ToString()));
						if (freeSetting != null) { break; }
					}
				}
			}


			/// NUMBER
			if (fieldPrefix == "Number")
			{
				// Same scan over Number1 to Number15.
				for (int i = 1; i <= 15; i++)
				{
					// Is the seek setting already in use
					if (!this.FieldViewSettingsCollection.Any(x => x.Field.ToString().Equals("Number" + i.ToString())))
					{
						freeSetting = settings.First(x => x.Field.ToString().Equals("Number" + i.ToString()));
						if (freeSetting != null) { break; }
					}
				}
			}


			// When every slot of the family is taken, nothing is added and nothing is marked
			// changed.
			if (freeSetting != null)
			{
				this.SetHasChanged();
				// Visibility is reset to its default before the setting is passed to AddSettings.
				freeSetting.SetDefaultVisibility();
				this.ViewModel.AddSettings(freeSetting);
			}
		}



		/// <summary>
		/// Can Execute for Delete Command
		/// </summary>
		/// <returns></returns>
		protected override bool deleteCommand_CanExecute()
		{
			if (this.SelectedFieldViewSetting != null)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Executes for DeleteCommand
		/// </summary>
		protected override void deleteCommand_Execute()
		{
			ElementFieldViewSettingsVisual viewSettings = this.SelectedFieldViewSetting;
			// Nothing changes unless the user confirms the yes/no question, whose text includes
			// the field's common name.
			if (Common.WPF.CommonServices.CommonService.MessageBoxHelper.QueryYesNo(string.Format(Localization.FieldSelection_Question_DeleteElementField, viewSettings.CommonName)))
			{
				// Visibility
				viewSettings.ElementSetting.SetVisibility(viewSettings.ElementSetting.GetVisibility() & ~VisibilityMaskBuilder.Build(viewSettings.ElementSetting).Value);

				// CommonName
				viewSettings.Setting.CommonName = DefaultElementFormat.ElementFieldViewSettings.First(x => x.Field == viewSettings.Field).CommonName;

				// System fields stay required; every other field loses the required flag.
				if (viewSettings.Setting.SystemField)
				{ viewSettings.Setting.IsRequired = true; }
				else
				{ viewSettings.Setting.IsRequired = false; }
				this.FieldViewSettingsCollection.Remove(viewSettings);

				// After removal the first remaining item becomes selected, or null when the list
				// is empty, which makes delete and properties CanExecute return false.
				var nextSetting = this.FieldViewSettingsCollection.FirstOrDefault();
				if (nextSetting != null)
				{
					this.SelectedFieldViewSetting = nextSetting;
				}
				else
				{
					this.SelectedFieldViewSetting = null;
				}
				SetHasChanged();
			}
		}



		/// <summary>
		/// Can Execute for Properties Command
		/// </summary>
		/// <returns></returns>
		protected override bool propertiesCommand_CanExecute()
		{
			if (this.SelectedFieldViewSetting != null)
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Executes for PropertiesCommand
		/// </summary>
		protected override void propertiesCommand_Execute()
		{
			// Modify settings
			ModifyFieldWindow modifyFieldWindow = this.ViewModel.ShowModifyFieldWindow(this.SelectedFieldViewSetting.ElementSetting);
			// Only a dialog closed with true that also reports a change is applied; otherwise
			// nothing is touched.
			if (modifyFieldWindow.ShowDialog() == true && modifyFieldWindow.HasChanged)
			{
				SetHasChanged();
				DropDownsEnabled = false;
				// The edited format from the window replaces the selected element format, and the
				// caption is flagged dirty only when the caption itself changed.
				this.SelectedElementFormat = modifyFieldWindow.ChangedFormat;
				if (modifyFieldWindow.HasChangedCaption) { SetCaptionIsDirty(); }

				// Reload the setting view
				Helper.CurrentDispatcher.Invoke(new Action(() =>
				{
					// The collections are rebuilt through the dispatcher after the format swap so
					// they reflect the new format.
					this.ViewModel.InitializeGridCollections();
				}));
			}
		}
	}
}
