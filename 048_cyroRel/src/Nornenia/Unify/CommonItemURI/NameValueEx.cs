/*
 * Extends NameValue with the column type, length, scale and precision that describe the value, and
 * appends these to its text form. The four added properties are serialized through both
 * DataContract and ProtoBuf.
 */
using System;
using System.Text;
using ProtoBuf;
using System.Data;
using System.Runtime.Serialization;

#pragma warning disable 1591
namespace Nornenia.Unify.CommonItemURI
{
    [Serializable()]
    [ProtoContract, DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    [KnownType(typeof(DBNull))]
    public class NameValueEx : NameValue
    {
        [DataMember, ProtoMember(1)]
        public DbType DbType { get; set; }

        [DataMember, ProtoMember(2)]
        public int DataLength { get; set; }

        [DataMember, ProtoMember(3)]
        public int DataScale { get; set; }

        [DataMember, ProtoMember(4)]
        public int DataPrecision { get; set; }

        public NameValueEx()
        {
        }
        /// <summary>
        /// Scale and precision are set to 0, so ToString shows the length form whenever dataLength
        /// is positive.
        /// </summary>
        public NameValueEx(string name, object value, DbType dbType, int dataLength) : this(name, value, dbType, dataLength, 0, 0)
        {
        }

        public NameValueEx(string name, object value, DbType dbType, int dataLength, int dataScale, int dataPrecision) : base(name, value)
        {
            DbType = dbType;
            DataLength = dataLength;
            DataScale = dataScale;
            DataPrecision = dataPrecision;
        }
        /// <summary>
        /// Gets value indicating if the NameValueEx object value is a string type (i.e. DbType is AnsiString, AnsiStringFixedLength, String, or StringFixedLength).
        /// </summary>
        public bool IsString
        {
            get
            {
                return (DbType == DbType.AnsiString || DbType == DbType.AnsiStringFixedLength || DbType == DbType.String || DbType == DbType.StringFixedLength);
            }
        }
        /// <summary>
        /// Picks one bracket suffix: a positive DataLength wins, else a positive DataPrecision with
        /// the scale added only when it is non-zero, else the type alone. Examples: String with
        /// length 50 gives " [String(50)]", Decimal with precision 10 and scale 2 gives "
        /// [Decimal(10,2)]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());
            if (DataLength > 0)
                str.AppendFormat(" [{0}({1})]", DbType, DataLength);
            else if (DataPrecision > 0)
            {
                if (DataScale == 0)
                    str.AppendFormat(" [{0}({1})]", DbType, DataPrecision);
                else
                    str.AppendFormat(" [{0}({1},{2})]", DbType, DataPrecision, DataScale);
            }
            else
                str.AppendFormat(" [{0}]", DbType);
            return str.ToString();
        }
    }

#pragma warning restore 1591
}
