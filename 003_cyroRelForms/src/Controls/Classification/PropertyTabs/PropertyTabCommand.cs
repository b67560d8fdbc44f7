/*
 * Custom command a property tab offers its host: an ID, display content and a DelegateCommand
 * built from the given execute and can-execute delegates. Callers invoke RaiseCanExecuteChanged
 * when the condition behind canExecute changes, so bound buttons query it again.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using Prism.Mvvm;
using System;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Classification.PropertyTabs
{
	public class PropertyTabCommand : BindableBase, IPropertyTabCommand
	{
		#region Implementation of IPropertyTabCommand

		private readonly string _id;
		public string ID => _id;

		private object _content;
		public object Content => _content;

		private DelegateCommand _command;
		public ICommand Command => _command;
		#endregion

		#region Methods

		public PropertyTabCommand(string id, object content, Action execute, Func<bool> canExecute = null)
		{
			_id = id;
			_content = content;
			_command = new DelegateCommand(execute, canExecute);
		}

		public void RaiseCanExecuteChanged()
		{
			_command.RaiseCanExecuteChanged();
		}
		#endregion
	}
}
