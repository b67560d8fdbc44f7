/*
 * Holds the item URI and display name for adding a favorite; ToString writes both in one line,
 * such as [AddFavoriteRequestDTO] itemUri=a, name=b.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class AddFavoriteRequestDTO : IItemUri
    {
        public string ItemUri { get; set; }
        public string Name { get; set; }

        public override string ToString() => $"[{nameof(AddFavoriteRequestDTO)}] " +
                                          $"itemUri={ItemUri}, " +
                                          $"name={Name}";
    }
}
