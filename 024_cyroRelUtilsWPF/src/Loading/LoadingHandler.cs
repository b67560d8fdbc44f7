using System;

namespace cyroRel.Utils.WPF.Loading;

/// <summary>
/// Class which determines a resource which is loading.
/// </summary>
public class LoadingHandler : ILoadingHandler
{
    /// <summary>
    /// Gets the loading messages model.
    /// </summary>
    /// <value>The loading messages model.</value>
    protected internal Func<LoadingMessagesModel> LoadingMessagesModel { get; }

    /// <summary>
    /// Gets the is loading <see cref="Action{Boolean}" />.
    /// </summary>
    /// <value>The is loading <see cref="Action{Boolean}" />.</value>
    protected Action<bool> IsLoading { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadingHandler" /> class.
    /// </summary>
    /// <param name="loadingMessagesModel">The loading messages model.</param>
    /// <param name="isLoading">The is loading <see cref="Action{Boolean}" />.</param>
    /// <exception cref="System.ArgumentNullException">
    /// loadingMessagesModel
    /// or
    /// isLoading
    /// </exception>
    public LoadingHandler(Func<LoadingMessagesModel> loadingMessagesModel, Action<bool> isLoading)
    {
        // Both delegates are checked here so every scope created by Enter receives non-null ones.
        LoadingMessagesModel = loadingMessagesModel ?? throw new System.ArgumentNullException(nameof(loadingMessagesModel));
        IsLoading = isLoading ?? throw new System.ArgumentNullException(nameof(isLoading));
    }

    /// <summary>
    /// This is an explicit interface implementation, so it is reachable only through
    /// ILoadingHandler. Each call creates a new scope that shares this handler's delegates, and the
    /// handler keeps no reference to it.
    /// </summary>
    LoadingHandlerScope ILoadingHandler.Enter(string message, bool allowCancel)
    {
        var scope = new LoadingHandlerScope(LoadingMessagesModel, IsLoading, message, allowCancel);
        return scope;
    }
}
