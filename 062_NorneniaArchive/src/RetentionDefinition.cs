/*
 * Holds one retention rule and turns it into a month count for a document. buildNew fills it from
 * a config section and renew converts it back. PrepareForExecute rewrites each '?' in Command into
 * a provider-specific parameter name. GetValue sends Command as it stands, so placeholders are
 * only rewritten if PrepareForExecute ran first. GetValue then takes the month count from the
 * query or from Default and writes now plus that many months into the user property named by
 * Column.
 */
using Nornenia.DB;
using System;
using System.Text;

namespace Nornenia.Archive
{
    [Serializable]
    public partial class RetentionDefinition
    {
        public string Column;       
        public string Command;       
        public int Default;        
        public string[] Parameters;       
        public bool MustBeFound;   

        public RetentionDefinition() {}

        /// <summary>
        /// False only when both Command and Column are empty; a set Command alone is enough for
        /// true.
        /// </summary>
        public bool IsAdvancedVersion()
        {
            if (string.IsNullOrEmpty(Command))
                return !String.IsNullOrEmpty(Column);

            return true;
        }

        /// <summary>
        /// Lists every parameter with its current user property value, e.g. "DocType='Invoice'; ".
        /// A missing property prints as empty through the null-conditional.
        /// </summary>
        private RetentionDefinitionNotFound createException(IDocument doc)
        {
            StringBuilder sbParams = new StringBuilder();
            foreach (string param in Parameters ?? new string[0])
            {
                IDescValue up = doc.UserProps[param];
                sbParams.AppendFormat("{0}='{1}'; ", param, up?.Value);
            }
            return new RetentionDefinitionNotFound(this, sbParams.ToString());
        }

        /// <summary>
        /// A definition counts as empty only when every field still holds its default value, so a
        /// lone nonzero Default is enough to keep it.
        /// </summary>
        public static bool IsNullOrEmpty(RetentionDefinition def)
        {
            if (def == null)
                return true;
            if (!string.IsNullOrEmpty(def.Column))
                return false;
            if (!string.IsNullOrEmpty(def.Command))
                return false;
            if (def.Default != 0)
                return false;
            if (def.MustBeFound)
                return false;
            if (def.Parameters != null && def.Parameters.Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Overwrites Command in place rather than returning a new string.
        /// </summary>
        public void PrepareForExecute(DatabaseType typeOfDb)
        {
            this.Command = prepareCommand(this.Command, this.Parameters, typeOfDb);
        }

        private string prepareCommand(string text, string[] parameters, DatabaseType dbType)
        {
            if (string.IsNullOrEmpty(text) || parameters == null || parameters.Length == 0)
                return text;

            StringBuilder sb = new StringBuilder(text.Length + parameters.Length * 32);

            // Text before the first "select" (matched case-insensitively) is copied unchanged, so
            // any '?' there is not replaced. When "select" is at index 0 or absent, the whole text
            // is scanned.
            int num = text.IndexOf("select", StringComparison.CurrentCultureIgnoreCase);
            if (num > 0)
            {
                sb.Append(text, 0, num);
                text = text.Substring(num);
            }

            // Each '?' takes the next parameter in order. For "select m from t where a=? and b=?"
            // with {"A","B"}, the first '?' becomes the built name for "A". The count of '?' after
            // this point must not exceed Parameters.Length.
            int iParam = -1;

            foreach (var ch in text)
            {
                if (ch == '?')
                {
                    sb.Append(DBAccess.BuildParamName(parameters[++iParam], false, dbType));
                }
                else
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString();
        }

        internal int GetValue(INorneniaConnectionSource connSource, IDocument doc)
        {
            // Without a command, Default is the result. Default 12 sets Column to now plus 12
            // months.
            if (string.IsNullOrEmpty(this.Command))
            {
                if (!String.IsNullOrEmpty(this.Column))
                    doc.UserProps[this.Column].Value = DateTime.Now.AddMonths(this.Default);

                return this.Default;
            }

            using (DBAccess.NorneniaDBConnection conn = connSource.CreateNewConnection())
            using (DBAccess.NorneniaDBCommand cmd = conn.CreateCommand(null, this.Command))
            {
                foreach (string param in Parameters ?? new string[0])
                {
                    // Empty names, such as the one produced by splitting "A;;B", are skipped.
                    if (string.IsNullOrEmpty(param))
                        continue;

                    IDescValue up = doc.UserProps[param];
                    cmd.AddParameterInValue(param, up.Value);
                }

                object val = cmd.ExecuteScalar();
                int iRes;
                // No row or a database null falls back to Default, unless MustBeFound demands a
                // value.
                if (val == null || val == DBNull.Value)
                {
                    if (this.MustBeFound)
                        throw createException(doc);

                    iRes = this.Default;
                }
                else
                {
                    iRes = Convert.ToInt32(val);
                }
                
                if (!string.IsNullOrEmpty(this.Column))
                {
                    // A negative count clears the date instead. For example, -1 sets null, while
                    // 24 sets now plus 24 months.
                    if (iRes < 0)
                        doc.UserProps[this.Column].Value = null;
                    else
                        doc.UserProps[this.Column].Value = DateTime.Now.AddMonths(iRes);
                }

                return iRes;
            }
        }

        /// <summary>
        /// Parameters split on both ';' and ','. "A,B;C" yields three names.
        /// </summary>
        internal static RetentionDefinition buildNew(NorneniaConfigSection.RetentionDefinition configSection)
        {
            return new RetentionDefinition
            {
                Column = configSection.Column,
                Command = configSection.Command,
                Default = configSection.Default,
                MustBeFound = configSection.MustBeFound,
                Parameters = String.IsNullOrEmpty(configSection.Parameters) ? null : configSection.Parameters?.Split(";,".ToCharArray())
            };
        }

        /// <summary>
        /// Joins with ';' only, so a list read with commas comes back ';'-separated.
        /// </summary>
        internal static NorneniaConfigSection.RetentionDefinition renew(RetentionDefinition retentionDef)
        {
            if (RetentionDefinition.IsNullOrEmpty(retentionDef))
                return null;

            return new NorneniaConfigSection.RetentionDefinition
            {
                Column = retentionDef.Column,
                Command = retentionDef.Command,
                Default = retentionDef.Default,
                MustBeFound = retentionDef.MustBeFound,
                Parameters = retentionDef.Parameters == null ? null :  String.Join(";", retentionDef.Parameters)
            };
        }
    }
}
