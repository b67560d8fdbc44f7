/*
 * Holds one document template's settings, raises change notifications when they are set, and
 * compares templates by value. Each property setter goes through SetProperty, so PropertyChanged
 * fires only when a value really changes. Equals and GetHashCode both delegate to one shared
 * DocTemplateEqualityComparer, which covers the seven serialized properties. GetTemplatePathInfo
 * reads TemplatePath and wraps it in one of four small marker types that callers test by type;
 * PathIsAbsolute and throwOrReturn support that step. Id also tells old-style templates, whose ids
 * carry an "old:" prefix, from Scriban ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using ProtoBuf;
using Serilog;

namespace  cyroRel.Common.DocTemplates
{
    [DataContract]
    [ProtoContract]
    public partial class DocTemplate : INotifyPropertyChanged, IEquatable<DocTemplate>
    {
        #region properties
        /// <summary>
        /// Only the data-contract serializers carry this field, since it has no ProtoMember.
        /// Equality, hashing, Clone, CopyValues and ToString all ignore it.
        /// </summary>
        [DataMember]
        [Obsolete("Only used by old style templates")]
        public PlaceHolder[] PlaceHolders;

        /// <summary>
        /// One stateless instance is shared by all templates, so Equals(object),
        /// Equals(DocTemplate) and GetHashCode stay consistent.
        /// </summary>
        private static readonly IEqualityComparer<DocTemplate> _comparer = new DocTemplateEqualityComparer();

        private string _id;
        private string _name;
        private bool _isDefault;
        private string _templatePath;
        private string _icon;
        private string _description;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false, and raises no event, when the new value equals the old one under the
        /// type's default comparer. The caller's member name becomes the event's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
            {
                return false;
            }

            backingField = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region overwritten object methods
        /// <summary>
        /// The hash is built from all seven mutable properties, so changing any of them after the
        /// template is stored in a hash-based collection changes its hash.
        /// </summary>
        public override int GetHashCode() => _comparer.GetHashCode(this);
        public override bool Equals(object obj) => _comparer.Equals(this, obj as DocTemplate);
        public bool Equals(DocTemplate other) => _comparer.Equals(this, other);
        #endregion

        #region instance methods
        /// <summary>
        /// The prefix test ignores case, so "OLD:42" counts as old. Null and empty ids are never
        /// old.
        /// </summary>
        public static bool IsOldId(string templateId) =>
            templateId != null && isNotEmpty(templateId) && templateId.StartsWith("old:", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Null or empty ids are not new either, so an empty id is neither old nor new.
        /// </summary>
        public static bool IsNewId(string templateId) => isNotEmpty(templateId) && !templateId.StartsWith("old:", StringComparison.InvariantCultureIgnoreCase);
        
        static bool isNotEmpty(string templateId) => !isEmpty(templateId);
        static bool isEmpty(string templateId) => string.IsNullOrEmpty(templateId);
        
        /// <summary>
        /// An empty Id counts as Scriban here, even though IsNewId is false for it.
        /// </summary>
        public bool IsScribanTemplate => isEmpty(Id) || !IsOldId(Id);

        public bool IsOldTemplate => IsOldId(Id);

        [DataMember]
        [ProtoMember(1)]
        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        [DataMember]
        [ProtoMember(2)]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        [DataMember]
        [ProtoMember(3)]
        public bool IsDefault
        {
            get => _isDefault;
            set => SetProperty(ref _isDefault, value);
        }

        [DataMember]
        [ProtoMember(4)]
        public string TemplatePath
        {
            get => _templatePath;
            set => SetProperty(ref _templatePath, value);
        }

        [DataMember]
        [ProtoMember(5)]
        public string Icon
        {
            get => _icon;
            set => SetProperty(ref _icon, value);
        }

        [DataMember]
        [ProtoMember(6)]
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        private string _documentName;

        [DataMember]
        [ProtoMember(8)]
        public string DocumentName
        {
            get => _documentName;
            set => SetProperty(ref _documentName, value);
        }
        #endregion

        #region static methods
        /// <summary>
        /// Copies onto a fresh instance that has no subscribers yet, so the PropertyChanged events
        /// raised during the copy reach nobody.
        /// </summary>
        public DocTemplate Clone() => new DocTemplate().CopyValues(this);

        /// <summary>
        /// A null source resets every property to null, and IsDefault to false. Each property that
        /// changes raises its own PropertyChanged. Returns this, so calls can be chained.
        /// </summary>
        public DocTemplate CopyValues(DocTemplate source)
        {
            Id = source?.Id;
            Name = source?.Name;
            IsDefault = source?.IsDefault ?? false;
            TemplatePath = source?.TemplatePath;
            Icon = source?.Icon;
            Description = source?.Description;
            DocumentName = source?.DocumentName;
            return this;
        }
        
        /// <summary>
        /// This and the three types below are the possible results of GetTemplatePathInfo. Callers
        /// tell them apart by testing the type.
        /// </summary>
        public class TemplatePathItemUri : ITemplatePathInfo
        {
            public Nornenia.Unify.CommonItemURI.ItemURI ItemURI;
        }
       
        public class TemplatePathAbsolutePath : ITemplatePathInfo
        {
            public string AbsolutePath;
        }
       
        public class TemplatePathRelativePath : ITemplatePathInfo
        {
            public string RelativePath;
        }
       
        public class TemplatePathUri : ITemplatePathInfo
        {
            public Uri Uri;
        }
       
        /// <summary>
        /// Classifies TemplatePath in this order: nornenia-item URI, then http/https URI, then absolute
        /// or relative file path. An empty path returns null. A malformed one is logged, then
        /// returns null, or throws InvalidOperationException when throwOnError is set.
        /// </summary>
        public ITemplatePathInfo GetTemplatePathInfo(ILogger log = null, bool throwOnError = false)
        {
            if (string.IsNullOrEmpty(TemplatePath)) return null;

            // The item scheme is checked first, so such strings never reach the URI or file-path
            // checks below.
            if (TemplatePath.StartsWith("nornenia-item://", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    var itemUri = new Nornenia.Unify.CommonItemURI.ItemURI(TemplatePath);
                    
                    // A string that parses as an item URI but has no Eid is rejected as not
                    // pointing at a document.
                    if (!itemUri.HasEid)
                        return throwOrReturn(throwOnError, log,
                            $"The TemplatePath of template id='{Id}' is not a valid document itemUri '{TemplatePath}'");
                    
                    return new TemplatePathItemUri
                    {
                        ItemURI = itemUri
                    };
                }
                catch (Exception e)
                {
                    return throwOrReturn(throwOnError, log, $"The TemplatePath of template id='{Id}' is not a valid itemUri '{TemplatePath}'", e);
                }
            }  
            
            
            
            // Only http and https count as web URIs. Any other scheme prefix falls through to the
            // file-path check, where PathIsAbsolute can reject it.
            if (TemplatePath.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) ||
                TemplatePath.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    return new TemplatePathUri
                    {
                        Uri = new Uri(TemplatePath)
                    };
                }
                catch (Exception e)
                {
                    return throwOrReturn(throwOnError, log, $"The TemplatePath of template id='{Id}' is not a valid URI '{TemplatePath}'", e);
                }
            }

            // PathIsAbsolute throws NotSupportedException for a colon in the wrong place, and the
            // Path APIs can also throw on invalid input. Both cases go to throwOrReturn.
            try
            {
                if (PathIsAbsolute(TemplatePath))
                {
                    return new TemplatePathAbsolutePath
                    {
                        AbsolutePath = TemplatePath
                    };
                }

                return new TemplatePathRelativePath
                {
                    RelativePath = TemplatePath
                };
                
            }
            catch (Exception e)
            {
                return throwOrReturn(throwOnError, log, $"The TemplatePath of template id='{Id}' is invalid '{TemplatePath}'", e);
            }
            
        }
        
        /// <summary>
        /// Logs only if a logger is given, attaching the exception when there is one. It then
        /// either throws InvalidOperationException, wrapping the cause, or returns null for the
        /// caller to pass on.
        /// </summary>
        private static ITemplatePathInfo throwOrReturn(
            bool throwOnError, 
            ILogger log, 
            string message, 
            Exception ex = null)
        {
            if (ex == null) log?.Error(message);
            else log?.Error(ex, message);
            
            if (throwOnError)
            {
                if (ex == null) throw new InvalidOperationException(message);
                throw new InvalidOperationException(message, ex);
            }
        
            return null;
        }
        
        /// <summary>
        /// Decides in three steps: a rooted path is absolute; a drive-like colon past the second
        /// character throws; otherwise the path is absolute only if it already equals its full
        /// form.
        /// </summary>
        private static bool PathIsAbsolute(string path)
        {
            if (path == null) return false;
        
            // workaround for Path.Combine not working in net7.0
            if (Path.Combine("XXX:\\", path).Equals(path)) return true;


            // For example, "abc:def" has its colon at index 3 and a letter first, so it throws.
            // "C:x" has its colon at index 1 and continues.
            var pos = path.IndexOf(':');
            if (pos > 0 && pos != 1 && char.IsLetter(path[0])) throw new NotSupportedException("The given path's format is not supported: " + path);

            // A relative path such as "t/a.docx" expands against the current directory and so
            // differs from itself, giving false. The comparison ignores case.
            return string.Equals(Path.GetFullPath(path), path, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion


        /// <summary>
        /// Lists only non-empty fields, and Description is never shown. For example:
        /// DocTemplate(Id='a', IsDefault).
        /// </summary>
        public override string ToString()
        {
            var parts = string.Join(", ", new[]
            {
                string.IsNullOrEmpty(Id) ? null : $"Id='{Id}'",
                string.IsNullOrEmpty(Name) ? null : $"Name='{Name}'",
                IsDefault ? "IsDefault" : null,
                string.IsNullOrEmpty(TemplatePath) ? null : $"TemplatePath='{TemplatePath}'",
                string.IsNullOrEmpty(Icon) ? null : $"Icon='{Icon}'",
                string.IsNullOrEmpty(DocumentName) ? null : $"DocumentName='{DocumentName}'"
            }.Where(a => a != null));
            return GetType().Name + "(" + parts + ")";
        }
    }

    /// <summary>
    /// Treats null and empty strings as equal, property by property, so a template with a null Name
    /// equals one with Name "".
    /// </summary>
    public class DocTemplateEqualityComparer : IEqualityComparer<DocTemplate>
    {
        public bool Equals(DocTemplate x, DocTemplate y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            
            // String comparison here is ordinal and case-sensitive, unlike the prefix tests in
            // DocTemplate.
            if (!EqualityComparer<string>.Default.Equals(x.Id ?? "", y.Id ?? "")) return false;
            if (!EqualityComparer<string>.Default.Equals(x.Name ?? "", y.Name ?? "")) return false;
            if (!EqualityComparer<bool>.Default.Equals(x.IsDefault, y.IsDefault)) return false;
            if (!EqualityComparer<string>.Default.Equals(x.TemplatePath ?? "", y.TemplatePath ?? "")) return false;
            if (!EqualityComparer<string>.Default.Equals(x.Icon ?? "", y.Icon ?? "")) return false;
            if (!EqualityComparer<string>.Default.Equals(x.Description ?? "", y.Description ?? "")) return false;
            if (!EqualityComparer<string>.Default.Equals(x.DocumentName ?? "", y.DocumentName ?? "")) return false;
            
            return true;
        }

        /// <summary>
        /// Nulls are mapped to "" before hashing, as Equals does, so templates that are equal get
        /// equal hashes. Each field is rotated by its own position before the XOR, so the same
        /// value swapped between Name and Icon gives a different hash.
        /// </summary>
        public int GetHashCode(DocTemplate obj)
        {
            var idHash = safeGetHashCode(obj?.Id ?? "");
            var nameHash = safeGetHashCode(obj?.Name ?? "");
            var isDefaultHash = safeGetHashCode(obj?.IsDefault ?? false);
            var templatePathHash = safeGetHashCode(obj?.TemplatePath ?? "");
            var iconHash = safeGetHashCode(obj?.Icon ?? "");
            var descriptionHash = safeGetHashCode(obj?.Description ?? "");
            var documentNameHash = safeGetHashCode(obj?.DocumentName ?? "");
            
            return 0
                    ^ rol(idHash,           0)
                    ^ rol(nameHash,         1)
                    ^ rol(isDefaultHash,    2)
                    ^ rol(templatePathHash, 3)
                    ^ rol(iconHash,         4)
                    ^ rol(descriptionHash,  5)
                    ^ rol(documentNameHash, 6)
                ;
        }

        static int safeGetHashCode(object obj) => obj?.GetHashCode() ?? 0;    
        /// <summary>
        /// Rotates left by count bits, for example rol(0x80000001, 1) gives 0x00000003. With count
        /// 0, C# masks the shift of 32 down to 0, so the result is val | val, which is val.
        /// </summary>
        static int rol(int value, int count)
        {
            uint val = (uint)value;
            return (int)( val << count )| (int)(val >> (32-count));
        }
    }

}
