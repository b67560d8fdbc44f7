/*
 * Lazily builds a case-insensitive set of column names and caches it in a static backing field, so
 * every later read returns the same set instance without rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using System.Xml.Schema;
using System.Security.Cryptography;
namespace Nornenia.DB
{
    public partial class DBAccess : MarshalByRefObject
    {
        /// <summary>
        /// Static, so one set is shared by all DBAccess instances; the set is filled on the first
        /// get and reused after that, and no setter exists.
        /// </summary>
        static HashSet<string> excludeTupleNamesExcel
        {
            get
            {
                // A null backing field is the only trigger for building, so after the first
                // successful build every read skips straight to the return and hands back the same
                // instance.
                if (_excludeTupleNamesExcel == null)
                {
                    // InvariantCultureIgnoreCase makes lookups ignore letter case, so
                    // Contains("SORTORDER") or Contains("sortorder") both match the "sortOrder"
                    // entry added below.
                    var colNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                    colNames.Add("row");
                    colNames.Add("pid");
                    colNames.Add("name");
                    colNames.Add("fcode");
                    colNames.Add("valid_From");
                    // HashSet.Add returns false and leaves the set unchanged when an equal entry
                    // exists, so this second "name" adds nothing; likewise "valid_from" below
                    // equals "valid_From" under the comparer, leaving one entry each.
                    colNames.Add("name");
                    colNames.Add("wcode");
                    colNames.Add("poid");
                    colNames.Add("exrate");
                    colNames.Add("aeditid");
                    colNames.Add("abookid");
                    colNames.Add("adebit");
                    colNames.Add("acredit");
                    colNames.Add("maker");
                    colNames.Add("lastupdated");
                    colNames.Add("checker");
                    colNames.Add("lastchecked");
                    colNames.Add("deleted");
                    colNames.Add("lastdeleted");
                    colNames.Add("deletedby");
                    colNames.Add("deletedcomment");
                    colNames.Add("authaminstatus");
                    colNames.Add("authamouttype");
                    colNames.Add("authamoutid");
                    colNames.Add("invid");
                    colNames.Add("code");
                    colNames.Add("valid_for");
                    colNames.Add("editedby");
                    colNames.Add("accdeleted");
                    colNames.Add("abankid");
                    colNames.Add("account_type");
                    colNames.Add("rectype");
                    colNames.Add("recyear");
                    colNames.Add("recref");
                    colNames.Add("sortOrder");
                    colNames.Add("editable");
                    colNames.Add("companyLegalName");
                    colNames.Add("valid_from");
                    colNames.Add("addressCountry");
                    colNames.Add("itmid");
                    colNames.Add("coacode");
                    colNames.Add("pambdgrow");
                    colNames.Add("pambdgcol");
                    colNames.Add("analysis_code");
                    colNames.Add("account_code");
                    colNames.Add("structureId");
                    colNames.Add("poType");
                    colNames.Add("acccode");
                    colNames.Add("pambdgprjrow");
                    colNames.Add("pambdgprjcol");
                    colNames.Add("txtid");
                    colNames.Add("txttext");
                    colNames.Add("txtLangCode");
                    colNames.Add("accbasecur");
                    colNames.Add("converion_rate");
                    colNames.Add("creditamt");
                    colNames.Add("autodebitamt");
                    colNames.Add("tottaxamt");
                    colNames.Add("taxamt");
                    colNames.Add("accexrate");
                    colNames.Add("accdebitamt");
                    colNames.Add("taxamtbase");
                    colNames.Add("accrate");
                    colNames.Add("accexrate2");
                    colNames.Add("accrate2");
                    colNames.Add("accdebitamtfrg");
                    colNames.Add("accdebitamtbase");
                    colNames.Add("accexrate3");
                    colNames.Add("accrate3");
                    colNames.Add("exchrate");
                    // The field is assigned only after every Add has run, so a non-null cached
                    // value always holds the complete list rather than a partly filled one.
                    _excludeTupleNamesExcel = colNames;
                }
                // Returns the cached instance itself, not a copy, so any change a caller makes to
                // it is seen by every later reader.
                return _excludeTupleNamesExcel;
            }
        }

    }
}
