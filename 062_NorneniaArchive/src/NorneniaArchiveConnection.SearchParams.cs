/*
 * Builds SQL query text and bound parameters on the command object
 * c450e901f6d2b22a2bd8338c7406ba7c6 for archive document searches, from either a plain SearchParam
 * array or a paging request. searchResult checks each parameter name with SearchOreParam and
 * passes each one to addSearch. addSearch writes a SELECT head on its first call and joins every
 * later clause with OR. addSearchParamsAndOrder starts a COUNT query, adds continuation conditions
 * from a ContinueId, then the search clauses and the order text, sets CommandText, and returns the
 * ContinueId. ClearPaging empties the parameters and swaps in one of three fixed queries. The
 * field c550afbdefcaeda81cf3062d5df3dc867 holds the page size: the two builders set it, and
 * addSearch reads it when it writes the head.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using static Nornenia.DB.DBAccess;
using Nornenia;
using Nornenia.Archive.API;

using System.Net.Sockets;
using static Nornenia.Archive.NorneniaArchiveAccessInt;
using Nornenia.Archive.API.Paging;
using System.Security.Cryptography;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt : Nornenia.Archive.API.NorneniaArchiveAccessServer
    {
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            internal partial struct SearchParams : IDisposable
            {
                /// <summary>
                /// Resolves a name to its DbType. It first looks in db_searchParam.ColParams, then
                /// tries the name as a ValidColumnNames.DocField.Exclude member mapped through
                /// De_Exclude. If neither matches it returns false with AnsiString, and every
                /// caller turns false into a NorneniaArgumentException.
                /// </summary>
                bool SearchOreParam(string n, out DbType dbtyp)
                {
                    PlgColAndParams.SearchOre c;
                    if (c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.ColParams.TryGetValue(n, out c)) 
                    {
                        dbtyp = c.ColumType;
                        return true;
                    }
                    try
                    {
                        // Enum.Parse here is case-sensitive. It throws ArgumentException for a
                        // name that is not in the enum, and ArgumentNullException, a subclass, for
                        // null; both are caught so the method falls through to false.
                        ValidColumnNames.DocField.Exclude e = (ValidColumnNames.DocField.Exclude)Enum.Parse(typeof(ValidColumnNames.DocField.Exclude), n);
                        dbtyp = c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.De_Exclude(e);
                        return true;
                    }
                    catch (ArgumentException)
                    { }
                    // The out parameter must be assigned before a false return, so AnsiString is
                    // used as the placeholder type.
                    dbtyp = DbType.AnsiString;
                    return false;
                }
                /// <summary>
                /// column, idPar je jedinecny identifikator parametra, 
                /// do pouzijem pre param. nazov + tento index
                /// </summary>
                void addSearch(int idPar, ref StringBuilder search, string outerColumn, SearchOperator op, bool not, object value, DbType paramType)
                {
                    // A null builder means this is the first clause, so the query head is created
                    // here. Every later call only prefixes OR. Parameter names are built from
                    // outerColumn plus idPar, so callers pass a different idPar for each clause.
                    if (search == null)
                    {
                        search = new StringBuilder();
                        // A positive size switches to the paged head. Firebird gets ROWS (size+1)
                        // TO the count; other databases get TOP with a bound size+1, e.g. size
                        // 50 binds 51.
                        if (c550afbdefcaeda81cf3062d5df3dc867 > 0)
                        {
                            // Unlike the TOP branch, the Firebird head puts size+1 into the SQL
                            // text as a literal instead of binding it. {0} is either
                            // "RESULT.PAGE-1" or the table name, chosen by
                            // c8cc1ac30fff860e3a038dc3838adcb38, and {1} is SortColumn.Desc.
                            if (c15f9fd737ae7f4ecffa4fcae968991e7.con.DatabaseType == DB.DatabaseType.FireBird)
                            {
                                search.AppendFormat(@"ROWS " + (c550afbdefcaeda81cf3062d5df3dc867 + 1).ToString() + @" TO RESULT_ROWS.rows -
(select count(*) from 
(SELECT *
  FROM {0} 
  WHERE {1}
 ) 
as ResultPlusRow)", c8cc1ac30fff860e3a038dc3838adcb38 ? "RESULT.PAGE-1" : c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName,
c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc);
                            }
                            else
                            {
                                // {2} is whatever text AddParameterIn returns for the PagingRows
                                // parameter, so the row limit is bound rather than written into
                                // the query.
                                search.AppendFormat(@"SELECT TOP ({2}) {1} FROM {0}",
                                    c8cc1ac30fff860e3a038dc3838adcb38 ? "RESULT.PAGE-1" : c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName,
                                    c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc,
                                    c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("PagingRows", DbType.Int32, c550afbdefcaeda81cf3062d5df3dc867 + 1));
                            }
                        }
                        else
                        {
                            // A size of zero or less gives an unpaged head with the same table
                            // choice and sort column.
                            search.AppendFormat(@"SELECT {1} FROM {0}",
                                c8cc1ac30fff860e3a038dc3838adcb38 ? "RESULT.PAGE-1" : c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName,
                                c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc);
                        }
                    }
                    else
                    {
                        // Clauses are joined with OR, so a row that matches any single parameter
                        // is selected, not only rows that match all of them.
                        search.Append(" OR ");
                    }
 
                    // Auto resolves by value. A string that contains DBWildCard becomes LIKE;
                    // anything else, null included, becomes Equal. For example, "ab" followed by
                    // the wildcard turns into LIKE.
                    if (op == SearchOperator.Auto)
                    {
                        if (value != null && value.GetType() == typeof(string) && ((string)value).Contains(DBWildCard)) {
                            op = SearchOperator.LIKE;
                        }
                        else
                        {
                            op = SearchOperator.Equal;
                        }
                    }

                    // For Equal or LIKE, a null or DBNull value becomes IS NULL or IS NOT NULL
                    // with no parameter. For other operators a null value falls through and is
                    // bound as a parameter.
                    if (value == null || value == DBNull.Value)
                    {
                        if (op == SearchOperator.Equal || op == SearchOperator.LIKE)
                        {
                            search.AppendFormat(@"SELECT ID FROM {0} WHERE {0} IS {1} NULL", 
                                outerColumn, not ? "NOT" : "");
                            return;
                        }
                    }

                    // IN needs an IEnumerable value. Each element is bound under
                    // outerColumn+idPar+index, so column X with idPar 2 and three values gives
                    // X20, X21 and X22. A string also passes this check, and its characters become
                    // the values.
                    if (op == SearchOperator.IN)
                    {
                        IEnumerable inV = value as IEnumerable;
                        if (inV == null)
                            throw new NorneniaArgumentException(nameof(value), LangString.CreateOwnRes(@"< InvalidValue,Value for IN operator must be array. > нєvalidnэ_hodnota,Hodnota law pre operбtor IN musta byi pole. <"));
                        // {1} fills both the FROM target and the compared column, and NOT, when
                        // set, comes before the column.
                        search.AppendFormat(@"SELECT ID FROM {1} WHERE {0} {1} {2} (", not ? "NOT" : "", outerColumn, SearchParam.QueryOperator(op));
                        // i does two jobs: it decides when to add a comma and it supplies the
                        // suffix in each element's parameter name.
                        int i = 0;
                        foreach (var v in inV)
                        {
                            if (i != 0)
                                search.Append(',');
                            search.Append(c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn(outerColumn + (idPar).ToString() + i.ToString(), paramType, v));
                            i++;
                        }
                        search.AppendFormat(@")");
                        return;
                    }

                    if (op == SearchOperator.BETWEEN)
                    {
                        // BETWEEN needs exactly two elements. The enumerator checks reject zero,
                        // one, or three or more elements with the same exception. The bounds are
                        // bound under names ending in a and b.
                        IEnumerable betweenVal = value as IEnumerable;
                        if (betweenVal == null)
                            throw new NorneniaArgumentException(nameof(value), LangString.CreateOwnRes(@"< InvalidValue,Value for between operator must be Pair (array of two values). > нєvalidnэ_hodnota,Hodnota pre operбtor between mus_ byю pбr (pole dvoch _ajнch) <"));

                        var a = betweenVal.GetEnumerator();
                        if (!a.MoveNext())
                            throw new NorneniaArgumentException(nameof(value), LangString.CreateOwnRes(@"< InvalidValue,Value for between operator must be Pair (array of two values). > нєvalidnэ_hodnota,Hodnota pre operбtor between mus_ byю pбr (pole dvoch _ajнch) <"));
                        object val1 = a.Current;
                        if (!a.MoveNext())
                            throw new NorneniaArgumentException(nameof(value), LangString.CreateOwnRes(@"< InvalidValue,Value for between operator must be Pair (array of two values). > нєvalidnэ_hodnota,Hodnota pre operбtor between mus_ byю pбr (pole dvoch _ajнch) <"));
                        object val2 = a.Current;
                        if (a.MoveNext())
                            throw new NorneniaArgumentException(nameof(value), LangString.CreateOwnRes(@"< InvalidValue,Value for between operator must be Pair (array of two values). > нєvalidnэ_hodnota,Hodnota pre operбtor between mus_ byю pбr (pole dvoch _ajнch) <"));

                        search.AppendFormat(@"SELECT ID FROM {1} WHERE {0} {1} BETWEEN {2} AND {3}", 
                            not ? "NOT" : "", outerColumn,
                            c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn(outerColumn + (idPar).ToString() + "a", paramType, val1),
                            c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn(outerColumn + (idPar).ToString() + "b", paramType, val2));
                        return;
                    }

                    // ISNULL ignores value entirely and emits IS NULL or IS NOT NULL depending on
                    // not.
                    if (op == SearchOperator.ISNULL)
                    {
                        search.AppendFormat(@"SELECT ID FROM {1} WHERE {1} IS {0} NULL", not ? "NOT" : "", outerColumn);
                        return;
                    }

                    // Every remaining operator gets its SQL text from SearchParam.QueryOperator
                    // and one parameter. For example, column Name with idPar 3 binds a parameter
                    // named Name3.
                    search.AppendFormat(@"SELECT ID FROM {1} WHERE {0} {1} {2} ({3})", 
                        not ? "NOT" : "",
                        outerColumn,
                        SearchParam.QueryOperator(op), c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn(outerColumn + (idPar).ToString(), paramType, value));
                }

                /// <summary>
                /// Builds the paged query in q and returns the ContinueId that describes the sort
                /// order. Any ContinueId passed in through sp has its names and types updated from
                /// sp.Order, or set to the default order.
                /// </summary>
                public ContinueId addSearchParamsAndOrder(SearchPointerPaging sp)
                {
                    StringBuilder q = new StringBuilder();
                    string AscSign = null;

                    // The COUNT counts rows whose DescV is greater than the bound DocIDFirst, the
                    // DocID of c039ddcac266abfe4effa4a20cf09f3bc. It then opens an OR group that
                    // the continuation conditions, search clauses and order text are appended to.
                    q.AppendFormat(@"SELECT COUNT({1}) FROM {0} null_alias WHERE ({2} > {3}) OR (",
                        c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName,
                        c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc,
                        c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.DescV,
                        c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("DocIDFirst", DbType.AnsiString, c039ddcac266abfe4effa4a20cf09f3bc.DocID));
                    StringBuilder orderBy = new StringBuilder();

                    // When sp is null, or its ContinueId does not parse to an object, a fresh
                    // ContinueId with an empty Order is made and ContinueIdExists is false. That
                    // flag decides whether the fields are added or overwritten below.
                    ContinueId c = ContinueId.FromDataString(sp?.ContinueId);
                    bool ContinueIdExists = true;
                    if (c == null)
                    {
                        c = new ContinueId()
                        {
                            Order = new List<ContinueId.ContinueField>()
                        };
                        ContinueIdExists = false;
                    }

                    // Each requested order column must resolve through SearchOreParam. The first
                    // column opens a parenthesis, later ones are joined with AND, and each entry's
                    // ToString text is appended.
                    if (sp != null && sp.Order?.Count > 0)
                    {
                        int i = -1;
                        foreach (var s in sp.Order)
                        {
                            i++;

                            if (i == 0)
                            {
                                orderBy.Append(@"(");
                            }
                            else {
                                orderBy.Append(@" AND ");
                            }

                            string ord = s.Column;

                            DbType to;
                            if (SearchOreParam(ord, out to) == false)
                            {
                                throw new NorneniaArgumentException($"sp.{nameof(SearchPointerPaging.Order)}", LangString.CreateOwnRes("< InvalidArgument,Invalid parameter, need to SearchParam or ColumName (of doc table).> Neplatný parameter, vyžadován SearchParam nebo ColumName (z tabulky dokumentu).< param={0} >", s.Column));
                            }
                            // A new ContinueId gets one field per order entry, taking Ascending
                            // from the request. An existing one has Name and DataType overwritten
                            // at the same index and keeps its stored Value and Ascending. Any
                            // failure, such as a stored list shorter than sp.Order, is rethrown as
                            // NorneniaArgumentException.
                            if (ContinueIdExists == false)
                            {
                                c.Order.Add(new ContinueId.ContinueField
                                {
                                    Name = s.Column,
                                    DataType = to,
                                    Ascending = s.Ascending
                                });
                            }
                            else
                            {
                                try
                                {
                                    c.Order[i].DataType = to;
                                    c.Order[i].Name = s.Column;
                                }
                                catch (Exception e)
                                {
                                    throw new NorneniaArgumentException(e, $"sp.{nameof(SearchPointerPaging.Order)}", LangString.CreateOwnRes("< InvalidArgument,Invalid parameter, need to SearchParam or ID.PAGE.> Neplatný parameter, vyžadován SearchParam nebo ID.PAGE."));
                                }
                            }

                            orderBy.Append(s.ToString());
                        }
                    }
                    else
                    {
                        // With no requested order, the default is Vid_zobrazit as Int32,
                        // descending. An existing ContinueId has its first field retyped, so its
                        // Order must hold at least one entry.
                        orderBy.Append(@"(");
                        if (ContinueIdExists == false)
                        {
                            c.Order = new List<ContinueId.ContinueField>
                            {
                                new ContinueId.ContinueField
                                {
                                    Name = Con.TBL.DOC.Vid_zobrazit,
                                    DataType = DbType.Int32,
                                    Ascending = false
                                }
                            };
                        }
                        else
                        {
                            c.Order[0].DataType = DbType.Int32;
                            c.Order[0].Name = Con.TBL.DOC.Vid_zobrazit;
                        }
                    }
                    // This runs only for a ContinueId that came from the request. Each field needs
                    // a Value and a non-empty name limited to letters, digits and _ . [ ] ",
                    // because the name is put straight into the SQL text. Each field then adds OR
                    // name > value when ascending, or < when descending. For example, ascending
                    // Vid with value 10 binds 10 as ValueVid.
                    if (ContinueIdExists && c != null)
                    {
                        foreach (var orde in c.Order)
                        {
                            if (orde.Value == null || string.IsNullOrEmpty(orde.Name) ||
                                orde.Name.Any(ch => !(char.IsLetterOrDigit(ch) || ch == '_' || ch == '.' || ch == '[' || ch == ']' || ch == '"')))
                            {
                                throw new NorneniaArgumentException($"sp.{nameof(SearchPointerPaging.Order)}", LangString.CreateOwnRes("< InvalidArgument,Invalid parameter, need to SearchParam or ID.PAGE.> Neplatný parameter, vyžadován SearchParam nebo ID.PAGE."));
                            }

                            AscSign = orde.Ascending ? " > " : " < ";

                            q.Append(" OR " + orde.Name + " " + AscSign + " " + c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("Value" + orde.Name, orde.DataType, orde.ValueAsObject));
                        }
                    }
                    // sParam starts at 1 and is used as idPar, so same-column clauses get
                    // different parameter names. Because q is already non-null, addSearch adds
                    // only OR plus a clause and never a head.
                    if (sp?.SearchParams?.Count > 0)
                    {
                        int sParam = 0;
                        foreach (var p in sp.SearchParams)
                        {
                            DbType t;
                            if (SearchOreParam(p.Name, out t) == false)
                            {
                                throw new NorneniaArgumentException("sp.SearchParams", LangString.CreateOwnRes("< InvalidArgument,Invalid parameter, need to SearchParam or ColumName (of doc table).> Neplatný parameter, vyžadován SearchParam nebo ColumName (z tabulky dokumentu).< param={0} >", p.Name));
                            }
                            
                            sParam++;
                            addSearch(sParam, ref q, p.Name, p.SearchOp, p.Not, p.Value, t);
                        }
                    }

                    // The order text goes in after all conditions, including the opening
                    // parenthesis built for the order list.
                    q.Append(orderBy);

                    // The size is stored here, after the addSearch calls have run. FIRST binds
                    // Size+1, so a Size of 20 binds 21.
                    if (sp != null && sp.Size > 0)
                    {
                        c550afbdefcaeda81cf3062d5df3dc867 = sp.Size;
                        q.AppendFormat(@" FIRST {0}", c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("UnifiedPagingSize", DbType.Int32, c550afbdefcaeda81cf3062d5df3dc867 + 1));
                    }
                    // CommandText is assigned last. Every AddParameterIn call above has already
                    // registered its parameter on the same command.
                    c450e901f6d2b22a2bd8338c7406ba7c6.CommandText = q.ToString();
                    return c;
                }
                /// <summary>
                /// Parameters are cleared first, so the command keeps none from an earlier build.
                /// The value of old picks the query: 0 gives the first matching row ascending, a
                /// positive value gives the union query limited by old, and -2 gives the first
                /// matching row descending. Any other value, such as -1, throws.
                /// </summary>
                void ClearPaging(int old) {
                    c450e901f6d2b22a2bd8338c7406ba7c6.Parameters.Clear();
                    if (old == 0)
                    {//prvy thread, bud novy alebo continue
                        // The DocID here is bound under the name "RESULT.PAGE-1", not DocIDFirst
                        // as in the other branches.
                        c450e901f6d2b22a2bd8338c7406ba7c6.CommandText = string.Format(@"SELECT FIRST 1 {1} FROM {0}
WHERE ({2}  = {3})
ORDER BY {1} ASC"
, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.DescV
, c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("RESULT.PAGE-1", DbType.AnsiString, c039ddcac266abfe4effa4a20cf09f3bc.DocID));
                    }
                    else
                    if (old > 0)
                    {
                        // The first part takes the first row whose DescV equals DocID and whose
                        // sort value is at most @ValueVidZobArchivFirst. The second part adds rows
                        // with another DescV below that value. Both are sorted descending and cut
                        // to ROWS 0 TO old, bound as OldRows. @ValueVidZobArchivFirst is written
                        // into the text but is not added by this method.
                        c450e901f6d2b22a2bd8338c7406ba7c6.CommandText = string.Format(@" SELECT * FROM
(SELECT FIRST 1 {1},{2} FROM {0} WHERE
({2}={3} AND {1} <= @ValueVidZobArchivFirst )
UNION
(SELECT {1},{2} FROM {0} WHERE
({2}<> {3} AND {1} < @ValueVidZobArchivFirst )
)
ORDER BY {1} DESC, {2} DESC
) result
ROWS 0 TO {4}", c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.DescV,
c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("DocIDFirst", DbType.AnsiString, c039ddcac266abfe4effa4a20cf09f3bc.DocID),
c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("OldRows", DbType.Int32, old));
                    }
                    else
                    if (old == -2)
                    {//prvy thread, bud novy alebo continue
                        c450e901f6d2b22a2bd8338c7406ba7c6.CommandText = string.Format(@"SELECT FIRST 1 {1},{2} FROM {0}
WHERE ({2}  = {3})
ORDER BY {1} DESC, {2} DESC"
, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.TableName, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.Desc, c15f9fd737ae7f4ecffa4fcae968991e7.db_searchParam.SortColumn.DescV,
c450e901f6d2b22a2bd8338c7406ba7c6.AddParameterIn("DocIDFirst", DbType.AnsiString, c039ddcac266abfe4effa4a20cf09f3bc.DocID));
                    }
                    else
                        throw new NorneniaArgumentException(nameof(old), LangString.CreateOwnRes(@"< InvalidArgument,Invalid paging value.> Neplatná hodnota stránkovania."));
                }
                /// <summary>
                /// sps must not be null, and an empty array throws. The size is stored before any
                /// addSearch call, so the head that addSearch writes on its first call is paged
                /// when size is positive. Each parameter uses its array index, starting at 0, as
                /// idPar.
                /// </summary>
                StringBuilder searchResult(SearchParam[] sps, int size)
                {
                    if (sps.Length == 0)
                        throw new NorneniaArgumentException("SearchParam", LangString.CreateOwnRes(@"< neniPritomenZadnyVyhladavaci_argument,Neprítomný aspoň jeden pracovný argument, kým vyhľadávanie. > 'SearchP' pole nemuté byť prázdne"));
                    c550afbdefcaeda81cf3062d5df3dc867 = size;
                    StringBuilder search = null;
                    for (int i = 0; i < sps.Length; i++)
                    {
                        DbType dt;
                        if (SearchOreParam(sps[i].Name, out dt) == false)
                        {
                            throw new NorneniaArgumentException("SearchParam", LangString.CreateOwnRes("< InvalidArgument,Invalid parameter, need to SearchParam or ColumName (of doc table).> Neplatný parameter, vyžadován SearchParam nebo ColumName (z tabulky dokumentu).< param={0} >", sps[i].Name));
                        }
                        addSearch(i, ref search, sps[i].Name, sps[i].SearchOp, sps[i].Not, sps[i].Value, dt);
                    }
                    // The builder holds the head followed by OR-joined clauses, and their
                    // parameters are already on the command. Unlike addSearchParamsAndOrder, this
                    // method does not set CommandText.
                    return search;
                }
            }
        }
    }
}
