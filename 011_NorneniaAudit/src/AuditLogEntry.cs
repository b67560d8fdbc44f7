/*
 * Holds one serializable audit record: who acted, when, from which source, on which object, with
 * free-form content. GetValue reads a named rule parameter and replaces each $n token in it with
 * text captured by the entry's regex match.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Nornenia.Audit.Config;

namespace Nornenia.Audit
{
    [DataContract]
    public class AuditLogEntry
    {
        [DataMember]
        public long AuditId;
        [DataMember]
        public DateTime LogDate;
        [DataMember]
        public string UserId;
        [DataMember]
        public int Source;
        [DataMember]
        public string Action;
        [DataMember]
        public string ObjectId;
        [DataMember]
        public string Description;
        [DataMember]
        public object Content;
        /// <summary>
        /// Lacking a DataMember attribute and marked XmlIgnore, this is left out of both
        /// serializers; GetValue reads it when resolving $n tokens.
        /// </summary>
        [XmlIgnore]
        internal Match Match;

        public AuditLogEntry()
        {
        }


        internal string GetValue(RuleActionConfiguration actionConfig, string parameterName)
        {
            if (!actionConfig.Parameters.Contains(parameterName))
            {
                throw new ArgumentNullException("Parameter" + parameterName + " is not found for rule " + actionConfig.TypeName);
            }
            var parm = actionConfig.Parameters[parameterName];

            // The raw parameter value is returned unchanged when it contains no '$' or when Match
            // is null.
            if (parm.Value.IndexOf('$') != -1)
            {
                if (Match != null)
                {
                    var matcher = new Regex(@"\$\d+", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
                    return matcher.Replace(parm.Value, match =>
                    {
                        // For "$2", tag is 2; a number too large for Int16 throws
                        // OverflowException.
                        int tag = Int16.Parse(match.Value.Substring(1));
                        if (Match.Groups.Count > tag)
                        {
                            if (Match.Groups[tag].Captures.Count > 0)
                            {
                                return Match.Groups[tag].Captures[0].Value;
                            }
                        }
                        // A token naming a missing or uncaptured group stays literal, so "$9"
                        // against a three-group match remains "$9".
                        return match.Value;
                    });
                }
            }
            return parm.Value;
        }
    }
}
