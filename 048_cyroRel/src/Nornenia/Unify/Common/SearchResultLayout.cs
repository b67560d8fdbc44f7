using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// List is 0 and the default.
    /// </summary>
    public enum SearchResultLayout
    {
        List = 0,
        Grid = 1,
        Map = 2,
        Calendar = 3,
        // the default layout (0) under the name SearchFormResult.IsDefault uses
        Id = List,
        // 003 SearchFormWizard: the default (folder) layout, stored without a Result when it has no columns
        FolderLayout = List
    }
}
