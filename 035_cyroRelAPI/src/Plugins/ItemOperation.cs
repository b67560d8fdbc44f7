/*
 * Save operation kinds passed to the classification and save hooks; Unknown is the default.
 */
namespace cyroRel.API.Plugins
{
  public enum ItemOperation
  {
    Unknown = 0,
    Create = 1,
    Update = 2,
    Move = 3,
    Copy = 4
  }
}
