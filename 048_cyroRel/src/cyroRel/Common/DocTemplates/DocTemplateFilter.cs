/*
 * Holds a set of optional criteria for picking document templates, serialized through both data
 * contracts and protobuf. Every setter goes through Set, which clears the cached identifier, and
 * Identifier rebuilds a compact string key from all criteria when asked. Setters cannot see edits
 * made inside the IDs or NamePatterns lists, so Identifier recomputes those two parts on each read
 * and drops the cache when they differ from the last read. ToString gives a readable form of the
 * same criteria.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates
{
    [DataContract]
    [ProtoContract]
    public class DocTemplateFilter
    {
        private bool? _isDefault;

        private bool? _isMessage;

        private List<string> _ids;
        
        private List<string> _namePatterns;

        private string _templatePath;

        private string _identifier;
        /// <summary>
        /// These hold the list parts from the last Identifier read. Each read compares against them
        /// to spot edits made inside the lists.
        /// </summary>
        private string _lastIDsIdentifier;
        private string _lastNamePatternsIdentifier;

        /// <summary>
        /// A false flag still counts as a value. The lists count only when they hold at least one
        /// non-empty entry, so a list of only nulls or empty strings leaves HasIDs false.
        /// </summary>
        public bool HasValues => IsDefault != null || IsMessage != null || HasIDs || HasNamePatterns || HasTemplatePath;
        
        public bool HasIDs => IDs?.Any(a => !string.IsNullOrEmpty(a)) == true;

        public bool HasNamePatterns => NamePatterns?.Any(a => !string.IsNullOrEmpty(a)) == true;

        public bool HasTemplatePath => !string.IsNullOrEmpty(TemplatePath);
        
        public bool HasOldIDs => IDs?.Any(DocTemplate.IsOldId) == true;
        
        public bool HasNewIDs => IDs?.Any(DocTemplate.IsNewId) == true;
        
        /// <summary>
        /// Every setter routes through here, so any replaced value invalidates the cached
        /// Identifier and the next read rebuilds it.
        /// </summary>
        void Set<T>(ref T backingField, T value)
        {
            backingField = value;
            _identifier = null;
        }

        [DataMember]
        [ProtoMember(1)]
        public bool? IsDefault
        {
            get => _isDefault;
            set => Set(ref _isDefault, value);
        }
        
        [DataMember]
        [ProtoMember(2)]
        public bool? IsMessage
        {
            get => _isMessage;
            set => Set(ref _isMessage, value);
        }
        
        [DataMember]
        [ProtoMember(3)]
        public List<string> IDs
        {
            get => _ids;
            set => Set(ref _ids, value);
        }

        [DataMember]
        [ProtoMember(4)]
        public List<string> NamePatterns
        {
            get => _namePatterns;
            set => Set(ref _namePatterns, value);
        }

        /// <summary>
        /// This property has no DataMember, so only the protobuf form keeps it. It still takes part
        /// in Identifier and HasValues.
        /// </summary>
        [ProtoMember(5)]
        public string TemplatePath 
        {
            get => _templatePath;
            set => Set(ref _templatePath, value);
        }

        public override string ToString()
        {
            // Null entries are dropped from the text, but an empty list still prints as "IDs="
            // because only a null list is left out. Name patterns are shown wrapped, so ["x"]
            // gives NamePatterns=/x/i.
            string idsStr = IDs == null ? null : string.Join(", ", IDs.Where(a => a != null));
            string namesStr = NamePatterns == null ? null : string.Join(", ", NamePatterns?.Where(a => a != null).Select(a => $"/{a}/i"));
            var parts = string.Join(", ", new[]
            {
                IsDefault == true ? "IsDefault" : null,
                IsDefault == false ? "!IsDefault" : null,
                IDs != null ? $"IDs={idsStr}" : null,
                NamePatterns != null ? $"NamePatterns={namesStr}" : null,
                IsMessage == true ? "IsMessage" : null,
                IsMessage == false ? "!IsMessage" : null,
                string.IsNullOrEmpty(TemplatePath) ? null : $"TemplatePath='{TemplatePath}'"
            }.Where(a => a != null));
            // Only the criteria that are set appear. For example, IsDefault false and TemplatePath
            // "p" give DocTemplateFilter(!IsDefault, TemplatePath='p').
            return GetType().Name + "(" + parts + ")";
        }
        
        /// <summary>
        /// Setters only notice when a list is replaced. Edits made inside a list are caught by
        /// rebuilding the list parts on each read and comparing them with the last ones. Example:
        /// IsDefault true, IsMessage null, IDs ["a", null], NamePatterns null, TemplatePath "p"
        /// gives "1nI4:sa;nsp".
        /// </summary>
        public string Identifier
        {
            get
            {
                var idsIdentifier = GetIDsIdentifier();
                if (idsIdentifier != _lastIDsIdentifier)
                {
                    _identifier = null;
                    _lastIDsIdentifier = idsIdentifier;
                }
                var namePatternsIdentifier = GetNamePatternsIdentifier();
                if (namePatternsIdentifier != _lastNamePatternsIdentifier)
                {
                    _identifier = null;
                    _lastNamePatternsIdentifier = namePatternsIdentifier;
                }

                if (_identifier == null)
                {
                    // Each list part gets a length prefix marking where it ends, so NamePatterns
                    // ["x"] adds "N2:sx". A null list adds nothing, while an empty list adds
                    // "I0:", which keeps the two cases apart.
                    var identBuiilder = new StringBuilder()
                        .Append(ToIdentifier(IsDefault))
                        .Append(ToIdentifier(IsMessage))
                        .Append(idsIdentifier == null ? null : "I" + idsIdentifier.Length + ":" + idsIdentifier)
                        .Append(namePatternsIdentifier == null ? null : "N" + namePatternsIdentifier.Length + ":" + namePatternsIdentifier)
                        .Append(ToIdentifier(TemplatePath))
                    ;
                    _identifier = identBuiilder.ToString();
                }

                return _identifier;
            }
        }

        private string GetIDsIdentifier()
        {
            if (IDs != null)
            {
                // Each entry is coded as "n" for null or as "s" plus its text, so null and empty
                // entries stay distinct.
                return string.Join(";", IDs.Select(ToIdentifier));
            }
            return null;
        }
        
        private string GetNamePatternsIdentifier()
        {
            if (NamePatterns != null)
            {
                return string.Join(";", NamePatterns.Select(a => a == null ? "n" : "s" + a));
            }
            return null;
        }
        
        /// <summary>
        /// The three states map to three different characters, so a null flag never matches false.
        /// </summary>
        static char ToIdentifier(bool? value)
        {
            if (value == null) return 'n';
            if (!value.Value) return '0';
            return '1';
        }
        
        static string ToIdentifier(string value)
        {
            if (value == null) return "n";
            return "s" + value;
        }
    }
}
