/*
 * Data contracts for the messages exchanged between expander and compressor. One request shape
 * serves every command. The response has a shared base for Count and Schema and two page variants:
 * an untyped VirtualPresenterPageResult and a typed T array. Members marked EmitDefaultValue =
 * false are left out of the serialized form while they hold null or 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <summary>
    /// Request is always written, even as null for ResetCache, while SelectFilter is written only
    /// when it is set.
    /// </summary>
    [DataContract]
    public class CompressedDataSourceRequest
    {
        /// <summary>
        /// Processing command
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = true)]
        public RequestCommand Command { get; set; }

        /// <summary>
        /// Page request (not needed for ResetCache)
        /// </summary>
        [DataMember(IsRequired = true, EmitDefaultValue = true)]
        public VirtualPresenterPageRequest? Request { get; set; }

        /// <summary>
        /// Select filter, mandatory for GetPositionForSelect
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public VirtualPresenterFilter? SelectFilter { get; set; }
    }

    [DataContract]
    public abstract class CompressedDataSourceReponseBase
    {
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public List<VirtualPresenterFilter>? Filter { get; set; }

        /// <summary>
        /// A count of 0 is not emitted and reads back as the default 0, so a sent 0 and an absent
        /// count look the same to the receiver.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int Count { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public VirtualPresenterSchema? Schema { get; set; }
    }

    [DataContract]
    public class CompressedDataSourceReponse :  CompressedDataSourceReponseBase
    {
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public VirtualPresenterPageResult? Page { get; set; }
    }

    /// <summary>
    /// Page is a T array, so every element must be serializable by whichever response serializer is
    /// in use.
    /// </summary>
    [DataContract]
    public class CompressedDataSourceReponse<T> : CompressedDataSourceReponseBase
    {
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public T[]? Page { get; set; }
    }
}
