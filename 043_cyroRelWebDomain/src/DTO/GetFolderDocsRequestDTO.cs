using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class GetFolderDocsRequestDTO : IItemUri
    {
        //-- as usual the folder itemuri of the directory we are getting documents from
        public string ItemUri { get; set; }

        //-- Which page of results to return
        [DefaultValue(0)]
        public int PageNum { get; set; }

        //-- a list of sorts to apply
        [DefaultValue(null)]
        public IList<DocListSortRequestDTO> Sorts { get; set; }

        //-- A list of filters to apply
        [DefaultValue(null)]
        public IList<DocListFilterRequestDTO> Filters { get; set; }

        //-- true to return documents from nested subfolders ... 
        public bool IsDeep { get; set; }

        //-- which commonnames of the doc to return with the results
        [DefaultValue(null)]
        public IList<string> Cols { get; set; }

        /// <summary>
        /// Log summary. Sorts and filters print as their list type names, not their entries.
        /// </summary>
        public override string ToString() => $"[{nameof(GetFolderDocsRequestDTO)}] " +
                                              $"itemUri={ItemUri}, " +
                                              $"pageNum={PageNum}, " +
                                              $"sorts={Sorts}, " +
                                              $"filters={Filters}";
    }
}
