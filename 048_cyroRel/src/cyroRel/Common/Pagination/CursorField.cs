using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.Pagination
{
    /// <summary>
    /// Represents a field in a cursor for pagination.
    /// </summary>
    [ProtoContract]
    public sealed class CursorField
    {
        /// <summary>
        /// Gets or sets the sort key used for ordering results.
        /// </summary>
        [ProtoMember(1)]
        public string SortKey { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the CursorField class.
        /// </summary>
        public CursorField()
        {
        }

        /// <summary>
        /// Constructs a CursorField with the specified parameters.
        /// </summary>
        /// <param name="sortKey">The field name from the view that has been set as the sort key.</param>
        /// <param name="direction">The direction of the compare relative to the anchor value (less than, greater than, and so on)</param>
        /// <param name="anchorValue">The anchor point against which results are compared.</param>
        /// <param name="alias">The alias name to be used in a SQL query (if required).</param>
        /// <exception cref="ArgumentNullException">Thrown when sortKey is null.</exception>
        public CursorField(string sortKey, CursorFieldOperator direction, object anchorValue, string? alias = null)
        {
            // The sort key must not be null. Direction, anchor and alias are taken as given, and a
            // null anchor is allowed.
            this.SortKey = sortKey ?? throw new ArgumentNullException(nameof(sortKey));
            this.Direction = direction;
            this.AnchorValue = anchorValue;
            this.Alias = alias;
        }

        /// <summary>
        /// The alias name to be used in a SQL query (if required). e.g. 'acs' as in ... WHERE acs.id >= 10 AND ...
        /// </summary>
        [ProtoMember(2)]
        public string? Alias { get; set; }

        /// <summary>
        /// The direction of the compare relative to the anchor value (less than, greater than, and so on)
        /// </summary>
        [ProtoMember(3)]
        public CursorFieldOperator Direction { get; set; }

        /// <summary>
        /// The anchor point against which results are compared.
        /// </summary>
        public object? AnchorValue { get; set; }
        
        /// <summary>
        /// The anchor point against which results are compared for use with gRPC services. We have an implicit
        /// mapping from object? to enable the cursors to be correctly serialized.
        /// </summary>
        [JsonIgnore]
        [ProtoMember(4)]
        [XmlIgnore]
        public AnyType? GrpcAnchorValue
        {
            // Protobuf-net writes this wrapped value because AnchorValue is an untyped object and
            // has no ProtoMember of its own.
            get { return AnchorValue.ToAnyType(); }
            set
            {
                // A value that unwraps to null is ignored, so the last non-null anchor is kept
                // instead of being cleared.
                var anchorValue = value.FromAnyType();
                if (anchorValue != null)
                {
                    AnchorValue = anchorValue;
                }
            }
        }
        /// <summary>
        /// Returns a string that represents the current CursorField instance, including its fields.
        /// </summary>
        /// <returns>A string containing the names and values of all properties in the CursorField instance.</returns>
        public override string ToString()
        {
            // The alias is left out of the text when it is null or empty.
            string alias = string.IsNullOrEmpty(this.Alias) ? string.Empty : $"Alias='{Alias}', ";
            return $"[{nameof(CursorField)}]: " + 
                   $"{alias}" +
                   $"{nameof(SortKey)}='{SortKey}', " +
                   $"{nameof(AnchorValue)}='{AnchorValue.ToStringEx()}', " +
                   $"{nameof(AnchorValue)}Type='{AnchorValue?.GetType().ToStringEx()}', " + 
                   $"{nameof(Direction)}='{Direction}'";
        }
    }
}
