using System;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using ProtoBuf;
using LenType = Nornenia.DB.LenType;

namespace HierarchyCommon
{
    /// <summary>
    /// Abstract base class for repository fields
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude(100, typeof(RepositoryField))]
    [DebuggerDisplay("RepositoryFieldID={RepositoryFieldID} ColumnName={ColumnName}")]
    public abstract class AbstractRepositoryField
    {
        /// <summary>
        /// Gets or sets the repository field identifier
        /// </summary>
        [XmlAttribute]
        [ProtoMember(1)]
        public int RepositoryFieldID { get; set; }

        /// <summary>
        /// Gets or sets the repository identifier
        /// </summary>
        [XmlAttribute]
        [ProtoMember(2)]
        public int RepositoryID { get; set; }

        /// <summary>
        /// Gets or sets the name of the column
        /// </summary>
        [XmlAttribute]
        [ProtoMember(3)]
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the type
        /// </summary>
        [XmlIgnore]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the type of the repository field
        /// </summary>
        [XmlAttribute]
        [ProtoMember(5)]
        public FieldType DataType { get; set; }

        /// <summary>
        /// Gets or sets the database type
        /// </summary>
        [XmlAttribute]
        [ProtoMember(6)]
        public DbType DbType { get; set; }

        /// <summary>
        /// Gets or sets the length of the data
        /// </summary>
        [XmlAttribute]
        [ProtoMember(7)]
        public int DataLength { get; set; }

        /// <summary>
        /// Gets or sets the data precision
        /// </summary>
        [XmlAttribute]
        [ProtoMember(8)]
        public int DataPrecision { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether nullable
        /// </summary>
        [XmlAttribute]
        [ProtoMember(9)]
        public bool Nullable { get; set; }

        /// <summary>
        /// Gets or sets the ACL identifier
        /// </summary>
        [XmlIgnore]
        [ProtoMember(10)]
        public int AclID { get; set; }
        
        /// <summary>
        /// Gets or sets the classify level identifier
        /// </summary>
        [XmlIgnore]
        [ProtoMember(11)]
        public int ClassifLevelID { get; set; }

        /// <summary>
        /// Gets or sets the name of the web link
        /// </summary>
        [XmlIgnore]
        [ProtoMember(12)]
        public string WebLinkName { get; set; }
        
        /// <summary>
        /// Gets or sets the component identifier
        /// </summary>
        [XmlAttribute]
        [ProtoMember(13)]
        public string ComponentID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is primary key
        /// </summary>
        [XmlAttribute]
        [ProtoMember(14)]
        public bool IsPrimaryKey { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this item is indexed
        /// </summary>
        [XmlIgnore]
        [ProtoMember(15)]
        public bool Indexed { get; set; }

        /// <summary>
        /// Checks if db type is any kind of string
        /// </summary>
        [XmlIgnore]
        public bool IsStringDbType => DbType == DbType.AnsiString || DbType == DbType.AnsiStringFixedLength ||
                                      DbType == DbType.String || DbType == DbType.StringFixedLength;

        /// <summary>
        /// Gets or sets a value indicating whether to tokenize
        /// </summary>
        [XmlAttribute]
        [ProtoMember(16)]
        public bool Tokenize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether exclude from full text index
        /// </summary>
        [XmlAttribute]
        [ProtoMember(17)]
        public bool ExcludeFromFT { get; set; }
        
        /// <summary>
        /// Gets or sets the scale
        /// </summary>
        [ProtoMember(18)]
        public int? Scale { get; set; }

        /// <summary>
        /// Builds the column description used for database access; note that it may overwrite
        /// DataPrecision with DataLength as a side effect, so calling it changes this object.
        /// </summary>
        public ColumnInfo ToColumnInfo(bool isMSSQL)
        {
            // Auto and zero are the defaults kept when Type is null, apart from a negative
            // DataLength, which still forces len to int.MaxValue below.
            var lenType = LenType.none;
            var len = 0;

            if (Type != null)
            {
                // This check runs first, so datetime2 on MSSQL gets Max even though its name
                // contains DATE and would otherwise skip length handling.
                if (isMSSQL && Type.Equals("datetime2", StringComparison.InvariantCultureIgnoreCase))
                {
                    //MSSql datetime2(7) causes DB error while setting datetime in the DbParameter
                    //'The data types datetime2 and datetime are incompatible in the equal to operator.'
                    lenType = LenType.len;
                }
                else if (Type.IndexOf("DATE", StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    //exclude DATE, DATETIME, TIMESTAMP 
                    if (DataPrecision > 0 && Scale > 0) //precision & scale
                    {
                        //this is number, because it has both precision and scale
                        lenType = LenType.precAndScale;
                    }
                    else if (DataPrecision > 0 && Scale == 0) //precision AND NO scale
                    {
                        // Scale must be exactly zero here; a null Scale with a positive precision
                        // falls through to the Max branch below.
                        lenType = LenType.prec;
                    }
                    else
                    {
                        // Covers types with no precision, or a null or negative Scale; the length
                        // is copied into DataPrecision, which is passed on as the length below.
                        DataPrecision = DataLength;
                        lenType = LenType.len;
                    }

                    len = DataPrecision;
                }

                if (Type.Equals("NVARCHAR", StringComparison.InvariantCultureIgnoreCase)
                    || Type.Equals("NVARCHAR2", StringComparison.InvariantCultureIgnoreCase)
                    || Type.Equals("NCHAR", StringComparison.InvariantCultureIgnoreCase) ||
                    Type.Equals("NCHAR2", StringComparison.InvariantCultureIgnoreCase))
                {
                    // National character types store two bytes per character, so a byte length of
                    // 200 gives 100 characters; an odd length rounds down.
                    if (DataLength >= 0)
                    {
                        len = DataLength / 2;
                    }
                    else
                    {
                        // A negative length is treated as unbounded.
                        len = int.MaxValue;
                    }
                }

                if (Type.Equals("TEXT", StringComparison.InvariantCultureIgnoreCase) || Type.Equals("NTEXT", StringComparison.InvariantCultureIgnoreCase)
                    || Type.Equals("CLOB", StringComparison.InvariantCultureIgnoreCase) || Type.Equals("NCLOB", StringComparison.InvariantCultureIgnoreCase)
                    || Type.Equals("IMAGE", StringComparison.InvariantCultureIgnoreCase) || Type.Equals("BLOB", StringComparison.InvariantCultureIgnoreCase)
                    || Type.Equals("XML", StringComparison.InvariantCultureIgnoreCase) || Type.Equals("XMLTYPE", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Large object and XML types are always unbounded, whatever DataLength says.
                    len = int.MaxValue;
                }
            }

            // Applies to every type, including when Type is null, and overrides any length
            // computed above.
            if (DataLength < 0)
            {
                len = int.MaxValue;
            }

            // A null Scale is passed on as zero.
            return new ColumnInfo(ColumnName, DbType, Type, lenType, len, Scale ?? 0, Nullable);
        }
    }

    /// <summary>
    /// Class supplying the repository fields
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class RepositoryField : AbstractRepositoryField, Nornenia.API.Loader.IComponent
    {
        /// <summary>
        /// Variable holding the dependent components
        /// </summary>
        private Nornenia.API.Loader.DependentObjectList dependentObjects;

        /// <summary>
        /// Gets or sets the identifier
        /// </summary>
        [XmlIgnore]
        public int ID
        {
            // ID is an alias of RepositoryFieldID, so both always hold the same value.
            get => RepositoryFieldID;
            set => RepositoryFieldID = value;
        }

        /// <summary>
        /// Gets or sets the dependent objects
        /// </summary>
        [ProtoMember(1)]
        public Nornenia.API.Loader.DependentObjectList DependentObjects
        {
            // Created on first read, so callers never see null even after deserialization leaves
            // the field unset.
            get
            {
                if (this.dependentObjects == null)
                {
                    this.dependentObjects = new Nornenia.API.Loader.DependentObjectList();
                }

                return this.dependentObjects;
            }

            set => this.dependentObjects = value;
        }

        /// <summary>
        /// Remove the link of the other component using this component
        /// </summary>
        /// <param name="component">The component does not use this component anymore.</param>
        /// <returns>True if the operation is successful, otherwise false.</returns>
        public bool RemoveDependency(Nornenia.API.Loader.IComponent component)
        {
            // Passing DependentObjects rather than the field means the list exists before removal
            // is attempted.
            return Nornenia.API.Loader.DependentObjectList.RemoveDependency(this.DependentObjects, component, this);
        }

        /// <summary>
        /// Gets or sets the internal identifier
        /// </summary>
        [XmlAttribute]
        [ProtoMember(2)]
        public string InternalID
        {
            // Format is "RepositoryInternalID+ColumnName"; with RepositoryInternalID null the
            // result starts with "+".
            get => this.RepositoryInternalID + "+" + this.ColumnName;
            set
            {
                // Values without "+" set only ColumnName and leave RepositoryInternalID unchanged.
                if (value != null && value.Contains("+"))
                {
                    // Only the first two parts are used; anything after a second "+" is dropped,
                    // so a column name holding "+" does not round-trip.
                    var xx = value.Split('+');
                    this.RepositoryInternalID = xx[0];
                    this.ColumnName = xx[1];
                }
                else
                {
                    this.ColumnName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the repository internal identifier
        /// </summary>
        [XmlAttribute]
        [ProtoMember(3)]
        public string RepositoryInternalID { get; set; }
    }
}
