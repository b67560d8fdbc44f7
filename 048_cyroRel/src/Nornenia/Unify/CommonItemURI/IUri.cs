/*
 * Contract for an item address that knows its module and optional parent and exposes several URL
 * and path forms.
 */
namespace Nornenia.Unify.CommonItemURI
{
    public interface IUri
    {
        string Module { get; }
        IUri? Parent { get; }

        string Url { get; }
        string ShortUrl { get; }
        string EncodedUrl { get; }
        string RootUrl { get; }
        string HierarchyPath { get; }
    }
}
