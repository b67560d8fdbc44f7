/*
 * Describes one button for a WPF view as a bindable view model that holds the button's content,
 * tooltip, layout and context menu, and wraps a DelegateCommand whose owner type is ButtonCommand.
 * The ICommand members forward to the wrapped command and pass this instance as the owner, so
 * command code can read the button's own state. Instances get a ready command through the internal
 * constructor, while the parameterless one serves the designer.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using cyroRel.Utils.WPF.Commands;

namespace cyroRel.Utils.WPF.ButtonCommands
{
	public class ButtonCommand : ViewModelBase, ICommand
	{
		private ImageSource _icon;
		private object? _image;
		private object? _title;
		private DelegateCommand<ButtonCommand, object?> _command;
		private Visibility _visibility;
		private object? _toolTip;
		private bool _isDefault;
		private bool _isCancel;
		private double? _minWidth;
		/// <summary>
		/// Only _borderThickness gets a start value, a uniform 1 on every side, while _padding
		/// starts null.
		/// </summary>
		private Thickness? _padding, _borderThickness = new(1);

		public object? Tag;

		private ContextMenu? _contextMenu;

		[Obsolete("Whenever possible use use Image instead of Icon")]
		public ImageSource Icon
		{
			get { return _icon; }
			set { SetProperty(ref _icon, value); }
		}

		public object? Image
		{
			get { return _image; }
			set { SetProperty( ref _image, value); }
		}

		public object? Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public DelegateCommand<ButtonCommand, object?> Command
		{
			get { return _command; }
			set { SetProperty(ref _command, value); }
		}

		public Visibility Visibility
		{
			get { return _visibility; }
			set { SetProperty(ref _visibility, value); }
		}

		public object? ToolTip
		{
			get { return _toolTip; }
			set { SetProperty(ref _toolTip, value); }
		}

		public bool IsDefault
		{
			get { return _isDefault; }
			set { SetProperty(ref _isDefault, value); }
		}

		public bool IsCancel
		{
			get { return _isCancel; }
			set { SetProperty(ref _isCancel, value); }
		}

		public double? MinWidth
		{
			get { return _minWidth; }
			set { SetProperty(ref _minWidth, value); }
		}

		public Thickness? Padding
		{
			get { return _padding; }
			set { SetProperty(ref _padding, value); }
		}

		public Thickness? BorderThickness
		{
			get { return _borderThickness; }
			set { SetProperty(ref _borderThickness, value); }
		}
		public ContextMenu? ContextMenu
		{
			get { return _contextMenu; }
			set { SetProperty(ref _contextMenu, value); }
		}

		/// <summary>
		/// Marked obsolete as an error, so compiled code cannot call it. In the designer it takes
		/// the Empty command; otherwise it builds a command, owned by this instance, whose execute
		/// step only yields.
		/// </summary>
		[Obsolete("Design time constructor", true)]
		public ButtonCommand()
		{
			if (IsInDesignMode())
			{
				_command = DelegateCommand<ButtonCommand, object?>.Empty;
				return;
			}

			_command = new DelegateCommandBuilder<ButtonCommand, object?>()
				.WithExecute(async (ButtonCommand c, object? p) =>
				{
					await Task.Yield();
				})
				.WithOwnerCommand(this)
				.Build();

			if (_command == null)
				throw new InvalidOperationException("Internal error: command was not initailized!");
		}

		internal ButtonCommand(DelegateCommand<ButtonCommand, object?> command)
		{
			// A null command throws here, so the forwarding members have a command to call.
			_command = command ?? throw new ArgumentNullException(nameof(command));
		}

		/// <summary>
		/// Handlers attach to the command held when they subscribe, and assigning a new Command
		/// later does not move them.
		/// </summary>
		public event EventHandler? CanExecuteChanged
		{
			add { Command.CanExecuteChanged += value; }
			remove { Command.CanExecuteChanged -= value; }
		}

		public void Execute(object? parameter)
		{
			Command.Execute(this, parameter);
		}

		public bool CanExecute(object? parameter)
		{
			return Command.CanExecute(this, parameter);
		}

		public void RaiseCanExecuteChanged()
		{
			Command.RaiseCanExecuteChanged(this);
		}

		/// <summary>
		/// Reads the designer attached property from a new DependencyObject because this static
		/// method has no element of its own.
		/// </summary>
		public static bool IsInDesignMode()
		{
			return System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject());
		}
	}
}
