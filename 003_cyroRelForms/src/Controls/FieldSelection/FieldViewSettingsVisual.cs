/*
 * Abstract base for a row wrapper around one FieldViewSettings, exposing its name and caption for
 * editing, a format description fixed at construction, and validity flags. Changes flow up to the
 * owning FieldSelectionViewModel: marking a row changed sets its HasChanged, a caption change sets
 * CaptionIsDirty, and any validity update triggers RefreshIsValid there. Subclasses supply the
 * per-column validation through the indexer.
 */
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace cyroRel.Forms.Controls.FieldSelection
{
	/// <summary>
	/// FieldViewSettings visual representation
	/// </summary>
	public abstract class FieldViewSettingsVisual : ViewModelBase, IDataErrorInfo
	{

		// Fields ---------------------------------------------------------------------
		protected bool _hasChanged    = false;
		private   bool _hasChangedCaption = false;
		private readonly string _formatString;
		private EnumControls.FlagsModel _visibilityWithMask;



		/// <summary>
		/// Base constructor
		/// </summary>
		/// <param name="setting"></param>
		protected FieldViewSettingsVisual(FieldViewSettings setting, FieldSelectionViewModel fieldSelectionViewModel, List<LookupRepositoryVisual> lookupRepositories)
		{
			// All three arguments are required; a null one throws at once.
			Setting                 = setting               ?? throw new ArgumentNullException(@"Settings");
			this.FieldSelectionViewModel = fieldSelectionViewModel ?? throw new ArgumentNullException(@"fieldSelectionViewModel");
			LookupRepositories      = lookupRepositories    ?? throw new ArgumentNullException(@"lookupRepositories");
			// Example: an Options format with empty ExtendedData reads as the format description,
			// a colon and the localized empty-list text; a Lookup format gets the matching
			// repository's Value, or the no-repository text when no key matches.
			_formatString           = Setting.Format.GetCustomFormatDefinition_Description() ?? String.Empty;

			// Add Options set description
			if (setting.Format == CustomFormats.Options)
			{
				if (string.IsNullOrEmpty(setting.ExtendedData))
				{
					_formatString = $"{_formatString}: {Localization.FieldSelection_EmptyList}";
				}
				else
				{
					_formatString = $"{_formatString}: {setting.ExtendedData}";
				}
			}
			if (setting.Format == CustomFormats.Lookup)
			{
				LookupRepositoryVisual item = LookupRepositories.Find(x => x.Key == setting.LookupRepositoryId);
				if (item != null)
				{
					_formatString = $"{_formatString}: {item.Value}";
				}
				else
				{
					_formatString = $"{_formatString}: {Localization.FieldSelection_NoRepositorySelected}";
				}
			}
		}


		// Properties ---------------------------------------------------------------------
		protected FieldSelectionViewModel FieldSelectionViewModel { get; }


		/// <summary>
		/// Accessor to the lookup repositories
		/// </summary>
		private List<LookupRepositoryVisual> LookupRepositories { get; }


		/// <summary>
		/// HasChanged
		/// </summary>
		public virtual bool HasChanged
		{
			get { return _hasChanged; }
			set
			{
				// Only true is pushed to the owner; setting false clears this row's flag but
				// leaves the owner's HasChanged as it is.
				_hasChanged = value;
				if (_hasChanged)
				{ this.FieldSelectionViewModel.HasChanged = true; }
			}
		}


		/// <summary>
		/// IsValid
		/// </summary>
		private bool _isValid = true;
		public bool IsValid
		{
			get { return _isValid; }
			set
			{
				// Every assignment, even of the same value, makes the owner recompute overall
				// validity.
				_isValid = value;
				FieldSelectionViewModel.RefreshIsValid();
			}
		}


		/// <summary>
		/// HasChangedCaption
		/// </summary>
		public bool HasChangedCaption
		{
			get { return _hasChangedCaption; }
			set
			{
				_hasChangedCaption = value;
				if (_hasChangedCaption)
				{ this.FieldSelectionViewModel.CaptionIsDirty = true; }
			}
		}


		/// <summary>
		/// FieldViewSettings
		/// </summary>
		public FieldViewSettings Setting { get; }


		/// <summary>
		/// CommonName
		/// </summary>
		public string CommonName
		{
			get { return Setting.CommonName; }
			set
			{
				// Writes by reference into the setting's CommonName field, so HasChanged is set
				// only when the name really differs.
				if (SetProperty(ref Setting.CommonName, value))
				{
					HasChanged = true;
				}
			}
		}


		/// <summary>
		/// Caption
		/// </summary>
		public string Caption
		{
			get { return Setting.Caption; }
			set
			{
				// A differing caption marks the row changed and the owner's caption dirty.
				if (!Setting.Caption.Equals(value))
				{
					Setting.Caption = value;
					Notify(nameof(Caption));
					HasChanged = true;
					HasChangedCaption = true;
				}
			}
		}


		/// <summary>
		/// FormatString
		/// </summary>
		public string FormatString
		{
			get { return _formatString; }
			// The setter does nothing; the text stays as built in the constructor.
			set { }
		}


		/// <summary>
		/// VisibilityWithMask
		/// </summary>
		public EnumControls.FlagsModel VisibilityWithMask
		{
			get { return _visibilityWithMask; }
			protected set { SetProperty(ref _visibilityWithMask, value); }
		}


		/// <summary>
		/// Error info (No implemented in WPF!)
		/// </summary>
		[Obsolete("Not used in WPF!", true)]
		public string Error => null;


		/// <summary>
		/// Validation error for the given column
		/// </summary>
		public abstract string this[string columnName] { get; }
	}
}
