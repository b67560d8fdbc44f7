/*
 * Returns a named icon in a given color as a Base64 string; IsDefault is a flag on the provider.
 */
namespace cyroRel.WF.Abstractions.Services
{
    public interface IIconProvider
    {
        public string GetBase64Icon(string name, string color);
        bool IsDefault { get; }
    }
}
