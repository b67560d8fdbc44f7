// Stand-in for Prism.Commands (Prism library, not served by any registry here): DelegateCommand,
// DelegateCommand<T>, DelegateCommandBase with ObservesProperty/ObservesCanExecute, CompositeCommand.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism
{
  public interface IActiveAware
  {
    bool IsActive { get; set; }
    event EventHandler IsActiveChanged;
  }
}

namespace Prism.Commands
{
  public abstract class DelegateCommandBase : ICommand, IActiveAware
  {
    private bool _isActive;
    private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
    private readonly HashSet<string> _observedPropertiesExpressions = new HashSet<string>();

    public virtual event EventHandler CanExecuteChanged;
    public virtual event EventHandler IsActiveChanged;

    protected virtual void OnCanExecuteChanged()
    {
      var handler = CanExecuteChanged;
      if (handler == null) return;
      if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
        _synchronizationContext.Post(o => handler.Invoke(this, EventArgs.Empty), null);
      else
        handler.Invoke(this, EventArgs.Empty);
    }

    public void RaiseCanExecuteChanged() => OnCanExecuteChanged();

    void ICommand.Execute(object parameter) => Execute(parameter);
    bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

    protected abstract void Execute(object parameter);
    protected abstract bool CanExecute(object parameter);

    /// <summary>Raises CanExecuteChanged whenever the property named by the expression changes.</summary>
    protected internal void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
    {
      if (!_observedPropertiesExpressions.Add(propertyExpression.ToString()))
        throw new ArgumentException($"{propertyExpression} is already being observed.", nameof(propertyExpression));
      PropertyObserver.Observes(propertyExpression, RaiseCanExecuteChanged);
    }

    public bool IsActive
    {
      get => _isActive;
      set
      {
        if (_isActive == value) return;
        _isActive = value;
        OnIsActiveChanged();
      }
    }

    protected virtual void OnIsActiveChanged() => IsActiveChanged?.Invoke(this, EventArgs.Empty);
  }

  public class DelegateCommand : DelegateCommandBase
  {
    private readonly Action _executeMethod;
    private Func<bool> _canExecuteMethod;

    public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

    public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
    {
      if (executeMethod == null || canExecuteMethod == null) throw new ArgumentNullException(nameof(executeMethod), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");
      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
    }

    public void Execute() => _executeMethod();
    public bool CanExecute() => _canExecuteMethod();

    protected override void Execute(object parameter) => Execute();
    protected override bool CanExecute(object parameter) => CanExecute();

    public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
    {
      ObservesPropertyInternal(propertyExpression);
      return this;
    }

    public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
    {
      _canExecuteMethod = canExecuteExpression.Compile();
      ObservesPropertyInternal(canExecuteExpression);
      return this;
    }
  }

  public class DelegateCommand<T> : DelegateCommandBase
  {
    private readonly Action<T> _executeMethod;
    private Func<T, bool> _canExecuteMethod;

    public DelegateCommand(Action<T> executeMethod) : this(executeMethod, o => true) { }

    public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
    {
      if (executeMethod == null || canExecuteMethod == null) throw new ArgumentNullException(nameof(executeMethod), "Neither the executeMethod nor the canExecuteMethod delegates can be null.");
      var genericTypeInfo = typeof(T).GetTypeInfo();
      // As in Prism: T must accept null (a reference type or Nullable<>), since the command parameter may be null.
      if (genericTypeInfo.IsValueType && (!genericTypeInfo.IsGenericType || !typeof(Nullable<>).GetTypeInfo().IsAssignableFrom(genericTypeInfo.GetGenericTypeDefinition().GetTypeInfo())))
        throw new InvalidCastException("T for DelegateCommand<T> is not an object nor Nullable.");
      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
    }

    public void Execute(T parameter) => _executeMethod(parameter);
    public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

    protected override void Execute(object parameter) => Execute((T)parameter);
    protected override bool CanExecute(object parameter) => CanExecute((T)parameter);

    public DelegateCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
    {
      ObservesPropertyInternal(propertyExpression);
      return this;
    }

    public DelegateCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
    {
      var compiled = canExecuteExpression.Compile();
      _canExecuteMethod = _ => compiled();
      ObservesPropertyInternal(canExecuteExpression);
      return this;
    }
  }

  /// <summary>A command that runs every registered command; it can execute only when all of them can.</summary>
  public class CompositeCommand : ICommand
  {
    private readonly List<ICommand> _registeredCommands = new List<ICommand>();
    private readonly EventHandler _onRegisteredCommandCanExecuteChanged;

    public CompositeCommand()
    {
      _onRegisteredCommandCanExecuteChanged = (s, e) => OnCanExecuteChanged();
    }

    public event EventHandler CanExecuteChanged;

    public virtual void RegisterCommand(ICommand command)
    {
      if (command == null) throw new ArgumentNullException(nameof(command));
      if (command == this) throw new ArgumentException("Cannot register a CompositeCommand in itself.");
      lock (_registeredCommands)
      {
        if (_registeredCommands.Contains(command)) throw new InvalidOperationException("Cannot register the same command twice in the same CompositeCommand.");
        _registeredCommands.Add(command);
      }
      command.CanExecuteChanged += _onRegisteredCommandCanExecuteChanged;
      OnCanExecuteChanged();
    }

    public virtual void UnregisterCommand(ICommand command)
    {
      bool removed;
      lock (_registeredCommands) { removed = _registeredCommands.Remove(command); }
      if (!removed) return;
      command.CanExecuteChanged -= _onRegisteredCommandCanExecuteChanged;
      OnCanExecuteChanged();
    }

    public IList<ICommand> RegisteredCommands
    {
      get { lock (_registeredCommands) { return _registeredCommands.ToList(); } }
    }

    /// <summary>
    /// Every registered command is checked here and run in Execute. Prism's CompositeCommand can be
    /// built to monitor command activity, and then it skips registered IActiveAware commands whose
    /// IsActive is false. This stub has no such option, so an inactive command can still block
    /// CanExecute and still be executed.
    /// </summary>
    public virtual bool CanExecute(object parameter)
    {
      var commands = RegisteredCommands;
      return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
    }

    public virtual void Execute(object parameter)
    {
      foreach (var command in RegisteredCommands) command.Execute(parameter);
    }

    /// <summary>
    /// This stub raises the event directly on the calling thread. Prism's CompositeCommand captures
    /// the SynchronizationContext current at construction and posts the event to it when raised
    /// from another thread, as DelegateCommandBase does above.
    /// </summary>
    protected virtual void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>Follows a property chain such as () => A.B.C and calls back whenever any link changes.</summary>
  internal static class PropertyObserver
  {
    public static void Observes<T>(Expression<Func<T>> propertyExpression, Action action)
    {
      var names = new Stack<string>();
      Expression expression = propertyExpression.Body;
      if (expression is UnaryExpression unary) expression = unary.Operand;
      while (expression is MemberExpression member)
      {
        if (!(member.Member is PropertyInfo)) break;
        names.Push(member.Member.Name);
        expression = member.Expression;
      }
      object root = expression is ConstantExpression constant ? constant.Value
        : expression is MemberExpression closureField && closureField.Expression is ConstantExpression closure && closureField.Member is FieldInfo field
          ? field.GetValue(closure.Value) : null;
      if (names.Count == 0 || root == null) throw new NotSupportedException("Operation not supported for the given expression type. Only MemberExpression and ConstantExpression are currently supported.");
      new Node(names.ToList(), 0, action).Attach(root);
    }

    private sealed class Node
    {
      private readonly List<string> _names;
      private readonly int _index;
      private readonly Action _action;
      private INotifyPropertyChanged _source;
      private Node _next;

      public Node(List<string> names, int index, Action action)
      {
        _names = names; _index = index; _action = action;
      }

      public void Attach(object source)
      {
        if (_source != null) _source.PropertyChanged -= OnPropertyChanged;
        _next?.Attach(null);
        _source = source as INotifyPropertyChanged;
        if (_source != null) _source.PropertyChanged += OnPropertyChanged;
        if (_index + 1 < _names.Count)
        {
          _next ??= new Node(_names, _index + 1, _action);
          _next.Attach(source?.GetType().GetProperty(_names[_index])?.GetValue(source));
        }
      }

      private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _names[_index]) return;
        if (_next != null) _next.Attach(sender.GetType().GetProperty(_names[_index])?.GetValue(sender));
        _action();
      }
    }
  }
}
