// Stand-in for Prism.Mvvm.BindableBase (Prism library, not served by any registry here).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
  public abstract class BindableBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>Sets the field and raises PropertyChanged only when the value really changes.</summary>
    protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
      if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
      storage = value;
      RaisePropertyChanged(propertyName);
      return true;
    }

    protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
    {
      if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
      storage = value;
      onChanged?.Invoke();
      RaisePropertyChanged(propertyName);
      return true;
    }

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
    {
      PropertyChanged?.Invoke(this, args);
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
    }

    protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
    {
      OnPropertyChanged(PropertySupport.ExtractPropertyName(propertyExpression));
    }
  }

  public static class PropertySupport
  {
    public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
    {
      if (propertyExpression == null) throw new ArgumentNullException(nameof(propertyExpression));
      if (!(propertyExpression.Body is MemberExpression member)) throw new ArgumentException("The expression is not a member access expression.", nameof(propertyExpression));
      if (!(member.Member is PropertyInfo property)) throw new ArgumentException("The member access expression does not access a property.", nameof(propertyExpression));
      if (property.GetMethod == null || property.GetMethod.IsStatic) throw new ArgumentException("The referenced property is a static property.", nameof(propertyExpression));
      return member.Member.Name;
    }
  }
}
