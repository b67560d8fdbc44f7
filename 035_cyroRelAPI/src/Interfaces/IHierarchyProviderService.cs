using cyroRel.API.Interfaces;

using System;

namespace cyroRel.API.Interfaces
{

	/// <summary>
	/// Provides access to and stays updated with the latest <see cref="IHierarchyProvider"/> instance.
	/// </summary>
	public interface IHierarchyProviderService
	{
		/// <summary>
		/// Retrieves the latest <see cref="IHierarchyProvider"/> instance.
		/// </summary>
		IHierarchyProvider HierarchyProvider { get; }

		/// <summary>
		/// Event raised when a new <see cref="IHierarchyProvider"/> instance is available.
		/// </summary>
		event EventHandler<HierarchyProviderChangedEventArgs> HierarchyProviderChanged;
	}
}
