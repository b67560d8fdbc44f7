
namespace cyroRel.API.Plugins
{
  /// <summary>
  /// Plugin interface to be able to return an icon for each item
  /// </summary>
  public interface IItemIcon
  {
    /// <summary>
    /// Return an icon path for a single item using its ItemUri. Null is the default value when nothing is specifically defined.
    /// </summary>
    /// <param name="itemUri">ItemUri for the specified item</param>
    /// <returns>Icon path in string format</returns>
    string IconPathForItem(string itemUri);
    /// <summary>
    /// Return an icon overlay path for a single item using its ItemUri. Null is the default value when nothing is specifically defined.
    /// </summary>
    /// <param name="itemUri">ItemUri for the specified item</param>
    /// <returns>Icon path for the overlay in string format</returns>
    string IconOverlayPathForItem(string itemUri);
  }
}
