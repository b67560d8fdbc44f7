/*
 * Connects the buttons of a field-settings list (up, down, add, delete, properties and add-field)
 * to commands that edit a shared view model. The abstract base builds the buttons view model with
 * one DelegateCommand per button. It reaches the view model only through its interface: the
 * default and selected element formats and the HasChanged and CaptionIsDirty flags. The document
 * helper builds its buttons lazily in Document mode and runs each command against the view model's
 * observable collection of visual settings and its selected item. Each command that edits the list
 * or a field sets HasChanged and HasChangedDocumentField on the view model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Forms.Controls.FieldSelection;

/// <summary>
/// Holds the view model and leaves the can-execute and execute logic of each button to subclasses,
/// except Add, which is handled here.
/// </summary>
public abstract class FieldSelectionViewModel_CommandsBase
{
	private readonly IFieldSelectionViewModel_Common _viewModel;

	public abstract FieldViewSettingsButtonsViewModel FieldViewSettingsButtonsViewModel { get; }

	protected ElementFormat DefaultElementFormat => _viewModel.DefaultElementFormat;

	protected ElementFormat SelectedElementFormat
	{
		get
		{
			return _viewModel.SelectedElementFormat;
		}
		set
		{
			_viewModel.SelectedElementFormat = value;
		}
	}

	protected void SetHasChanged()
	{
		_viewModel.HasChanged = true;
	}

	protected void SetCaptionIsDirty()
	{
		_viewModel.CaptionIsDirty = true;
	}

	protected FieldSelectionViewModel_CommandsBase(IFieldSelectionViewModel_Common viewModel)
	{
		_viewModel = viewModel;
	}

	/// <summary>
	/// Each call creates new command instances, so callers should keep the result; the document
	/// helper caches it in a field.
	/// </summary>
	protected FieldViewSettingsButtonsViewModel BuildFieldViewSettingsButtonsViewModel(FieldViewSettingsButtonsMode mode)
	{
		return new FieldViewSettingsButtonsViewModel
		{
			Mode = mode,
			UpCommand = new DelegateCommand(upCommand_Execute, upCommand_CanExecute),
			DownCommand = new DelegateCommand(downCommand_Execute, downCommand_CanExecute),
			AddCommand = new DelegateCommand(addCommand_Execute, addCommand_CanExecute),
			DeleteCommand = new DelegateCommand(deleteCommand_Execute, deleteCommand_CanExecute),
			PropertiesCommand = new DelegateCommand(propertiesCommand_Execute, propertiesCommand_CanExecute),
			AddFieldCommand = new DelegateCommand<object>(addFieldCommand_Execute, addFieldCommand_CanExecute)
		};
	}

	protected abstract bool upCommand_CanExecute();

	protected abstract void upCommand_Execute();

	protected abstract bool downCommand_CanExecute();

	protected abstract void downCommand_Execute();

	protected abstract bool deleteCommand_CanExecute();

	protected abstract void deleteCommand_Execute();

	protected abstract bool propertiesCommand_CanExecute();

	protected abstract void propertiesCommand_Execute();

	protected abstract bool addFieldCommand_CanExecute(object param);

	protected abstract void addFieldCommand_Execute(object param);

	private bool addCommand_CanExecute()
	{
		return true;
	}

	/// <summary>
	/// Add is always enabled and only raises CanExecuteChanged for the add buttons, which
	/// re-evaluates the add-field commands.
	/// </summary>
	private void addCommand_Execute()
	{
		FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForAdd();
	}
}
public class FieldSelectionViewModel_DocumentCommandsHelper : FieldSelectionViewModel_CommandsBase
{
	private FieldViewSettingsButtonsViewModel? _fieldViewSettingsButtonsViewModel1;

	private IFieldSelectionViewModel_Document ViewModel { get; }

	/// <summary>
	/// Built on first access and then reused, so every command raises notifications on the same
	/// buttons instance.
	/// </summary>
	public override FieldViewSettingsButtonsViewModel FieldViewSettingsButtonsViewModel => _fieldViewSettingsButtonsViewModel1 ?? (_fieldViewSettingsButtonsViewModel1 = BuildFieldViewSettingsButtonsViewModel(FieldViewSettingsButtonsMode.Document));

	protected DocumentFieldViewSettingsVisual? SelectedFieldViewSetting
	{
		get
		{
			return ViewModel.SelectedDocumentFieldViewSetting;
		}
		set
		{
			ViewModel.SelectedDocumentFieldViewSetting = value;
		}
	}

	protected ObservableCollection<DocumentFieldViewSettingsVisual> FieldViewSettingsCollection => ViewModel.DocumentFieldViewSettingsCollection;

	public FieldSelectionViewModel_DocumentCommandsHelper(IFieldSelectionViewModel_Document viewModel)
		: base(viewModel)
	{
		ViewModel = viewModel;
	}

	protected override bool upCommand_CanExecute()
	{
		// Disabled when nothing is selected or the selection is already at index 0.
		if (SelectedFieldViewSetting != null && FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting) != 0)
		{
			return true;
		}
		return false;
	}

	protected override void upCommand_Execute()
	{
		// Moves the item up one place and swaps its Order with the neighbour's rather than
		// renumbering. For example, if the selection is at index 2 with Order 30 and its neighbour
		// is at index 1 with Order 20, afterwards the selection sits at index 1 with Order 20 and
		// the neighbour has Order 30.
		FieldViewSettings setting = SelectedFieldViewSetting.Setting;
		int selectedOrder = setting.Order;
		int selectedIndex = FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting);
		int index = selectedIndex - 1;
		FieldViewSettings neighbourSetting = FieldViewSettingsCollection.ElementAt(index).Setting;
		int neighbourOrder = neighbourSetting.Order;
		FieldViewSettingsCollection.Move(selectedIndex, index);
		setting.Order = neighbourOrder;
		neighbourSetting.Order = selectedOrder;
		SetHasChanged();
		ViewModel.HasChangedDocumentField = true;
		// The new position may be at an edge, so the up and down buttons must re-check whether
		// they are enabled.
		FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForUpDown();
	}

	protected override bool downCommand_CanExecute()
	{
		// Enabled only if an item follows the selection; for example, with Count 3 and the
		// selection at index 2, 3 < 3 is false.
		if (SelectedFieldViewSetting != null && FieldViewSettingsCollection.Count > 1 && FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting) + 1 < FieldViewSettingsCollection.Count)
		{
			return true;
		}
		return false;
	}

	protected override void downCommand_Execute()
	{
		// Mirrors the up command with the neighbour at index + 1, swapping the Order values the
		// same way.
		FieldViewSettings setting = SelectedFieldViewSetting.Setting;
		int selectedOrder = setting.Order;
		int selectedIndex = FieldViewSettingsCollection.IndexOf(SelectedFieldViewSetting);
		int index = selectedIndex + 1;
		FieldViewSettings neighbourSetting = FieldViewSettingsCollection.ElementAt(index).Setting;
		int neighbourOrder = neighbourSetting.Order;
		FieldViewSettingsCollection.Move(selectedIndex, index);
		setting.Order = neighbourOrder;
		neighbourSetting.Order = selectedOrder;
		SetHasChanged();
		ViewModel.HasChangedDocumentField = true;
		FieldViewSettingsButtonsViewModel.RaiseCanExecuteChangedForUpDown();
	}

	protected override bool addFieldCommand_CanExecute(object param)
	{
		// The parameter is the field type string sent by the button; a value that is not a string,
		// or an unknown type, disables the command.
		if (!(param is string fieldType))
		{
			return false;
		}
		switch (fieldType)
		{
		case "Text":
			// Each type has a cap counted by field-name prefix: 15 Text, 10 Date and 15 Number
			// fields.
			if (FieldViewSettingsCollection.Count(delegate(DocumentFieldViewSettingsVisual x)
			{
				DocumentField field = x.Field;
				return field.ToString().StartsWith("Text");
			}) < 15)
			{
				return true;
			}
			break;
		case "Date":
			if (FieldViewSettingsCollection.Count(delegate(DocumentFieldViewSettingsVisual x)
			{
				DocumentField field = x.Field;
				return field.ToString().StartsWith("Date");
			}) < 10)
			{
				return true;
			}
			break;
		case "Number":
			if (FieldViewSettingsCollection.Count(delegate(DocumentFieldViewSettingsVisual x)
			{
				DocumentField field = x.Field;
				return field.ToString().StartsWith("Number");
			}) < 15)
			{
				return true;
			}
			break;
		}
		return false;
	}

	protected override void addFieldCommand_Execute(object param)
	{
		if (!(param is string fieldType))
		{
			return;
		}
		DocumentFieldViewSettings addedSetting = null;
		List<DocumentFieldViewSettings> formatFieldSettings = SelectedElementFormat.DocumentFieldViewSettings;
		int i;
		switch (fieldType)
		{
		case "Text":
		{
			// Looks for the lowest-numbered slot missing from the collection and takes its setting
			// from the selected element format; with Text1 and Text2 present, Text3 is chosen.
			for (i = 1; i <= 15; i++)
			{
				if (!FieldViewSettingsCollection.Any((DocumentFieldViewSettingsVisual x) => x.Field.ToString().Equals("Text" + i)))
				{
					addedSetting = formatFieldSettings.First((DocumentFieldViewSettings x) => x.Field.ToString().Equals("Text" + i));
					if (addedSetting != null)
					{
						break;
					}
				}
			}
			break;
		}
		case "Date":
		{
			for (i = 1; i <= 10; i++)
			{
				if (!FieldViewSettingsCollection.Any((DocumentFieldViewSettingsVisual x) => x.Field.ToString().Equals("Date" + i)))
				{
					addedSetting = formatFieldSettings.First((DocumentFieldViewSettings x) => x.Field.ToString().Equals("Date" + i));
					if (addedSetting != null)
					{
						break;
					}
				}
			}
			break;
		}
		case "Number":
		{
			for (i = 1; i <= 15; i++)
			{
				if (!FieldViewSettingsCollection.Any((DocumentFieldViewSettingsVisual x) => x.Field.ToString().Equals("Number" + i)))
				{
					addedSetting = formatFieldSettings.First((DocumentFieldViewSettings x) => x.Field.ToString().Equals("Number" + i));
					if (addedSetting != null)
					{
						break;
					}
				}
			}
			break;
		}
		}
		// If no slot was found, nothing changes and no flags are set.
		if (addedSetting != null)
		{
			SetHasChanged();
			ViewModel.HasChangedDocumentField = true;
			// Default visibility is applied before the setting is added; the visual returned by
			// AddSettings becomes the new selection.
			addedSetting.SetDefaultVisibility();
			SelectedFieldViewSetting = ViewModel.AddSettings(addedSetting);
		}
	}

	protected override bool deleteCommand_CanExecute()
	{
		if (SelectedFieldViewSetting != null)
		{
			return true;
		}
		return false;
	}

	protected override void deleteCommand_Execute()
	{
		DocumentFieldViewSettingsVisual viewSettings = SelectedFieldViewSetting;
		// Asks for confirmation and names the field by its common name; answering no leaves
		// everything unchanged.
		if (viewSettings != null && CommonService.MessageBoxHelper.QueryYesNo(string.Format(Localization.FieldSelection_Question_DeleteDocumentField, viewSettings.CommonName)))
		{
			// Clears only the bits of the mask built for this setting and keeps the rest; for
			// example, visibility 0b111 with mask 0b010 becomes 0b101.
			viewSettings.DocumentSetting.SetVisibility(viewSettings.DocumentSetting.GetVisibility() & (~VisibilityMaskBuilder.Build(viewSettings.DocumentSetting).Value));
			// Restores the common name from the default format's setting for the same field, then
			// sets IsRequired to match SystemField.
			viewSettings.Setting.CommonName = DefaultElementFormat.DocumentFieldViewSettings.First((DocumentFieldViewSettings x) => x.Field == viewSettings.Field).CommonName;
			if (viewSettings.Setting.SystemField)
			{
				viewSettings.Setting.IsRequired = true;
			}
			else
			{
				viewSettings.Setting.IsRequired = false;
			}
			// After removal the selection moves to the first remaining item, or to null when the
			// list is empty.
			FieldViewSettingsCollection.Remove(viewSettings);
			DocumentFieldViewSettingsVisual documentFieldViewSettingsVisual = FieldViewSettingsCollection.FirstOrDefault();
			if (documentFieldViewSettingsVisual != null)
			{
				SelectedFieldViewSetting = documentFieldViewSettingsVisual;
			}
			else
			{
				SelectedFieldViewSetting = null;
			}
			SetHasChanged();
			ViewModel.HasChangedDocumentField = true;
		}
	}

	protected override bool propertiesCommand_CanExecute()
	{
		if (SelectedFieldViewSetting != null)
		{
			return true;
		}
		return false;
	}

	protected override void propertiesCommand_Execute()
	{
		// Opens the modify window for the selected setting; changes apply only if the dialog
		// returns true and the window reports changes.
		ModifyFieldWindow modifyFieldWindow = ViewModel.ShowModifyFieldWindow(SelectedFieldViewSetting.DocumentSetting);
		if (modifyFieldWindow.ShowDialog() == true && modifyFieldWindow.HasChanged)
		{
			SetHasChanged();
			ViewModel.HasChangedDocumentField = true;
			// Replaces the selected element format with the one edited in the window; the caption
			// is marked dirty only if the caption itself changed.
			SelectedElementFormat = modifyFieldWindow.ChangedFormat;
			if (modifyFieldWindow.HasChangedCaption)
			{
				SetCaptionIsDirty();
			}
			// Rebuilds the grid collections synchronously on the dispatcher so that they reflect
			// the replaced format.
			Helper.CurrentDispatcher.Invoke(delegate
			{
				ViewModel.InitializeGridCollections();
			});
		}
	}
}
