/*
 * Text editor for a setting that keeps two strings: ValueText as typed, and Value, which drops any
 * trailing characters listed in TrimEnd. Writing either property raises change notifications for
 * both.
 */
using Nornenia.Unify.Common;
using System.Windows;

namespace cyroRel.Forms.Controls.Settings
{
	/// <summary>
	/// Interaction logic for TextControl.xaml
	/// </summary>
	public partial class TextControl : SettingUIBaseControl
	{
		/// <summary>
		/// Registered without metadata, so SettingsName, Label and TrimEnd default to null and have
		/// no change callbacks.
		/// </summary>
		public static readonly DependencyProperty SettingsNameProperty = DependencyProperty.Register("SettingsName", typeof(SettingsName), typeof(TextControl));
		public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(TextControl));
		public static readonly DependencyProperty TrimEndProperty = DependencyProperty.Register("TrimEnd", typeof(string), typeof(TextControl));

		private string _valueText;
		private string _value;

		public TextControl()
		{
			InitializeComponent();
		}

		#region Bindable Properties

		public string ValueText
		{
			get { return _valueText; }
			set
			{
				_valueText = value;
				// Each character of TrimEnd is trimmed on its own: with TrimEnd ";," the text
				// "a;b,;" gives Value "a;b" while ValueText keeps "a;b,;".
				if (!string.IsNullOrEmpty(TrimEnd))
					_value = value.TrimEnd(TrimEnd.ToCharArray());
				else
					_value = value;
				RaisePropertyChanged("ValueText");
				RaisePropertyChanged("Value");
			}
		}

		public string Value
		{
			get { return _value; }
			set
			{
				// Setting Value copies it to ValueText as is, without trimming.
				_value = value;
				_valueText = value;
				RaisePropertyChanged("Value");
				RaisePropertyChanged("ValueText");
			}
		}

		public SettingsName SettingsName
		{
			get { return (SettingsName)GetValue(SettingsNameProperty); }
			set { SetValue(SettingsNameProperty, value); }
		}

		public string Label
		{
			get { return (string)GetValue(LabelProperty); }
			set { SetValue(LabelProperty, value); }
		}

		public string TrimEnd
		{
			get { return (string)GetValue(TrimEndProperty); }
			set { SetValue(TrimEndProperty, value); }
		}

		#endregion

	}
}
