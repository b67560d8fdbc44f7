/*
 * Bindable editor around a CustomAction that writes each edit straight into the wrapped object,
 * raises change notifications and sets IsDirty. Title and icon are compared with those of an
 * optional default action. When they differ, a reset checkbox becomes visible, and ticking it
 * copies the default back. Guard flags stop the recursion that arises because the reset logic sets
 * properties whose setters call back into it. For some pagelets the constructor turns off editing
 * of the title, icon, condition and command, as well as deletion.
 */
using System;
using System.Windows;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using Nornenia.API;
using Prism.Commands;
using Prism.Mvvm;

#nullable enable

namespace cyroRel.Forms.Controls.Admin
{
    public class CustomActionVisual : BindableBase
    {
        /// <summary>
        /// Recomputed from Title and the current HtmlId on each Title set. A later HtmlId change
        /// does not refresh it.
        /// </summary>
        private string? _locTitle;

		public CustomAction CustomAction { get; }

        public string? DefaultTitle { get; }

		/// <summary>
		/// Collapsed unless a default title exists and the current title differs from it.
		/// </summary>
		private Visibility _defaultTitleVisibility = Visibility.Collapsed;
		private bool _defaultTitleIsChecked;
        private string? _defaultTitleToolTip;
        /// <summary>
        /// True while CalculateDefaultTitle runs. Setting Title or DefaultTitleIsChecked inside it
        /// re-enters the method, and the nested call returns at once.
        /// </summary>
        private bool _defaultTitleUpdate;

        public string? LocTitle
        {
	        get => _locTitle;
			set => SetProperty(ref _locTitle, value);
        }
        
		public string? Title
		{
			get => CustomAction.Title;
			set
			{
				CustomAction.Title = value;
				RaisePropertyChanged();
				// Any title write marks the item dirty, including a reset to the default.
				IsDirty = true;
				LocTitle = ContextMenuManagerBase.ContextMenuManagerCommon.LocalizeHeader(value, HtmlId);
				CalculateDefaultTitle(titleChanged: true);
			}
		}

        public Visibility DefaultTitleVisibility
        {
            get => _defaultTitleVisibility;
            set => SetProperty(ref _defaultTitleVisibility, value);
        }

		public bool DefaultTitleIsChecked
        {
	        get => _defaultTitleIsChecked;
            set 
            { 
                // SetProperty returns false when the value is unchanged, so re-assigning the same
                // value does not recalculate.
                if (SetProperty(ref _defaultTitleIsChecked, value))
			        CalculateDefaultTitle(defaultTitleIsChecked: true);
            }
        }
		public string? DefaultTitleToolTip
		{
			get => _defaultTitleToolTip;
			set => SetProperty(ref _defaultTitleToolTip, value);
		}

        /// <summary>
        /// With defaultTitleIsChecked set, a tick is applied as a reset. Otherwise, whether
        /// titleChanged is set or not, the checkbox is shown exactly when a default exists and the
        /// title differs from it.
        /// </summary>
        private void CalculateDefaultTitle(bool defaultTitleIsChecked = false, bool titleChanged = false)
        {
            void HideCheckBox() => DefaultTitleVisibility = Visibility.Collapsed;

            void ShowCheckBox()
            {
                // Unticking here re-enters through the DefaultTitleIsChecked setter, but the guard
                // makes that call return.
                DefaultTitleIsChecked = false;
                DefaultTitleToolTip = "Click to reset to the default title: " + DefaultTitle;
                DefaultTitleVisibility = Visibility.Visible;
            }

            if (_defaultTitleUpdate)
		        return;

            try
            {
                _defaultTitleUpdate = true;

		        if (defaultTitleIsChecked)
		        {
                    // Unticking does nothing. Ticking copies the default: with default "Print" and
                    // title "Print all", Title becomes "Print". The Title setter still updates
                    // LocTitle and IsDirty, its recalculation is skipped by the guard, and the box
                    // is then hidden here.
                    if (DefaultTitleIsChecked && DefaultTitle != null)
                    {
                        Title = DefaultTitle;
                        HideCheckBox();
                    }
		        }
		        else if (titleChanged)
                {
                    if (DefaultTitle == null || Title == DefaultTitle)
                        HideCheckBox();
                    else 
                        ShowCheckBox();
                }
                else if (DefaultTitle == null || Title == DefaultTitle)
                    HideCheckBox();
                else
                    ShowCheckBox();
            }
            finally
            {
                // Cleared in finally so an exception in a setter cannot leave later recalculations
                // blocked.
                _defaultTitleUpdate = false;
            }
        }

        public bool TitleEnabled
        {
			get => _titleEnabled;
            set => SetProperty(ref _titleEnabled, value);
        }

        /// <summary>
        /// Starts enabled; the constructor may turn it off for certain pagelets.
        /// </summary>
        private bool  _titleEnabled = true;

        public string HtmlId
        {
            get => CustomAction.Html_id;
            set
            {
                CustomAction.Html_id = value;
                RaisePropertyChanged();
                IsDirty = true;
            }
        }

        public string Condition
        {
            get => CustomAction.Condition;
            set
            {
                CustomAction.Condition = value;
                RaisePropertyChanged();
                IsDirty = true;
            }
        }

		public string Icon
        {
            get => CustomAction.Icon;
            set
			{
				CustomAction.Icon = value;
				RaisePropertyChanged();
				IsDirty = true;
				// Keeps the icon reset checkbox in step with each icon edit.
				CalculateDefaultIcon(iconChanged: true);
            }
        }

        public bool  IconEnabled 
        { 
            get => _iconEnabled; 
            set => SetProperty(ref _iconEnabled, value); 
        }
        
        private bool  _iconEnabled = true;

        public string? DefaultIcon { get; }

        public Visibility DefaultIconVisibility
        {
            get => _defaultIconVisibility;
            set => SetProperty(ref _defaultIconVisibility, value);
        }
        
        /// <summary>
        /// Collapsed unless a default icon exists and the current icon differs from it.
        /// </summary>
        private Visibility _defaultIconVisibility = Visibility.Collapsed;
        
        public bool DefaultIconIsChecked
        {
            get => _defaultIconIsChecked;
            set 
            { 
                if (SetProperty(ref _defaultIconIsChecked, value))
                    CalculateDefaultIcon(defaultIconIsChecked: true);
            }
        }
        
        private bool _defaultIconIsChecked;
        
        public string? DefaultIconToolTip
        {
            get => _defaultIconToolTip;
            set => SetProperty(ref _defaultIconToolTip, value);
        }
        
        private string? _defaultIconToolTip;
        
        /// <summary>
        /// Recursion guard for CalculateDefaultIcon, the same as _defaultTitleUpdate for titles.
        /// </summary>
        private bool _defaultIconUpdate;

        /// <summary>
        /// Follows the same steps as CalculateDefaultTitle, applied to Icon and DefaultIcon.
        /// </summary>
        private void CalculateDefaultIcon(bool defaultIconIsChecked = false, bool iconChanged = false)
        {
            void HideCheckBox() => DefaultIconVisibility = Visibility.Collapsed;
            
            void ShowCheckBox()
            {
                DefaultIconIsChecked = false;
                DefaultIconToolTip = "Click to reset to the default icon: " + DefaultIcon;
                DefaultIconVisibility = Visibility.Visible;
            }
            
            if (_defaultIconUpdate)
                return;
            
            try
            {
                _defaultIconUpdate = true;
                if (defaultIconIsChecked)
                {
                    if (DefaultIconIsChecked && DefaultIcon != null)
                    {
                        // The Icon setter re-enters this method, and the guard makes that call
                        // return.
                        Icon = DefaultIcon;
                        HideCheckBox();
                    }
                }
                else if (iconChanged)
                {
                    if (DefaultIcon == null || Icon == DefaultIcon)
                        HideCheckBox();
                    else 
                        ShowCheckBox();
                }
                else if (DefaultIcon == null || Icon == DefaultIcon)
                    HideCheckBox();
                else
                    ShowCheckBox();
            }
            finally
            {
                _defaultIconUpdate = false;
            }
        }

        public bool Visible
        {
            get => CustomAction.Visible;
            set
            {
				CustomAction.Visible = value;
				RaisePropertyChanged();
				IsDirty = true;
            }
        }

        private bool _isDirty;
        
        /// <summary>
        /// Set by every write-through setter; nothing in this class resets it to false.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }
        private bool _isDeleteEnabled = true;
        
		public bool IsDeleteEnabled
        {
			get => _isDeleteEnabled;
            set => SetProperty(ref _isDeleteEnabled, value);
        }
        private bool _isDeleteAllEnabled = true;
        
        public bool IsDeleteAllEnabled
        {
            get => _isDeleteAllEnabled;
            set => SetProperty(ref _isDeleteAllEnabled, value);
        }
        private bool _isResetEnabled = true;
        
        public bool IsResetEnabled
        {
	        get => _isResetEnabled;
            set => SetProperty(ref _isResetEnabled, value);
        }
        private bool _isResetAllEnabled = true;
        
        public bool IsResetAllEnabled
        {
            get => _isResetAllEnabled;
            set => SetProperty(ref _isResetAllEnabled, value);
        }

		private bool _commandVisible = true;

		public bool CommandVisible
        {
	        get => _commandVisible;
	        set => SetProperty(ref _commandVisible, value);
        }

        private bool _conditionVisible = true;

        public bool ConditionVisible
        {
	        get => _conditionVisible;
	        set => SetProperty(ref _conditionVisible, value);
        }

        /// <summary>
        /// customAction is null-forgiven, but the calculations below read CustomAction.Title and
        /// Icon, so callers must pass a non-null action. Each default is assigned before its
        /// calculation, which reads it.
        /// </summary>
        public CustomActionVisual(CustomAction? customAction, CustomAction? defaultCustomAction)
		{
			CustomAction = customAction!;
			DefaultTitle = defaultCustomAction?.Title;
			CalculateDefaultTitle();
			DefaultIcon = defaultCustomAction?.Icon;
		    CalculateDefaultIcon();

            // && binds tighter than ||, so the test is RibbonHome with a link starting "Custom",
            // or RibbonSearch, or OutlookCtx, in each case with a non-null Pagelet.
            if (customAction is { Pagelet: { } pagelet } && (pagelet.Equals("RibbonHome") && (customAction.Link?.StartsWith("Custom") ?? false) || pagelet.Equals("RibbonSearch") || pagelet.Equals("OutlookCtx")))
            {
                // Backing fields are written directly, so no change notifications are raised.
                // Reset flags and IsDeleteAllEnabled stay enabled.
                _conditionVisible = _commandVisible = _iconEnabled = _titleEnabled = _isDeleteEnabled = false;
            }
		}
	}
}
