using System;

namespace cyroRel.Common.Drive
{
    public interface IDriveBreadcrumb
    {
        // drive breadcrumb: "#" + String(Int64("#/123")+1) + Int64("#/123")
        string Breadcrumb { get; }
    }
}
