/*
 * Lists the tree refresh modes; NotSet is zero, the default.
 */
namespace cyroRel.API.Events
{
  public enum TreeRefreshMode
  {
    NotSet = 0,
    UpdateChildren = 1,
    UpdateChildrenWithoutCheck = 2,
    UpdateItemWithChilds = 3,
    UpdateItem = 4,
    UpdateParent = 5
  }
}
