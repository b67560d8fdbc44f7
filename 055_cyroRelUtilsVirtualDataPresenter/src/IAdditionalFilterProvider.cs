namespace cyroRel.Utils.VirtualDataPresenter;

// Implemented by AdditionalFilterProvider(.2).cs.
/// <summary>
/// A data provider that adds an additional filter to every request it hands on to its base provider.
/// </summary>
public interface IAdditionalFilterProvider : IDataProvider, IAdditionalFilterProviderBase
{
}

/// <inheritdoc cref="IAdditionalFilterProvider" />
public interface IAdditionalFilterProvider<T> : IDataProvider<T>, IAdditionalFilterProviderBase
{
}
