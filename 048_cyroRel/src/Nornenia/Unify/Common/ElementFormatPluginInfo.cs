/*
 * Holds one element-format plugin setting: an enabled flag, a plugin name and a string-to-string
 * config map, serializable through protobuf-net. Equality is by value, so the object Equals and
 * both operators defer to the typed Equals after null and reference checks. GetHashCode mixes the
 * same three parts so equal instances hash alike.
 */
using cyroRel.Utils;
using ProtoBuf;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Nornenia.Unify.Common
{
    [Serializable]
    [ProtoContract]
    public class ElementFormatPluginInfo : IEquatable<ElementFormatPluginInfo>
    {
        /// <summary>
        /// Protobuf tags 1 to 3 identify these members on the wire, so renumbering them breaks
        /// reading data serialized earlier.
        /// </summary>
        [ProtoMember(1)]
        public bool IsEnabled { get; set; }
        [ProtoMember(2)]
        public string PluginName { get; set; }
        [ProtoMember(3)]
        public Dictionary<string, string> PluginConfig { get; set; }

        /// <summary>
        /// PluginConfig starts null here, and Equals treats null as different from an empty map.
        /// </summary>
        public ElementFormatPluginInfo()
        {
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // An object of another type becomes null here, so the typed Equals returns false.
            ElementFormatPluginInfo objAsPart = obj as ElementFormatPluginInfo;
            return Equals(objAsPart);
        }

        #region IEquatable<ElementFormatPluginInfo> Members

        public bool Equals(ElementFormatPluginInfo toCompare)
        {
            // The object cast compares references and keeps this check from calling the overloaded
            // == operator.
            if ((object)toCompare == null)
                return false;
            return IsEnabled == toCompare.IsEnabled && PluginName == toCompare.PluginName && EqualsPluginConfig(toCompare);
        }

        private bool EqualsPluginConfig(ElementFormatPluginInfo toCompare)
        {
            if (PluginConfig == null && toCompare.PluginConfig == null)
                return true;
            if (PluginConfig == null || toCompare.PluginConfig == null)
                return false;
            // Except is one-way: {a:1} against {a:1,b:2} yields nothing, so the count check
            // catches the extra key. {a:1} against {a:2} yields (a,1), because pairs compare by
            // key and value.
            return PluginConfig.Count == toCompare.PluginConfig.Count && !PluginConfig.Except(toCompare.PluginConfig).Any();
        }


        public static bool operator ==(ElementFormatPluginInfo emp1, ElementFormatPluginInfo emp2)
        {
            if ((object)emp1 == null && (object)emp2 == null)
                return true;
            if ((object)emp1 == null)
                return false;
            if ((object)emp2 == null)
                return false;
            if ((object)emp1 == (object)emp2)
                return true;
            return emp1.Equals(emp2);
        }

        public static bool operator !=(ElementFormatPluginInfo emp1, ElementFormatPluginInfo emp2)
        {
            if ((object)emp1 == null && (object)emp2 == null)
                return false;
            if ((object)emp1 == null)
                return true;
            if ((object)emp2 == null)
                return true;
            if ((object)emp1 == (object)emp2)
                return false;
            return !emp1.Equals(emp2);
        }

        /// <summary>
        /// Combines the config's key/value pairs regardless of order, matching the content
        /// comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            // An empty config aggregates to its seed Count of 0, the same as a null config.
            return IsEnabled.GetHashCode() ^ CommonHelper.SafeHashCodeIfNotNull(PluginName)
                ^ (PluginConfig == null ? 0 : PluginConfig.Aggregate(PluginConfig.Count,
                    (h, p) => unchecked(h ^ (p.Key.GetHashCode() * 31 + (p.Value?.GetHashCode() ?? 0)))));
        }

        public override string ToString()
        {
            return $"{nameof(ElementFormatPluginInfo)}: IsEnabled='{IsEnabled}', PluginName='{PluginName.ToStringEx()}', PluginConfig='{PluginConfig.ToStringEx()}'";
        }

        #endregion
    }
}
