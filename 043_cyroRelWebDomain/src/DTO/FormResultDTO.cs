/*
 * Describes a form as returned to clients: its fields, attributes, layout, lock state and an etag,
 * with a lookup by common name over both field lists. DocFormResultDTO is the same form flagged as
 * a document, LockResultDTO holds who locked it, on which machine and when, and
 * SearchFormResultDTO describes a search form with its field definitions, sorts and scope.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class FormResultDTO : IFormResultDTO
    {
        public string Etag { get; set; }
        /// <summary>
        /// Never serialized, so it stays with server code.
        /// </summary>
        [JsonIgnore]
        public string ContentType { get; set; }
        public bool IsDoc { get; set; }
        public string Name { get; set; }
        public IList<FormFieldDTO> Fields { get; set; }
        public int LabelWidth { get; set; }
        public string FormTitle { get; set; }
        public string LayoutXml { get; set; }
        public IList<FieldDefinitionDTO> Attributes { get; set; }
        public bool IsLocked { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public LockResultDTO LockInfo { get; set; }

        /// <summary>
        /// Searches Fields first, then Attributes, comparing names with case ignored; fields with a
        /// null name never match. For example "title" finds a field named Title in Fields before
        /// any attribute of that name. Returns null if neither list matches or both lists are null.
        /// The cast gives the attribute match the indexer's return type.
        /// </summary>
        public FieldDefinitionWithExtrasBaseDTO this[string commonName] =>
            Fields?.FirstOrDefault(f => f.Name?.Equals(commonName, System.StringComparison.OrdinalIgnoreCase) ?? false)
            ?? (FieldDefinitionWithExtrasBaseDTO)Attributes?.FirstOrDefault(f => f.Name?.Equals(commonName, System.StringComparison.OrdinalIgnoreCase) ?? false);

        public override string ToString() => $"[{nameof(FormResultDTO)}] " +
                                             $"formatId={FormatId}, " +
                                             $"isDoc={IsDoc}, " +
                                             $"{nameof(Name)}={Name}, " +
                                             $"{nameof(Fields)}={Fields}, " +
                                             $"{nameof(LabelWidth)}={LabelWidth}, " +
                                             $"isLocked={IsLocked}, " +
                                             $"etag={Etag}";

        /// <summary>
        /// Starts at -1, so a form whose format was never set reports -1.
        /// </summary>
        public int FormatId { get; set; } = -1;
    }

    [ExcludeFromCodeCoverage]
    public class DocFormResultDTO : FormResultDTO
    {
        /// <summary>
        /// Sets IsDoc at construction, so a new DocFormResultDTO reports itself as a document
        /// unless the flag is changed later.
        /// </summary>
        public DocFormResultDTO()
        {
            IsDoc = true;
        }
    }

    [ExcludeFromCodeCoverage]
    public class LockResultDTO
    {
        public int LockedById { get; set; }
        public string LockedByName { get; set; }
        public string LockedOnMachine { get; set; }
        /// <summary>
        /// LockedDate is text and is serialized; LockedDateTime is ignored by JSON, and nothing
        /// here keeps the two in step.
        /// </summary>
        public string LockedDate { get; set; }
        [JsonIgnore]
        public System.DateTime LockedDateTime { get; set; }

        public override string ToString() =>
             $"[{nameof(LockResultDTO)}] " +
             $"lockedById={LockedById}, " +
             $"lockedByName={LockedByName}, " +
             $"lockedOnMachine={LockedOnMachine}, " +
             $"lockedDate={LockedDate}";
    }

    [ExcludeFromCodeCoverage]
    public class SearchFormResultDTO : IFormResultDTO, IItemUri
    {
        public string Name { get; set; }
        public string LayoutXml { get; set; }
        public IList<SearchFieldDefinitionDTO> Attributes { get; set; }
        /// <summary>
        /// Omitted from the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<SearchSortDTO> Sorts { get; set; }
        public string ItemUri { get; set; }
        public SearchScopeDTO Scope { get; set; }

        public int LabelWidth { get; set; }

        public override string ToString()
        {
            return $"[{nameof(SearchFormResultDTO)}] " +
                   $"{nameof(Name)}={Name}" +
                   $"{nameof(LabelWidth)}={LabelWidth}, ";
        }
    }
}
