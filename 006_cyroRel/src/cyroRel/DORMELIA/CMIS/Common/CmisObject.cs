using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using cyroRel.DORMELIA.CMIS.DB;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// Wire object holding properties in a succinct map, a full map, or both. Writers keep both in
    /// step when present, and GetValue prefers the succinct map.
    /// </summary>
    public class CmisObject
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public Dictionary<string, PropertyValue>? Properties { get; set; }

        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        // Optional. It provides a list of name-value pairs that are used for an alternative JSON-based representation of properties.
        // The objects in this list are the same as the objects in the propertiesList element, but without the type and cardinality elements.
        public Dictionary<string, object>? SuccinctProperties { get; set; }

        /// <summary>
        /// A list of rendition objects that are available for the object in the repository.
        /// </summary>
        /// <remarks>
        /// A repository MAY return only renditions with a specific MIME type to requests to browser/renditions binding.
        /// Repositories MAY return renditions as the value of a multi-valued property to requests to browser/root, browser/renditions binding or services.
        /// In this case, the value of the rendition attribute specifies the rendition type and which MIME type is available.
        /// Only a subset of the attributes are returned for rendition.
        /// </remarks>
        public List<string>? Renditions { get; set; }

        public object? Acl { get; set; }

        /// <summary>Contains a list of allowed actions.</summary>
        /// <remarks>The key contains the id the action and the value the boolean value if the access the allowed action, otherwise false, null or missing.</remarks>
        public Dictionary<AllowableAction, bool>? AllowableActions { get; set; }

        /// <summary>
        /// Sets a the <see cref="SuccinctProperties"/> and <see cref="Properties"/> value for the given id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public void SetExistingProperty(string id, object value)
        {
            // Only updates entries where a map exists; an id missing from Properties is not added
            // there.
            if (SuccinctProperties != null)
            {
                SuccinctProperties[id] = value;
            }

            if (Properties != null)
            {
                Properties.TryGetValue(id, out var prop);

                if (prop != null)
                {
                    prop.Value = value;
                }
            }
        }

        /// <summary>
        /// Always writes the succinct value, creating maps as needed, but never adds an entry to
        /// Properties that isn't already there.
        /// </summary>
        public void SetProperty(string id, object value)
        {
            if (SuccinctProperties is null)
            {
                SuccinctProperties = new();
            }

            if (Properties is null)
            {
                Properties = new();
            }

            SuccinctProperties[id] = value;

            Properties.TryGetValue(id, out var prop);

            if (prop != null)
            {
                prop.Value = value;
            }
        }

        /// <summary>
        /// A value of the wrong type is skipped rather than converted, then the full map is tried.
        /// </summary>
        public T? FindValue<T>(string name)
        {
            if (SuccinctProperties != null && SuccinctProperties.TryGetValue(name, out var value) && value is T typedValue)
            {
                return typedValue;
            }

            if (Properties != null && Properties.TryGetValue(name, out var propValue))
            {
                if (propValue.Value is T typedResult)
                {
                    return typedResult;
                }
            }

            return default;
        }

        public string? FindName() => FindValue<string>("cmis:name");

        public string? FindObjectId() => FindValue<string>("cmis:objectId");

        /// <summary>
        /// When SuccinctProperties exists, a missing key returns default(T), not the fallback; the
        /// fallback applies only through Properties. Convert.ChangeType throws on values that
        /// cannot be converted.
        /// </summary>
        public T? GetValue<T>(string name, T? value)
        {
            // Použije jednotný způsob, kdy se použijí primárně hodnoty v SuccinctProperties (pokud je k dispozici)
            if (SuccinctProperties != null)
            {
                if (!SuccinctProperties.TryGetValue(name, out var result))
                {
                    return default;
                }

                if (result == null)
                {
                    return default;
                }

                return (T?)Convert.ChangeType(result, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }

            // Pokud SuccinctProperties nejsou, tak pro konzínstenci použije Properties
            if (Properties != null)
            {
                if (Properties.TryGetValue(name, out var propValue))
                {
                    if (propValue.Value == null)
                    {
                        return default;
                    }

                    return (T?)Convert.ChangeType(propValue.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }

                return value;
            }

            return default;
        }

        /// <summary>
        /// Create a clone of the <see cref="CmisObject"/> but a part are a copy by reference.
        /// </summary>
        public CmisObject ClonePart(bool includeSuccinctProperties, bool includeProperties, bool incldueAllowableActions)
        {
            CmisObject clone = new();

            if (includeSuccinctProperties)
            {
                clone.SuccinctProperties = SuccinctProperties;
            }

            if (includeProperties)
            {
                clone.Properties = Properties;
            }

            if (incldueAllowableActions)
            {
                clone.AllowableActions = AllowableActions;
            }

            return clone;
        }

        /// <summary>
        /// Create a clone of the <see cref="CmisObject"/> but a part are a deep copy.
        /// </summary>
        public CmisObject CloneDeepPart(bool includeSuccinctProperties, bool includeProperties, bool incldueAllowableActions)
        {
            CmisObject clone = new();

            if (includeSuccinctProperties && SuccinctProperties != null)
            {
                clone.SuccinctProperties = new(SuccinctProperties);
            }

            if (includeProperties && Properties != null)
            {
                clone.Properties = Properties.ToDictionary(kv => kv.Key, kv => kv.Value.Clone());
            }

            if (incldueAllowableActions && AllowableActions != null)
            {
                clone.AllowableActions = new(AllowableActions);
            }

            return clone;
        }

        [IgnoreDataMember]
        [JsonIgnore]
        public bool IsPwcDocument { get; set; }

        [IgnoreDataMember]
        [JsonIgnore]
        public CmisDocumentDetailRow? DocRow { get; private set; }

        [IgnoreDataMember]
        [JsonIgnore]
        public Dictionary<string, object>? DocRowData { get; private set; }

        [IgnoreDataMember]
        [JsonIgnore]
        public CmisFolderRow? FolderRow { get; set; }

        [IgnoreDataMember]
        [JsonIgnore]
        public TypeDefinition? TypeDefinition { get; set; }

        public void SetDocData(CmisDocumentDetailRow? row, Dictionary<string, object>? data)
        {
            DocRow = row;
            DocRowData = data;
        }

        /// <summary>
        /// Builds a debug summary from DocRow, FolderRow or the properties, in that order of
        /// preference.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder result = new("CmisObject");

            var itemTypeFound = false; 
            
            if (DocRow != null)
            {
                var pwcLabel = IsPwcDocument ? "P" : "";
                var id = DocRow.Id;
                var eid = DocRow.Eid?.PathFormat();

                if (eid != null)
                {
                    // Same format as CmisEID.ToString for working copies, for example "<eid>-P2";
                    // here version 0 still prints "-0".
                    eid += $"-{pwcLabel}{DocRow.Version}";
                }

                var name = DocRow.Webdavname ?? FindName() ?? "<noname>";

                itemTypeFound = true; 

                result.Append(System.Globalization.CultureInfo.InvariantCulture, $"(Document) Id={id}, EID: {eid}, Name: {name}");
            }
            else if (FolderRow != null)
            {
                var id = FolderRow.Id;
                var name = FolderRow.Name ?? FindName() ?? "<noname>";

                // Folder text lacks the opening parenthesis that the closing Append below expects.
                result.Append(System.Globalization.CultureInfo.InvariantCulture, $"Folder) Id={id}, Name: {name}");
            }
            else
            {
                // Pokus o fatbací
                var baseType = this.GetValue("cmis:baseTypeId", "<notset>") ?? "<notset>";
                var id = this.GetValue("cmis:objectId", "<notset>") ?? "<notset>";
                var name = FindName() ?? "<noname>";

                result.Append(System.Globalization.CultureInfo.InvariantCulture, $"({baseType}): Id={id}, Name:{name}");

                itemTypeFound = baseType == "cmis:document";
            }

            // Případně přidáváme velikost a či není pwcccc
            if (itemTypeFound)
            {
                var pwc = (IsPwcDocument || this.GetValue<bool>("cmis:isPrivateWorkingCopy", false)) ? " ,PWC" : string.Empty;
                // Shows -1 when the row says there is no content, otherwise the reported length,
                // or 0 if none.
                var size = DocRow?.HasContent == false ? -1 : this.GetValue<long>("cmis:contentStreamLength", 0);

                result.Append(System.Globalization.CultureInfo.InvariantCulture, $"{pwc}: size={size}");
            }


            result.Append(")");
            return result.ToString();
        }
    }

    /// <summary>
    /// Placeholder that carries an error in place of a real object in result lists.
    /// </summary>
    public class CmisObjectError : CmisObject
    {
        [IgnoreDataMember]
        [JsonIgnore]
        public CmisException Error { get; }

        public CmisObjectError(CmisException error)
        {
            Error = error;
        }

        public override string ToString()
        {
            return $"CmisObject: Error={Error}";
        }
    }
}
