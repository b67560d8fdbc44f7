/*
 * Holds the item URI, template and target folder name for creating a folder from a template;
 * ToString writes all three as name=value pairs in one line, template first.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class CreateFolderFromTemplateRequestDTO : IItemUri
    {
        public string ItemUri { get; set; }
        public string Template { get; set; }
        public string TargetFolderName { get; set; }

        public override string ToString() => $"[{nameof(CreateFolderFromTemplateRequestDTO)}] " +
                                             $"template={Template}, " +
                                             $"itemUri={ItemUri}, " +
                                             $"targetFoldername={TargetFolderName}";

    }
}
