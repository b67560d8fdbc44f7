/*
 * Hands the previous and the replacement hierarchy provider to handlers of a provider change, both
 * fixed at construction.
 */
using cyroRel.API.Interfaces;

using System;

using ThreadingTask = System.Threading.Tasks.Task;

namespace cyroRel.API.Interfaces
{
	public class HierarchyProviderChangedEventArgs : EventArgs
	{
		public HierarchyProviderChangedEventArgs(IHierarchyProvider oldProvider, IHierarchyProvider newProvider)
		{
			OldProvider = oldProvider;
			NewProvider = newProvider;
		}

		public IHierarchyProvider OldProvider { get; }
		public IHierarchyProvider NewProvider { get; }
	}
}
