/*
 * Models a JSON Patch document for both data-contract and Newtonsoft serialization: a document
 * holds a list of operations, each carrying op, path and from strings plus an optional value.
 * Operation<TModel> adds only constructors, so all data lives in the untyped base classes, and the
 * operation kind is worked out from the op string on demand rather than stored.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace cyroRel.Common.JsonPatch
{
    /// <summary>
    /// see cyroRel.Utils.JsonPatch.WcfJsonPatchDocument -> replace!
    /// </summary>
    [Obsolete("Same as cyroRel.Utils.JsonPatch.WcfJsonPatchDocument -> replace!", false)]
    [DataContract]
    public class JsonPatchDocument<TModel> where TModel : class
    {
        public JsonPatchDocument(IEnumerable<Operation<TModel>> operations = null)
        {
            // A null sequence becomes an empty list and any other is copied with ToList, so
            // Operations is never null and later changes to the caller's sequence don't show here.
            Operations = operations == null ? new List<Operation<TModel>>() : operations.ToList();
        }

        /// <summary>
        /// Get-only, so the list instance can't be swapped, though items can still be added or
        /// removed.
        /// </summary>
        [DataMember]
        public List<Operation<TModel>> Operations { get; }
    }

    /// <summary>
    /// see cyroRel.Utils.JsonPatch.WcfOperation -> replace!
    /// </summary>
    [Obsolete("Same as cyroRel.Utils.JsonPatch.WcfOperation -> replace!", false)]
    [DataContract]
    public class Operation<TModel> : Operation where TModel : class
    {
        public Operation() { }

        public Operation(string op, string path, string from) : base(op, path, from) { }

        public Operation(string op, string path, string from, object value) : base(op, path, from, value) { }
    }

    /// <summary>
    /// see cyroRel.Utils.JsonPatch.WcfOperation -> replace!
    /// </summary>
    [Obsolete("Same as cyroRel.Utils.JsonPatch.WcfOperation -> replace!", false)]
    [DataContract]
    public class Operation : OperationBase
    {
        public Operation() { }

        /// <summary>
        /// Passes a null value, so value stays null for ops that carry none.
        /// </summary>
        public Operation(string op, string path, string from) : this(op, path, from, null!) { }

        public Operation(string op, string path, string from, object value)
            : base(op, path, from)
        {
            this.value = value;
        }

        [DataMember]
        [JsonProperty("value")]
        public object value { get; set; }
    }

    /// <summary>
    /// see cyroRel.Utils.JsonPatch.WcfOperationBase -> replace!
    /// </summary>
    [Obsolete("Same as cyroRel.Utils.JsonPatch.WcfOperationBase -> replace!", true)]
    [DataContract]
    public class OperationBase
    {
        public OperationBase() { }

        public OperationBase(string op, string path, string from)
        {
            this.op = op;
            this.path = path;
            this.from = from;
        }

        /// <summary>
        /// Not serialized; parsed from op on each read, ignoring case, so "Replace" and "replace"
        /// give the same member, while a null or unknown op yields OperationType.Invalid.
        /// </summary>
        [JsonIgnore]
        public OperationType OperationType =>
            Enum.TryParse(op, true, out OperationType opType) ? opType : OperationType.Invalid;

        /// <summary>
        /// Lowercase member names with explicit JsonProperty names keep the wire keys as op, path,
        /// from and value.
        /// </summary>
        [DataMember]
        [JsonProperty("path")]
        public string path { get; set; }

        [DataMember]
        [JsonProperty("op")]
        public string op { get; set; }

        [DataMember]
        [JsonProperty("from")]
        public string from { get; set; }
    }
}
