using System;

namespace cyroRel.DependencyInjection
{
  /// <summary>
  /// Process-wide access to the application's service provider, for code that cannot take it by
  /// injection (e.g. value converters created by XAML). The host sets Provider at start-up.
  /// </summary>
  public static class ServiceLocator
  {
    private static IServiceProvider _provider = new EmptyServiceProvider();

    /// <summary>
    /// The application's provider. Until the host sets one, an empty provider answers null for
    /// every service; setting null restores it.
    /// </summary>
    public static IServiceProvider Provider
    {
      get => _provider;
      set => _provider = value ?? new EmptyServiceProvider();
    }

    private sealed class EmptyServiceProvider : IServiceProvider
    {
      public object GetService(Type serviceType) => null;
    }
  }
}
