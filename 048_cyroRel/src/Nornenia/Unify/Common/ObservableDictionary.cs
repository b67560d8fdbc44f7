// Added for the build: Nornenia.Unify.Common types the client parts (003, 035, 046/066, 049, 050/052, 060,
// 061) use and no part declares: ObservableDictionary, BaseMetadata, IPCMessage, and the extra-attribute
// definition model of the classification plug-ins. Members are the ones those callers use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using cyroRel.Utils;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A dictionary that reports its changes: PropertyChanged with the key for a changed entry, plus
    /// "Count", "Item[]", "Keys" and "Values" and a CollectionChanged for added/removed entries.
    /// TrueDictionary is the plain dictionary underneath.
    /// </summary>
    [Serializable]
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private const string CountName = "Count";
        private const string IndexerName = "Item[]";
        private const string KeysName = "Keys";
        private const string ValuesName = "Values";

        public Dictionary<TKey, TValue> TrueDictionary { get; }

        [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public ObservableDictionary() { TrueDictionary = new Dictionary<TKey, TValue>(); }
        public ObservableDictionary(IEqualityComparer<TKey> comparer) { TrueDictionary = new Dictionary<TKey, TValue>(comparer); }
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary) { TrueDictionary = new Dictionary<TKey, TValue>(dictionary); }
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) { TrueDictionary = new Dictionary<TKey, TValue>(dictionary, comparer); }

        public TValue this[TKey key]
        {
            get => TrueDictionary[key];
            set => Insert(key, value, add: false);
        }

        public ICollection<TKey> Keys => TrueDictionary.Keys;
        public ICollection<TValue> Values => TrueDictionary.Values;
        public int Count => TrueDictionary.Count;
        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value) => Insert(key, value, add: true);
        public void Add(KeyValuePair<TKey, TValue> item) => Insert(item.Key, item.Value, add: true);

        public bool Remove(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (!TrueDictionary.TryGetValue(key, out var value)) return false;
            TrueDictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));
            OnPropertyChanged(key.ToString());
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).Contains(item) && Remove(item.Key);

        public void Clear()
        {
            if (TrueDictionary.Count == 0) return;
            TrueDictionary.Clear();
            OnCollectionReset();
        }

        public bool ContainsKey(TKey key) => TrueDictionary.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => TrueDictionary.TryGetValue(key, out value);
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).Contains(item);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => TrueDictionary.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => TrueDictionary.GetEnumerator();

        private void Insert(TKey key, TValue value, bool add)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (TrueDictionary.TryGetValue(key, out var old))
            {
                if (add) throw new ArgumentException("An item with the same key has already been added.", nameof(key));
                if (Equals(old, value)) return;
                TrueDictionary[key] = value;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                    new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
                OnPropertyChanged(IndexerName);
                OnPropertyChanged(ValuesName);
                OnPropertyChanged(key.ToString());
            }
            else
            {
                TrueDictionary[key] = value;
                OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
                OnPropertyChanged(key.ToString());
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> item)
        {
            OnPropertyChanged(CountName);
            OnPropertyChanged(IndexerName);
            OnPropertyChanged(KeysName);
            OnPropertyChanged(ValuesName);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item));
        }

        private void OnCollectionReset()
        {
            OnPropertyChanged(CountName);
            OnPropertyChanged(IndexerName);
            OnPropertyChanged(KeysName);
            OnPropertyChanged(ValuesName);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // non-generic IDictionary (bindings and dynamic form code use it)
        object IDictionary.this[object key] { get => TrueDictionary.TryGetValue((TKey)key, out var v) ? v : default; set => this[(TKey)key] = (TValue)value; }
        ICollection IDictionary.Keys => TrueDictionary.Keys;
        ICollection IDictionary.Values => TrueDictionary.Values;
        bool IDictionary.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => ((ICollection)TrueDictionary).SyncRoot;
        void IDictionary.Add(object key, object value) => Add((TKey)key, (TValue)value);
        bool IDictionary.Contains(object key) => key is TKey k && ContainsKey(k);
        IDictionaryEnumerator IDictionary.GetEnumerator() => ((IDictionary)TrueDictionary).GetEnumerator();
        void IDictionary.Remove(object key) { if (key is TKey k) Remove(k); }
        void ICollection.CopyTo(Array array, int index) => ((ICollection)TrueDictionary).CopyTo(array, index);
    }

    /// <summary>
    /// Base of the metadata files the shell and the Office add-ins keep next to a document or folder:
    /// ItemUri plus the (de)serialization helpers. Files and bytes are written with the
    /// DataContractSerializer (it honours [Serializable]/[NonSerialized]/[OptionalField]).
    /// </summary>
    [Serializable]
    public class BaseMetadata
    {
        private string _itemUri;

        public string ItemUri { get => _itemUri; set => _itemUri = value; }

        /// <summary>Name of the server environment the metadata was written under (049 compares it with the current one).</summary>
        public string EnvironmentName { get; set; }

        /// <summary>Items loaded for metadata (050/052 Document/Element), shared by every instance and keyed by ItemUri; entries live 15 minutes.</summary>
        protected static System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;

        /// <summary>Caches an item under this metadata's ItemUri; a null item or an empty ItemUri caches nothing.</summary>
        protected void addCache(object item)
        {
            if (item != null && !string.IsNullOrEmpty(ItemUri))
                cache.Set(ItemUri, item, DateTimeOffset.Now.AddMinutes(15));
        }

        /// <summary>Drops cached state so the next read reloads it: the base removes the item cached under ItemUri (050/052 subclasses override it).</summary>
        public virtual void refresh()
        {
            if (!string.IsNullOrEmpty(ItemUri))
                cache.Remove(ItemUri);
        }

        public static void SerializeObject<T>(T value, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            using var stream = File.Create(fileName);
            new DataContractSerializer(typeof(T)).WriteObject(stream, value);
        }

        /// <summary>Reads a file written by SerializeObject; a missing file gives default.</summary>
        public static T DeSerializeObject<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return default;
            using var stream = File.OpenRead(fileName);
            return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
        }

        public static byte[] SerializeByte<T>(T value)
        {
            if (value == null) return null;
            using var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, value);
            }
            return stream.ToArray();
        }

        /// <summary>Reads bytes written by SerializeByte; null or empty gives default.</summary>
        public static T DeserializeByte<T>(byte[] data)
        {
            if (data == null || data.Length == 0) return default;
            using var reader = XmlDictionaryReader.CreateBinaryReader(data, XmlDictionaryReaderQuotas.Max);
            return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }
    }

    /// <summary>A message between the cyroRel processes (client, sync, shell, Office add-ins).</summary>
    [Serializable, DataContract]
    public class IPCMessage
    {
        [DataMember] public IPCMessageCommands Command { get; set; }
        [DataMember] public string ItemUri { get; set; }
        [DataMember] public string[] ItemUris { get; set; }
        [DataMember] public string[] Data { get; set; }

        public override string ToString() => $"IPCMessage: Command='{Command}', ItemUri='{ItemUri.ToStringEx()}', ItemUris='{ItemUris.ToStringEx()}', Data='{Data.ToStringEx()}'";
    }

    /// <summary>Base of the editor-control configurations of an extra attribute.</summary>
    [Serializable]
    public class ExtraAttributeConfigBase
    {
    }

    /// <summary>A boolean condition of an extra attribute ("true", "false" or an expression over the form).</summary>
    [Serializable]
    public class ExtraAttributeDefinitionBooleanExpression
    {
        public string Value { get; set; }

        public override string ToString() => Value ?? string.Empty;
    }

    /// <summary>One attribute (field) of a classification form of the extra-attributes plug-in.</summary>
    [Serializable]
    public class ExtraAttributeDefinition
    {
        public string Name { get; set; }
        public string CommonName { get; set; }
        public string Header { get; set; }
        public string Format { get; set; }
        public string FormatParam { get; set; }
        public string DataSourceName { get; set; }
        public string DataProviderName { get; set; }
        public string SourceName { get; set; }
        public ExtraAttributeConfigBase Config { get; set; }
        public bool IsRequired { get; set; }
        public bool IsReadonly { get; set; }
        public ExtraAttributeDefinitionBooleanExpression IsRequiredExpression { get; set; }
        public ExtraAttributeDefinitionBooleanExpression IsReadonlyExpression { get; set; }
        public bool IsInConfigMode { get; set; }
        public string DefaultValue { get; set; }
        public int MaxLength { get; set; }
        public double Height { get; set; }
        public string ValidationRule { get; set; }
        public string ValidationRuleParam { get; set; }
        /// <summary>Header per culture name (046 ConfigWindow: TryGetValue/indexer, grid binding Localizations[culture]).</summary>
        public LocalizationDictionary Localizations { get; set; } = new LocalizationDictionary();

        /// <summary>The current value of the attribute in the form (not part of the definition's configuration).</summary>
        [field: NonSerialized]
        public object Value { get; set; }

        public override string ToString() => $"ExtraAttributeDefinition: Name='{Name.ToStringEx()}', Format='{Format.ToStringEx()}', DataSourceName='{DataSourceName.ToStringEx()}'";
    }

    /// <summary>
    /// Culture name to text, readable by XmlSerializer (a plain Dictionary is not):
    /// &lt;Localizations&gt;&lt;Localization Culture="de"&gt;text&lt;/Localization&gt;...&lt;/Localizations&gt;.
    /// </summary>
    [Serializable]
    public class LocalizationDictionary : Dictionary<string, string>, System.Xml.Serialization.IXmlSerializable
    {
        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema() => null;

        void System.Xml.Serialization.IXmlSerializable.ReadXml(XmlReader reader)
        {
            Clear();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.LocalName == "Localization")
                {
                    var culture = reader.GetAttribute("Culture") ?? string.Empty;
                    this[culture] = reader.ReadElementContentAsString();
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("Localization");
                writer.WriteAttributeString("Culture", pair.Key);
                writer.WriteString(pair.Value ?? string.Empty);
                writer.WriteEndElement();
            }
        }
    }
}
