// Stand-in for Microsoft.Xaml.Behaviors (Microsoft.Xaml.Behaviors.Wpf, not served by any registry
// here): Interaction.Triggers/Behaviors, Behavior<T>, EventTrigger and InvokeCommandAction.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "b")]

namespace Microsoft.Xaml.Behaviors
{
  public interface IAttachedObject
  {
    DependencyObject AssociatedObject { get; }
    void Attach(DependencyObject dependencyObject);
    void Detach();
  }

  /// <summary>A collection whose items are attached to the object the collection is attached to.</summary>
  public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
  {
    private DependencyObject _associatedObject;

    protected AttachableCollection()
    {
      ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
      {
        if (e.OldItems != null)
          foreach (T item in e.OldItems) if (_associatedObject != null) item.Detach();
        if (e.NewItems != null)
          foreach (T item in e.NewItems) if (_associatedObject != null) item.Attach(_associatedObject);
      };
    }

    public DependencyObject AssociatedObject => _associatedObject;

    public void Attach(DependencyObject dependencyObject)
    {
      if (dependencyObject == _associatedObject) return;
      if (_associatedObject != null) throw new InvalidOperationException("Cannot host a collection on more than one object at a time.");
      _associatedObject = dependencyObject;
      foreach (var item in this) item.Attach(dependencyObject);
    }

    public void Detach()
    {
      foreach (var item in this) item.Detach();
      _associatedObject = null;
    }
  }

  public sealed class BehaviorCollection : AttachableCollection<Behavior>
  {
    protected override Freezable CreateInstanceCore() => new BehaviorCollection();
  }

  public sealed class TriggerCollection : AttachableCollection<TriggerBase>
  {
    protected override Freezable CreateInstanceCore() => new TriggerCollection();
  }

  public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
  {
    protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
  }

  /// <summary>The attached Triggers/Behaviors properties used in XAML.</summary>
  public static class Interaction
  {
    private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
      "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

    private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
      "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

    public static TriggerCollection GetTriggers(DependencyObject obj)
    {
      if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
      {
        triggers = new TriggerCollection();
        obj.SetValue(TriggersProperty, triggers);
      }
      return triggers;
    }

    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
      if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
      {
        behaviors = new BehaviorCollection();
        obj.SetValue(BehaviorsProperty, behaviors);
      }
      return behaviors;
    }

    private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      (e.OldValue as IAttachedObject)?.Detach();
      (e.NewValue as IAttachedObject)?.Attach(obj);
    }
  }

  public abstract class Behavior : Animatable, IAttachedObject
  {
    private readonly Type _associatedType;
    private DependencyObject _associatedObject;

    internal Behavior(Type associatedType)
    {
      _associatedType = associatedType;
    }

    protected DependencyObject AssociatedObject => _associatedObject;

    DependencyObject IAttachedObject.AssociatedObject => _associatedObject;

    protected virtual void OnAttached() { }

    protected virtual void OnDetaching() { }

    public void Attach(DependencyObject dependencyObject)
    {
      if (dependencyObject == _associatedObject) return;
      if (_associatedObject != null) throw new InvalidOperationException("An instance of a behavior cannot be attached to more than one object at a time.");
      if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
        throw new InvalidOperationException($"{GetType().Name} can only be attached to {_associatedType.Name}.");
      _associatedObject = dependencyObject;
      OnAttached();
    }

    public void Detach()
    {
      OnDetaching();
      _associatedObject = null;
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
  }

  public abstract class Behavior<T> : Behavior where T : DependencyObject
  {
    protected Behavior() : base(typeof(T)) { }

    protected new T AssociatedObject => (T)base.AssociatedObject;
  }

  public abstract class TriggerAction : Animatable, IAttachedObject
  {
    private DependencyObject _associatedObject;

    public DependencyObject AssociatedObject => _associatedObject;

    internal void CallInvoke(object parameter) => Invoke(parameter);

    protected abstract void Invoke(object parameter);

    protected virtual void OnAttached() { }

    protected virtual void OnDetaching() { }

    public void Attach(DependencyObject dependencyObject)
    {
      if (dependencyObject == _associatedObject) return;
      _associatedObject = dependencyObject;
      OnAttached();
    }

    public void Detach()
    {
      OnDetaching();
      _associatedObject = null;
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
  }

  public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
  {
    protected new T AssociatedObject => (T)base.AssociatedObject;
  }

  [ContentProperty("Actions")]
  public abstract class TriggerBase : Animatable, IAttachedObject
  {
    private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
      "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

    public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

    private DependencyObject _associatedObject;

    protected TriggerBase()
    {
      SetValue(ActionsPropertyKey, new TriggerActionCollection());
    }

    public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

    public DependencyObject AssociatedObject => _associatedObject;

    /// <summary>Runs every action with the parameter (e.g. the event args).</summary>
    protected void InvokeActions(object parameter)
    {
      foreach (var action in Actions) action.CallInvoke(parameter);
    }

    protected virtual void OnAttached() { }

    protected virtual void OnDetaching() { }

    public void Attach(DependencyObject dependencyObject)
    {
      if (dependencyObject == _associatedObject) return;
      _associatedObject = dependencyObject;
      Actions.Attach(dependencyObject);
      OnAttached();
    }

    public void Detach()
    {
      OnDetaching();
      Actions.Detach();
      _associatedObject = null;
    }

    protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
  }

  /// <summary>Runs its actions when the named CLR event of the associated object is raised.</summary>
  public class EventTrigger : TriggerBase
  {
    public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
      nameof(EventName), typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

    private EventInfo _event;
    private Delegate _handler;

    public EventTrigger() { }

    public EventTrigger(string eventName)
    {
      EventName = eventName;
    }

    public string EventName
    {
      get => (string)GetValue(EventNameProperty);
      set => SetValue(EventNameProperty, value);
    }

    protected override void OnAttached()
    {
      base.OnAttached();
      RegisterEvent();
    }

    protected override void OnDetaching()
    {
      UnregisterEvent();
      base.OnDetaching();
    }

    private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var trigger = (EventTrigger)d;
      if (trigger.AssociatedObject == null) return;
      trigger.UnregisterEvent();
      trigger.RegisterEvent();
    }

    private void RegisterEvent()
    {
      var source = AssociatedObject;
      if (source == null || string.IsNullOrEmpty(EventName)) return;
      _event = source.GetType().GetEvent(EventName);
      if (_event == null) throw new ArgumentException($"Cannot find an event named \"{EventName}\" on type \"{source.GetType().Name}\".");
      var method = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
      _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
      _event.AddEventHandler(source, _handler);
    }

    private void UnregisterEvent()
    {
      if (_event != null && _handler != null && AssociatedObject != null) _event.RemoveEventHandler(AssociatedObject, _handler);
      _event = null;
      _handler = null;
    }

    private void OnEvent(object sender, EventArgs eventArgs) => InvokeActions(eventArgs);
  }

  /// <summary>Executes a command (with CommandParameter, or the event args when PassEventArgsToCommand is set).</summary>
  public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
  {
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
      nameof(Command), typeof(ICommand), typeof(InvokeCommandAction), null);

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
      nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction), null);

    public ICommand Command
    {
      get => (ICommand)GetValue(CommandProperty);
      set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
      get => GetValue(CommandParameterProperty);
      set => SetValue(CommandParameterProperty, value);
    }

    public bool PassEventArgsToCommand { get; set; }

    protected override void Invoke(object parameter)
    {
      if (AssociatedObject == null) return;
      var command = Command;
      if (command == null) return;
      var commandParameter = CommandParameter ?? (PassEventArgsToCommand ? parameter : null);
      if (command.CanExecute(commandParameter)) command.Execute(commandParameter);
    }

    protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
  }
}
