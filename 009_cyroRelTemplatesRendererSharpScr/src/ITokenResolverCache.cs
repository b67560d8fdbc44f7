namespace cyroRel.Templates.Renderer.SharpScript
{
    /// <summary>
    /// Cache of resolved token values for one render, so each token is resolved once.
    /// </summary>
    public interface ITokenResolverCache
    {
        /// <summary>Stores a resolved value (null is not stored) and returns it.</summary>
        object AddToCache(string key, object value);

        /// <summary>The cached value of <paramref name="key"/>, if any.</summary>
        bool TryGet(string key, out object value);
    }
}
