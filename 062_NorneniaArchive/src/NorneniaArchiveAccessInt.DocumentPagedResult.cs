/*
 * Nested helper types of the archive connection. DocumentPagedResult carries one page of documents
 * with a continuation string, which ContinueId produces and reads back as base64-encoded XML of
 * sort-field positions. ExGetInternalDoc builds search SQL on a single reusable command and reads
 * back EIDs or InternalDoc lists. SelPi rebinds and re-runs one check-out attempt command, and
 * ChangeVersionValue carries a check-out status that can be raised as an exception.
 * InitSerializedEx is a serialization binder that maps certain type names to object and redirects
 * versioned assembly loads while it is subscribed to AssemblyResolve.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Nornenia.Utils;
using Nornenia.Archive.API;
using Nornenia.Archive.API.Paging;

namespace Nornenia.Archive
{
	public sealed partial class NorneniaArchiveAccessInt : NorneniaArchiveAccessServer
	{
		public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
		{

            /// <summary>
            /// Holds one page of documents and the token for the next page; both are assigned after
            /// construction, so either can be null.
            /// </summary>
            public class DocumentPagedResult : IPointerPagedResult<IDocument>
            {
                private IList<IDocument> m_data;

                private string m_continueId;

                public DocumentPagedResult() { }

                public IList<IDocument> Data { get => m_data; set => m_data = value; }
                public string ContinueId { get => m_continueId; set => m_continueId = value; }
            }


            /// <summary>
            /// A paging position made of ordered sort fields; the one-letter XML names keep the
            /// serialized token short.
            /// </summary>
            [DataContract()]
			[XmlRoot("c")]
			public class ContinueId
			{
				/// <summary>
				/// One sort column: direction and value go into the token, while Name and DataType
				/// are XmlIgnore and must be set again after deserialization before ValueAsObject
				/// is read.
				/// </summary>
				[DataContract()]
				public class ContinueField
				{
					private short m_asc;
					private string m_value;
					private string m_name;
					private DbType m_dbType;

					public ContinueField() { }

					[DataMember()]
					[XmlAttribute("a")]
					public short Asc { get { return m_asc; } set { m_asc = value; } }

					[DataMember()]
					[XmlAttribute("v")]
					public string Value { get { return m_value; } set { m_value = value; } }

					[XmlIgnore()]
					public string Name { get { return m_name; } set { m_name = value; } }

					/// <summary>
					/// Only Asc == 1 reads as ascending, so a stored 2 reads as false; the setter
					/// writes only 1 or 0.
					/// </summary>
					[XmlIgnore()]
					public bool Ascending { get { return Asc == 1; } set { Asc = (short)(value ? 1 : 0); } }

					[XmlIgnore()]
					public object ValueAsObject
					{
						get
						{
							// DataType picks the CLR type. Strings are returned unchanged, even
							// when empty; other types give null for empty and otherwise convert
							// with the invariant culture, e.g. "1.5" with a double type gives 1.5
							// on any thread culture.
							Type t = Nornenia.DB.DBAccess.TypeFromDBType(DataType);
							if (t == typeof(string))
								return this.Value;

							if (string.IsNullOrEmpty(Value))
								return null;
							else
								return Convert.ChangeType(this.Value, t, System.Globalization.CultureInfo.InvariantCulture);
						}
						set
						{
							// Invariant formatting lets the getter parse the value back;
							// Convert.ToString turns null into an empty string, which the getter
							// reads back as null for non-string types.
							Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
						}
					}

					[XmlIgnore()]
					public DbType DataType { get { return m_dbType; } set { m_dbType = value; } }
				}

				public ContinueId() { }

				[DataMember()]
				[XmlElement("o")]
				public List<ContinueField> Order { get { return m_order; } set { m_order = value; } }
                private List<ContinueField> m_order;
                /// <summary>
                /// Produces plain XML through the shared helper, not the base64 form that
                /// FromDataString expects; use ToDataString for tokens.
                /// </summary>
                public override string ToString() { return Nornenia.Utils.Serialization.WriteXmlDataString(this); }
				public string ToDataString() { return ToDataStringInt(); }
				/// <summary>
				/// Null or empty input means no position and returns null; any base64 or XML
				/// failure is rethrown as NorneniaArgumentException naming the "data" parameter.
				/// </summary>
				public static ContinueId FromDataString(string data)
				{
					try
					{
						if (string.IsNullOrEmpty(data))
							return null;

						return FromString(data);
					}
					catch (Exception ex)
					{
						throw new NorneniaArgumentException(ex, "data", LangString.CreateOwnRes("Неверное значение параметра {0}."));
					}
				}
				private static ContinueId FromString(string data)
				{
					XmlSerializer ser = GetSerializer().serializer;
					using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data)))
                        return ser.Deserialize(stream) as NorneniaArchiveConnection.ContinueId;
                }

				/// <summary>
				/// A new serializer is built on each call; the empty prefix mapping keeps xsi/xsd
				/// namespace declarations out of the written XML.
				/// </summary>
				private static (XmlSerializer serializer, XmlSerializerNamespaces xmlns) GetSerializer()
				{
					XmlSerializer ser = new XmlSerializer(typeof(ContinueId));
					XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
					xmlns.Add("", "");
					return (ser, xmlns);
				}
				/// <summary>
				/// Serializes into memory and base64-encodes the bytes, the exact reverse of
				/// FromString.
				/// </summary>
				private string ToDataStringInt()
				{
					var (ser, xmlns) = GetSerializer();
					using (MemoryStream stream = new MemoryStream())
					{
						ser.Serialize(stream, this, xmlns);
						return Convert.ToBase64String(stream.ToArray());
					}
				}
			}


            /// <summary>
            /// A check-out status read; the implicit conversion lets it stand wherever a
            /// CheckOutStatus is expected.
            /// </summary>
            private struct ChangeVersionValue
            {
                public CheckOutStatus st;
                public string st_desc;
                public string OrgCheckOutUnit;
                public short ChangeVersion;

                public ChangeVersionValue(CheckOutStatus st, string stDesc, string orgCheckOutUnit, short changeVersion)
                {
                    this.st = st;
                    this.st_desc = stDesc;
                    this.OrgCheckOutUnit = orgCheckOutUnit;
                    this.ChangeVersion = changeVersion;
                }

                public static implicit operator CheckOutStatus(ChangeVersionValue value)
                {
                    return value.st;
                }

				/// <summary>
				/// Depends only on ChangeVersion, not on st: zero or a negative value counts as not
				/// checked out.
				/// </summary>
				public bool IsCheckOut { get { return ChangeVersion > 0; } }

				public void ThrowEx()
				{
					throw new DocumentNotCheckedOutException(this, st, st_desc, OrgCheckOutUnit);
				}

                public void ThrowDeletedLogical(EID docId)
				{
					throw new DocumentDeletedLogicalException(this, docId);
				}
			}

			/// <summary>
			/// Wraps one prepared check-out attempt command; Setup creates it, and PiSet and
			/// Dispose depend on that command.
			/// </summary>
			internal class SelPi : IDisposable
            {
				Nornenia.DB.DBAccess.NorneniaDBCommand m_cmdExCheck;
				static internal SelPi Setup(NorneniaArchNdocEx archNdocEx, EID docId, string checkInUnit, string checkInUnitSet, string computer)
                {
					SelPi __this = new SelPi();
					Nornenia.DB.DBAccess.NorneniaDBCommand cmd = archNdocEx.CreateCommand();
					// The template gets the unit, unit set, a group parameter holding docId.DocID
					// (AnsiString, size 30), the computer and a set parameter starting at 1; the
					// parameter names must match those that PiSet rebinds.
					cmd.FormatCommandText(SqlCommandsString.sqlLockOfAttempCheckoutSel, 
							 checkInUnit, checkInUnitSet, cmd.AddParameterIn("pisetattempcheck_out_out_group", DbType.AnsiString, docId.DocID, 30),
							computer, cmd.AddParameterIn("pisetattempcheck_out_set", DbType.Int32, 1));
					__this.m_cmdExCheck = cmd;
					return __this;
				}

				/// <summary>
				/// The null check covers an instance created without Setup.
				/// </summary>
				public void Dispose()
				{
					if (m_cmdExCheck != null)
						m_cmdExCheck.Dispose();
				}

				#region Operations

				/// <summary>
				/// Rebinds both parameters on the same command and runs it again, returning the
				/// affected row count.
				/// </summary>
				public int PiSet(string value, int iTrasType)
				{
					m_cmdExCheck.SetParamValue("pisetattempcheck_out_out_group", value);
					m_cmdExCheck.SetParamValue("pisetattempcheck_out_set", iTrasType);
					return m_cmdExCheck.ExecuteNonQuery();
				}

				/// <summary>
				/// Keeps the group value from Setup or from the last two-argument call.
				/// </summary>
				public int PiSet(int iTrasType)
				{
					m_cmdExCheck.SetParamValue("pisetattempcheck_out_set", iTrasType);
					return m_cmdExCheck.ExecuteNonQuery();
				}

				#endregion
			}

			internal partial struct ExGetInternalDoc : IDisposable
			{
				/// <summary>
				/// The struct holds mutable state: each search method overwrites m_cmd.CommandText
				/// before reading, so calls must not interleave, and copies of the struct share the
				/// same command object.
				/// </summary>
				private EID m_docId;
				private int m_accessMask;
				private NorneniaArchiveConnection m_conn;
				private NorneniaArchNdocEx m_archNdocEx;
				/// <summary>
				/// True only when a constructor obtained the NdocEx itself through conn.NDocEx,
				/// which marks it as owned by this instance.
				/// </summary>
				private bool m_disposeNdocEx;
				private Nornenia.DB.DBAccess.NorneniaDBCommand m_cmd;
				/// <summary>
				/// Zero means no row limit; SearchDocMaps sets it when an order list moves the
				/// limit out of the SQL.
				/// </summary>
				private int m_limitData;
				private bool m_clearLimitData;

				/// <summary>
				/// A null archNdocEx makes the struct open and own one for docId. The access mask
				/// starts at the archive's MinAccessMask, and the command comes from whichever
				/// NdocEx is in use.
				/// </summary>
				public ExGetInternalDoc(EID docId, NorneniaArchiveConnection conn, NorneniaArchNdocEx archNdocEx)
				{
					m_docId = docId;
					m_conn = conn;
					if (archNdocEx == null)
					{
						m_archNdocEx = conn.NDocEx(docId);
						m_disposeNdocEx = true;
					}
					else
					{
						m_archNdocEx = archNdocEx;
						m_disposeNdocEx = false;
					}

					m_accessMask = conn.m_archAccess.MinAccessMask;
					m_limitData = 0;
					m_clearLimitData = false;
					m_cmd = m_archNdocEx.CreateCommand();
				}

				public ExGetInternalDoc(EID docId, NorneniaArchiveConnection conn)
				{
					m_docId = docId;
					m_conn = conn;
					m_archNdocEx = conn.NDocEx(docId);
					m_disposeNdocEx = true;
					m_accessMask = conn.m_archAccess.MinAccessMask;
					m_limitData = 0;
					m_clearLimitData = false;
					m_cmd = m_archNdocEx.CreateCommand();
				}

				public NorneniaArchNdocEx ArchNdocEx { get { return m_archNdocEx; } }

				/// <summary>
				/// Changes only the id; the NdocEx and the command stay bound to the earlier one.
				/// </summary>
				public void SetDocID(EID docId)
				{
					m_docId = docId;
				}

				/// <summary>
				/// The U variants pass true as GetDocMap's third argument and GetDocMap passes
				/// false; the bool-only overload uses access mask 0.
				/// </summary>
				public InternalDoc GetDocMapU(int accessMask, bool extData)
				{
					CheckAccess(accessMask);
					return GetDocMap(extData, accessMask, true);
				}

				public InternalDoc GetDocMapU(bool extData)
				{
					return GetDocMapU(0, extData);
				}

				public InternalDoc GetDocMap(int accessMask, bool extData)
				{
					CheckAccess(accessMask);
					return GetDocMap(extData, accessMask, false);
				}

				/// <summary>
				/// The query is limited to 2 rows and the first row is returned; with no rows, the
				/// exception reports m_docId, which may be unrelated to conds.
				/// </summary>
				public InternalDoc GetDocMapU(DescValue[] conds)
				{
					m_cmd.CommandText = QuerySearchSel(conds, 2).ToString();
					List<InternalDoc> lst = GetList(true, 0);

					if (lst.Count == 0)
						throw new DocumentNotFoundException(this, m_docId.ToString());
					else
						return lst[0];
				}

				/// <summary>
				/// The value -2 is passed both to the access check and to GetList.
				/// </summary>
				public List<InternalDoc> GetDocMaps(bool withExtData)
				{
					CheckAccess(-2);
					return GetList(withExtData, -2);
				}

				/// <summary>
				/// The continuation is returned only when GetList reports more rows; a null second
				/// item tells the caller this was the last page.
				/// </summary>
				public (List<InternalDoc>, ContinueId) GetDocMaps(bool withExtData, Nornenia.Archive.API.Paging.SearchPointerPaging paging)
				{
					var continueId = LoadContinueId(paging);
					var res = GetList(withExtData, -2, null,
						out bool hasMore);

					return  hasMore ? (res, continueId) : (res, null);

				}

				public List<InternalDoc> SearchDocMaps(DescValue[] conds, bool extData)
				{
					m_cmd.CommandText = QuerySearchSel(conds, 0).ToString();
					return GetList(extData, 0);
				}

				/// <summary>
				/// The limit goes into the SQL, and the loop also stops on the row after
				/// limitCount. For example, limit 10 with 11 rows gives 10 EIDs and limitOut true,
				/// while exactly 10 rows gives false. A limitCount of zero or less reads every row;
				/// column 0 is parsed with ParseEID.
				/// </summary>
				public List<EID> SearchDocEIDsU(SearchParam[] searchParams, int limitCount, out bool limitOut)
				{
					limitOut = false;
					m_clearLimitData = true;

					m_cmd.CommandText = QuerySearchSel(searchParams, limitCount).ToString();
					List<EID> data = new List<EID>();
					using (IDataReader reader = m_cmd.ExecuteReader())
					{
						while (reader.Read())
						{
                            if (limitCount > 0)
							{
								if (data.Count >= limitCount)
								{
									limitOut = true;
									break;
								}
                            }
							data.Add(ParseEID(reader.GetString(0)));
						}
					}
					return data;
				}

                public List<EID> SearchDocEIDU(SearchParam[] searchParams, int limitCount, out bool limitOut)
                {
                    limitOut = false;
                    m_clearLimitData = true;

                    string sql = QuerySearchSel(searchParams, limitCount).ToString();
                    // Same loop as SearchDocEIDsU, but every occurrence of the version
                    // descriptor's Desc text in the SQL is replaced with DescV first.
                    m_cmd.CommandText = sql.Replace(m_archNdocEx.DBVersion.SqlVersDescriptor.Desc, m_archNdocEx.DBVersion.SqlVersDescriptor.DescV);


                    List<EID> data = new List<EID>();
                    using (IDataReader reader = m_cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (limitCount > 0)
                            {
                                if (data.Count >= limitCount)
                                {
                                    limitOut = true;
                                    break;
                                }
                            }
                            data.Add(ParseEID(reader.GetString(0)));
                        }
                    }
                    return data;
                }

                /// <summary>
                /// With no order the limit stays in the SQL. With an order, the caller's list is
                /// sorted in place, the SQL is built with limit 0, and the limit is kept in
                /// m_limitData for GetList; withLimit comes from GetList.
                /// </summary>
                public List<InternalDoc> SearchDocMaps(SearchParam[] searchParams, int limitCount, bool extData, List<string> order, out bool withLimit)
				{
                    if (order == null)
                    {
                        m_cmd.CommandText = QuerySearchSel(searchParams, limitCount).ToString();
                    }
                    else
					{
                        order.Sort();
						m_cmd.CommandText = QuerySearchSel(searchParams, 0).ToString();
						m_limitData = limitCount;
                    }

                    return GetList(extData, 0, order, out withLimit);
				}

                /// <summary>
                /// Exposes InternalDoc lists through the document interfaces via the shared helper.
                /// </summary>
                public static IList<IDocument> ConvertList(List<InternalDoc> list) { return Nornenia.Utils.Helper.ConvertList<IDocument, InternalDoc>(list); }
                public static IList<IDocumentDescription> ConvertDescList(List<InternalDoc> list) { return Nornenia.Utils.Helper.ConvertList<IDocumentDescription, InternalDoc>(list); }
            }

			/// <summary>
			/// A binder for deserialization that keeps an AssemblyResolve handler attached until
			/// Done runs.
			/// </summary>
			private sealed class InitSerializedEx : SerializationBinder, IDisposable
            {
				private bool m_detached = false;
				public InitSerializedEx()
				{
					AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
				}

                /// <summary>
                /// Three type names map to object. Otherwise the named assembly is loaded, which
                /// can throw or trigger the resolve handler, and an unknown type also maps to
                /// object.
                /// </summary>
                public override Type BindToType(string assemblyName, string typeName)
                {
					if (typeName == "cyroRel.Match.ArchiveDocumentServer.Match")
						return typeof(object);
					if (typeName == typeof(Stream).FullName)
						return typeof(object);
					if (typeName == typeof(Type).FullName)
						return typeof(object);

					Assembly asm = Assembly.Load(assemblyName);
                    Type resType = asm.GetType(typeName, false);
                    if (resType != null)
					{ 
						return resType;
					}

                    return typeof(object);
				}

                private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
                {
                    AssemblyName name = new AssemblyName(args.Name);
                    // Names with a major version above 0 are redirected by simple name through
                    // LegacyAssemblyResolver; unversioned or version 0 names return null, so
                    // resolution continues as normal.
                    if (name?.Version?.Major > 0)
						return Assembly.Load(cyroRel.Archive.API.Utils.LegacyAssemblyResolver.GetNewAssemblyName(name.Name));
					else 
						return null;
                }


                /// <summary>
                /// The m_detached flag makes detaching happen only once, whether Dispose or the
                /// finalizer calls first. The AppDomain event keeps the instance reachable while
                /// subscribed, so Dispose is what detaches it in practice.
                /// </summary>
                void Done()
                {
                    if (!m_detached)
                    {
						AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                        m_detached = true;
                    }
                }

                ~InitSerializedEx()
                {
                    Done();
                }
                public void Dispose()
                {
                    Done();
                    GC.SuppressFinalize(this);
                }
            }

		}
	}
}
