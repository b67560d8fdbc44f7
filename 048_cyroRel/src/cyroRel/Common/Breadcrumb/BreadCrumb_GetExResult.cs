namespace cyroRel.Common.Breadcrumb
{
    /// <summary>Result of IBreadcrumbBuilderEx.BreadCrumb_GetExAsync: the breadcrumb data of the item.</summary>
    public class BreadCrumb_GetExResult
    {
        public BreadcrumbData bcData { get; set; }

        public BreadCrumb_GetExResult() { }
        public BreadCrumb_GetExResult(BreadcrumbData data) { bcData = data; }
        /// <summary>True when the item and its first parent could not be read (035 BreadcrumbBuilderEx climbs to the next readable ancestor).</summary>
        public bool ParentNotFound { get; set; }
        public BreadCrumb_GetExResult(BreadcrumbData data, bool parentNotFound) { bcData = data; ParentNotFound = parentNotFound; }
    }
}
