using System;

namespace cyroRel.API
{
  /// <summary>The extension forms of TaskResultTools.NewSuccessTaskResult/NewFailureTaskResult that BreadcrumbBuilder (HierarchyProvider.UserResourcesAndBreadcrumb.cs) calls.</summary>
  internal static class TaskResultCreateExtensions
  {
    public static TaskResult<T> NewSuccessTaskResult<T>(this T result) => TaskResultTools.NewSuccessTaskResult(result);

    public static TaskResult<T> NewFailureTaskResult<T>(this Exception exception) => TaskResultTools.NewFailureTaskResult<T>(exception);
  }
}
