using System;
using System.Threading.Tasks;
using cyroRel.Common;

namespace cyroRel.API.Breadcrumb
{
  /// <summary>
  /// The design-time builder BreadcrumbBuilderExFactory.CreateForDesign uses (the builder-side twin of NullBreadcrumbProviderEx):
  /// it reads nothing and gives no breadcrumb data.
  /// </summary>
  [Obsolete("Only useful at design time", true)]
  public class NullBreadcrumbBuilderEx : cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx
  {
    public Task<cyroRel.Common.Breadcrumb.BreadCrumb_GetExResult> BreadCrumb_GetExAsync(string itemUri, string webDavName, BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN)
      => Task.FromResult(new cyroRel.Common.Breadcrumb.BreadCrumb_GetExResult(null, parentNotFound: false));
  }
}
