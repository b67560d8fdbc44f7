/*
 * Result event arguments for hierarchy provider operations: the user add, user remove and AD group
 * removal classes add nothing to the base, while search, domain, group and sync results carry
 * their data as members.
 */
using System.Collections.Generic;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;
public class UserAddToGroupCompletedEventArgs : HierarchyProviderEventArgs
{
  public UserAddToGroupCompletedEventArgs()
  {
  }
}

public class UserRemoveFromGroupCompletedEventArgs : HierarchyProviderEventArgs
{
  public UserRemoveFromGroupCompletedEventArgs()
  {
  }
}

public class DoFulltextSearchCompletedEventArgs : HierarchyProviderEventArgs
{
  public int TotalCount { get; set; }
  public List<SearchResultItem> SearchResults { get; set; }
  public DoFulltextSearchCompletedEventArgs() { }
}

public class GetAdDomainsCompletedEventArgs : HierarchyProviderEventArgs
{
  /// <summary>
  /// A public field, not a property, with no initializer, so it stays null until the producer
  /// assigns it.
  /// </summary>
  public List<string> Domains;

  public override string ToString()
  {
    // Joins the base text with the domains rendered by ToStringJoin using a comma and space
    // separator.
    return $"{nameof(GetAdDomainsCompletedEventArgs)}: ({base.ToString()}), Domains='{Domains.ToStringJoin(", ")}'";
  }
}

public class GetADGroupsCompletedEventArgs : HierarchyProviderEventArgs
{
  public List<UnifyGroup> Groups { get; set; }

  public GetADGroupsCompletedEventArgs()
  {
  }
}

public class SyncADGroupCompletedEventArgs : HierarchyProviderEventArgs
{
  public string JobId { get; set; }
  public SyncADGroupCompletedEventArgs()
  {
  }
}

public class RemoveADGroupCompletedEventArgs : HierarchyProviderEventArgs
{
  public RemoveADGroupCompletedEventArgs()
  {
  }
}
