/*
 * Registers an ExportFiles command with the host through MEF and opens the export window for the
 * currently selected hierarchy element. The host is expected to call Initialize before Execute,
 * since Execute reads the selected item URI from the stored UI state service and hands the stored
 * provider to the window. The window is shown and processed only when its SelectFolder call
 * returns true. CanExecute and ShouldBeVisible always return true, and GetItems returns null.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using log4net;
using Nornenia.Unify;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;

namespace cyroRel.Plugins.CommandAction.ExportFiles
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "ExportFilesCommandAction")]
	[ExportMetadata("Description", "Exports structure to disk")]
	public class CommandAction : BindableBase, ICommandAction
	{
		#region Declarations

		static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		IEventAggregator _eventAggregator;

		#endregion Declarations

		#region Constructors

		public CommandAction()
		{
		}

		/// <summary>
		/// Stores the host's services; if Execute ran before this, it would fail with a null
		/// reference.
		/// </summary>
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			this._uiStateInstance = UIStateInstance;
			this._provider = provider;
			this._eventAggregator = EventAggregator;
		}

		#endregion Constructors

		#region ICommandAction Members
		public string CommandVerb
		{
			get { return "ExportFiles"; }
		}

		public string CommandOption { get; set; }
		public object CommandParam { get; set; }

		private void SetAllRights()
		{

		}

		/// <summary>
		/// Execute command
		/// </summary>
		public void Execute()
		{
			_log.Debug("ExportFiles.CommandAction.Execute();");
			if (CanExecute())
			{
				_log.Debug("ExportFiles.CommandAction.CanExecute()==true;");
				ItemURI itemUri = _uiStateInstance.SelectedHierarchyElementItemURI;
				var win = new ExportFilesWindow(_provider, (string)itemUri);
				bool? result = win.SelectFolder();
				// SelectFolder returns bool?, so both false and null leave the window unshown.
				if (result == true)
				{
					win.Show();
					win.Process();
				}
			}
		}

		/// <summary>
		/// Query for executablility
		/// </summary>
		public bool CanExecute()
		{
			return true;
		}

		public bool ShouldBeVisible()
		{
			return true;
		}
		#endregion ICommandAction Members

		#region Iustefy Export/Import

		public List<CommandActionItem> GetItems()
		{
			return null;
		}

		#endregion
	}
}
