/*
 * Base class for the view models, built on Prism's BindableBase. It holds an event aggregator and
 * a hierarchy provider, taken either from the shared service instances or from constructor
 * arguments. It adds setters that raise PropertyChanged only when the value actually differs.
 */
using cyroRel.API;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System.Runtime.CompilerServices;
using cyroRel.Utils;

namespace cyroRel.Forms.ViewModel
{
	public class ViewModelBase : BindableBase
	{
		protected readonly IEventAggregator _eventAggregator;
		protected IHierarchyProvider _hierarchyProvider;
		public IHierarchyProvider HierarchyProvider => _hierarchyProvider;
		public ViewModelBase()
		{
			_eventAggregator = EventAggregatorService.Instance.EventAggregator;
			_hierarchyProvider = Services.HierarchyProviderService.Instance.HierarchyProvider;
		}

		public ViewModelBase(IEventAggregator eventAggregator, IHierarchyProvider hierarchyProvider)
		{
			_eventAggregator = eventAggregator;
			_hierarchyProvider = hierarchyProvider;
		}

		protected void Notify([CallerMemberName] string propertyName = null)
		{
			RaisePropertyChanged(propertyName);
		}

		public Helper.DebugUIManager DebugUIManager => Helper.DebugUIManager.Instance;


		public bool SetProperty<T, V>(T target, System.Linq.Expressions.Expression<System.Func<T, V>> propertyExpression, V value, [CallerMemberName] string propertyName = null)
		{
			// The expression is compiled on every call to read target's current value; on a change
			// SetPropertyValue writes the new value and the calling member's name is notified.
			if (Equals(propertyExpression.Compile()(target), value))
			{
				return false;
			}
			target.SetPropertyValue(propertyExpression, value);
			RaisePropertyChanged(propertyName);
			return true;
		}
		protected bool SetArrayProperty<TValue>(ref TValue[] backingField, TValue[] newValue, [CallerMemberName] string propertyName = null)
		{
			// Returns false without notifying when ArrayEquals reports the arrays as equal.
			if (backingField.ArrayEquals(newValue))
			{
				return false;
			}
			backingField = newValue;
			RaisePropertyChanged(propertyName);
			return true;
		}
	}
}
