/*
 * Two rule filters test one audit entry field, chosen by the parameter's name, against the
 * parameter's value: ExactMatchFilter by case-insensitive equality and RegExpFilter by regular
 * expression. The field names source, action, description, objectid and userid are accepted in any
 * letter case, and any other name throws ArgumentException.
 */
using System;
using System.Text.RegularExpressions;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{

    public class ExactMatchFilter : IRuleFilter
    {
        public bool IsMatch(AuditLogEntry entry, NameValueConfiguration param)
        {
                switch(param.Name.ToLowerInvariant())
                {
                    case "source":
                        // Source is compared through ToString, so a configured value of AUDIT
                        // matches an entry whose Source prints as Audit.
                        return entry.Source.ToString().Equals(param.Value, StringComparison.InvariantCultureIgnoreCase);
                    case "action":
                        return entry.Action.Equals(param.Value,StringComparison.InvariantCultureIgnoreCase);
                    case "description":
                        return entry.Description.Equals(param.Value, StringComparison.InvariantCultureIgnoreCase);
                    case "objectid":
                        return entry.ObjectId.Equals(param.Value,StringComparison.InvariantCultureIgnoreCase);
                    case "userid":
                        return entry.UserId.Equals(param.Value, StringComparison.InvariantCultureIgnoreCase);
                    default:
                        throw new ArgumentException("Invalid configuration error for ExactMatchFilter: Rule 'source' does not exist: " + param.Name);
                }
        }

    }
    public class RegExpFilter : IRuleFilter
    {
        /// <summary>
        /// Both fields are replaced on every IsMatch call, so LastMatch reflects only the latest
        /// call on this instance.
        /// </summary>
        protected Regex _regex = null;
        protected Match _match = null;
        /// <summary>
        /// Lets a caller read the groups captured by the most recent IsMatch.
        /// </summary>
        public Match LastMatch { get { return _match; } }
        #region IRuleFilter Members

        public bool IsMatch(AuditLogEntry entry, NameValueConfiguration param)
        {
            // The pattern is built anew on every call; Multiline makes ^ and $ match at each line
            // of a multi-line field, so ^Login matches a description whose second line begins with
            // login.
            _regex = new Regex(param.Value, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Multiline);
            switch (param.Name.ToLowerInvariant())
            {
                case "source":
                    _match = _regex.Match(entry.Source.ToString());
                    break;
                case "action":
                    _match = _regex.Match(entry.Action);
                    break;
                case "description":
                    _match = _regex.Match(entry.Description);
                    break;
                case "objectid":
                    _match = _regex.Match(entry.ObjectId);
                    break;
                case "userid":
                    _match = _regex.Match(entry.UserId);
                    break;
                default:
                    throw new ArgumentException("Invalid configuration error for ExactMatchFilter: Rule 'source' does not exist " + param.Name);
            }
            if (_match != null)
                return _match.Success;
            return false;
        }
        #endregion
    }
}
