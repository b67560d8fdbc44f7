using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// The implementation of the transfer object to represent a query result.
    ///
    /// Data ordering (not schema) are derived from the input <see cref="VirtualPresenterPageRequest"/>
    /// </summary>
    [CollectionDataContract]
    [KnownType(typeof(List<int>))]
    [KnownType(typeof(List<string>))]
    [KnownType(typeof(List<DateTimeOffset>))]
    [KnownType(typeof(List<long>))]
    [KnownType(typeof(List<DateTime>))]
    [KnownType(typeof(List<TimeSpan>))]
    [KnownType(typeof(List<double>))]
    [KnownType(typeof(List<decimal>))]
    [KnownType(typeof(List<short>))]
    [KnownType(typeof(List<uint>))]
    [KnownType(typeof(List<ulong>))]
    [KnownType(typeof(List<ushort>))]
    [KnownType(typeof(List<byte>))]
    [KnownType(typeof(List<sbyte>))]
    [KnownType(typeof(List<float>))]
    public class VirtualPresenterPageResult:List<Dictionary<string, object>>
    {
        public List<Dictionary<string, object>> ToListDict()
        {
            // The result is a new plain list holding the same dictionary instances. Rows are not
            // copied, so changing one affects this result as well.
            var returnList = new List<Dictionary<string, object>>();
            returnList.AddRange(this);
            return returnList;
        }
    }
}
