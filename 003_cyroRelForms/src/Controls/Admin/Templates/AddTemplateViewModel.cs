/*
 * View model for the add-template dialog. WPF's IDataErrorInfo indexer checks the name, and each
 * check also sets IsValid, which switches the OK command on or off. OK writes the name and culture
 * back to the window and then runs CloseWindowOK on the dispatcher. The culture list is
 * preselected from the string given to the constructor, falling back to the first entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Prism.Commands;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Admin.Templates
{
	public class AddTemplateViewModel : ViewModelBase, IDataErrorInfo
	{
		private readonly AddTemplateWindow _window;
		/// <summary>
		/// Compared trimmed and case-insensitively. A null list skips the duplicate check.
		/// </summary>
		private readonly List<string> _existingTemplateNames;
		private bool _isValid;
		private string _name;
		private List<CultureVisual> _availableCultures;
		private CultureVisual _selectedCulture;

        /// <summary>
        /// The window must assign both actions before a button is used; they are invoked without a
        /// null check.
        /// </summary>
        public Action CloseWindow { get; set; }
		public Action CloseWindowOK { get; set; }

		public DelegateCommand Button_OK { get; set; }
		public DelegateCommand Button_Cancel { get; set; }

		public AddTemplateViewModel(AddTemplateWindow window, string toSelectCulture, List<string> existingTemplateNames)
		{
			_window = window;
			_existingTemplateNames = existingTemplateNames;
			Button_OK = new DelegateCommand(Button_OK_Execute, Button_OK_CanExecute);
			Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
			
			_availableCultures = CultureVisual.GetAll();
			SelectCulture(toSelectCulture);
		}

		private void SelectCulture(string toSelectCulture)
		{
			// A "-default" suffix is removed, so "de-DE-default" is looked up as "de-DE".
			toSelectCulture = toSelectCulture.Replace("-default", String.Empty);
			var culture = SupportedCultures.FindCulture(toSelectCulture, false, false, true);
			
			var selectedCulture = _availableCultures.FirstOrDefault(x => x.Name.Equals(culture.Name));
			if (selectedCulture != null)
			{
				SelectedCulture = selectedCulture;
				return;
			}
			
			// Falls back to the first culture when the lookup has no match. First throws if the
			// list is empty.
			SelectedCulture = _availableCultures.First();
		}

		// ReSharper disable once InconsistentNaming
		public void Button_OK_Execute() 
		{
			// The results are written to the window before the close action runs, so they are in
			// place when the dialog returns.
			_window.TemplateName = Name;
			_window.Culture = SelectedCulture.Culture;
			Helper.CurrentDispatcher.Invoke(() => CloseWindowOK.Invoke());
		}

        /// <summary>
        /// IsValid starts false, so OK stays disabled until the Name check passes.
        /// </summary>
        public bool Button_OK_CanExecute() => IsValid;

        // ReSharper disable once InconsistentNaming
        public void Button_Cancel_Execute() => Helper.CurrentDispatcher.Invoke(() => CloseWindow());

        public bool Button_Cancel_CanExecute() => true;
        public bool IsValid
		{
			get => _isValid;
			set
			{
				// CanExecuteChanged is raised only on a real change, which refreshes the OK
				// button.
				if (SetProperty(ref _isValid, value))
				{
					Button_OK.RaiseCanExecuteChanged();
				}
			}
		}

		public string Name
		{
            get => _name;
            set => SetProperty(ref _name, value);
		}

		public List<CultureVisual> AvailableCultures
        {
			get => _availableCultures;
			set => SetProperty(ref _availableCultures, value);
        }

		public CultureVisual SelectedCulture
		{
			get => _selectedCulture;
			set => SetProperty(ref _selectedCulture, value);
		}

		/// <summary>
		/// Validation is done in the individual values 
		/// </summary>
		[Obsolete("Not used in WPF!", true)]
		// ReSharper disable once InconsistentNaming
		public string Error { get; }

		/// <summary>
		/// Only Name is checked; other columns return an empty string. Each check sets IsValid. For
		/// example, "  " gives the empty-field error, "hs.x" gives the prefix error, and "Report"
		/// against an existing " report " gives the duplicate error. The prefix test is
		/// case-sensitive, so "HS.x" passes.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				string ret = string.Empty;

				if (columnName == nameof(Name))
				{
					if (string.IsNullOrWhiteSpace(Name))
					{
						IsValid = false;
						ret = Localization.ValidationError_FieldEmpty;
					}
					else if (Name.StartsWith("hs."))
					{
						IsValid = false;
						ret = string.Format(Localization.AddTemplate_ValidationError_NameStartsWith, "hs.");
					}
					else if (_existingTemplateNames != null && _existingTemplateNames.Any(t => string.Equals(t?.Trim(), Name?.Trim(), StringComparison.InvariantCultureIgnoreCase)))
                    {
						IsValid = false;
						ret = Localization.ValidationError_DuplicateTemplateName;
					}
                    else
                    {
                        IsValid = true;
                    }
				}
				return ret;
			}
		}
	}
}
