/*
 * Models a breadcrumb: a slash-separated display path with an optional item URI, error text, leaf
 * info, site type and per-level deleted states, serialized by both DataContract and protobuf. The
 * Parts getter splits the text into one PartValue per level, walking a copy of the item URI upward
 * from the deepest level so each part carries the URI of its own level, then appends synthesized
 * parts when LeafInfo points below the item. DeletedFixed stretches or trims the stored deleted
 * array to the part count. Parts, DeletedFixed, ItemURI and the text flags are computed lazily and
 * cached per instance. IsValid checks that text depth and URI depth agree, and Parent derives a
 * breadcrumb one level up.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace cyroRel.Common
{
    /// <summary>
    /// Equality and hashing delegate to a shared static BreadcrumbDataEqualityComparer.
    /// Construction normalizes empty strings and empty deleted arrays to null.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class BreadcrumbData : IEquatable<BreadcrumbData>
    {
        /// <summary>
        /// Protobuf tags 1 to 6 identify the fields on the wire, so changing a tag number stops
        /// existing serialized data from mapping onto the same field.
        /// </summary>
        [ProtoMember(1, Name = nameof(Text))]
        [DataMember(Name = nameof(Text))]
        protected string _text;

        [ProtoMember(2, Name = nameof(ItemUri))]
        [DataMember(Name = nameof(ItemUri))]
        protected string _itemUri;

        [ProtoMember(3, Name = nameof(LeafInfo))]
        [DataMember(Name = nameof(LeafInfo))]
        protected BreadcrumbDataLeaf _leafInfo;

        [ProtoMember(4, Name = nameof(Error))]
        [DataMember(Name = nameof(Error))]
        protected string _error;

        [ProtoMember(5, Name = nameof(SiteType))]
        [DataMember(Name = nameof(SiteType))]
        protected HierarchySiteType _siteType;

        /// <summary>
        /// One deleted state per breadcrumb level, ordered from the root; it may be null, shorter
        /// or longer than the part count, which DeletedFixed corrects.
        /// </summary>
        [ProtoMember(6, Name = nameof(Deleted))]
        [DataMember(Name = nameof(Deleted))]
        protected BreadcrumbDataDeletedValues[] _deleted;

        public string Text => _text;

        public string ItemUri => _itemUri;

        public BreadcrumbDataLeaf LeafInfo => _leafInfo;

        public string Error => _error;

        public HierarchySiteType SiteType => _siteType;

        public BreadcrumbDataDeletedValues[] Deleted => _deleted;

        /// <summary>
        /// Cache filled either by DeletedFixed or as a side effect of the Parts getter; cleared by
        /// ResetCache.
        /// </summary>
        private BreadcrumbDataDeletedValues[] _deletedFixed;

        public BreadcrumbDataDeletedValues[] DeletedFixed
        {
            get
            {
                // Reading Parts can itself fill _deletedFixed first. Leaf handling can add parts
                // beyond the text segments, so a cached array sized for the text alone fails this
                // length check and is rebuilt for the full part count.
                if (_deletedFixed == null || _deletedFixed.Length != Parts.Length)
                {
                    var numParts = Parts.Count();
                    _deletedFixed = CalculateDeletedFixed(numParts, _deleted);
                }
                return _deletedFixed;
            }
        }

        /// <summary>
        /// Always returns exactly numParts entries. Null input gives all UNKNOWN, an equal length
        /// gives a copy, a longer input is truncated, and a shorter one keeps its entries and fills
        /// the rest from GetNextDeleted. Example: numParts 4 with [NOT_DELETED, DIRECTLY_DELETED]
        /// gives [NOT_DELETED, DIRECTLY_DELETED, INDIRECTLY_DELETED, INDIRECTLY_DELETED].
        /// </summary>
        private static BreadcrumbDataDeletedValues[] CalculateDeletedFixed(int numParts, BreadcrumbDataDeletedValues[] deleted)
        {
            if (deleted == null)
            {
                return Enumerable.Range(0, numParts)
                    .Select(_ => BreadcrumbDataDeletedValues.UNKNOWN)
                    .ToArray();
            }

            if (numParts == deleted.Length)
            {
                // ToArray returns a new array, so the cache never shares storage with the
                // serialized _deleted field.
                return deleted.ToArray();
            }

            if (numParts < deleted.Length)
            {
                return deleted.Take(numParts).ToArray();
            }

            var deletedFixed = new BreadcrumbDataDeletedValues[numParts];
            // Stays UNKNOWN only when the input is empty, in which case every filled entry is
            // UNKNOWN.
            var lastDeleted = BreadcrumbDataDeletedValues.UNKNOWN;

            for (int i = 0; i < numParts; i++)
            {
                if (i < deleted.Length)
                {
                    deletedFixed[i] = deleted[i];
                    lastDeleted = deleted[i];
                }
                else
                {
                    deletedFixed[i] = GetNextDeleted(lastDeleted);
                }
            }

            return deletedFixed;
        }

        /// <summary>
        /// Derives the state of a level below a known one: NOT_DELETED and UNKNOWN pass down
        /// unchanged, and any other state makes the child INDIRECTLY_DELETED.
        /// </summary>
        private static BreadcrumbDataDeletedValues GetNextDeleted(BreadcrumbDataDeletedValues lastDeleted)
        {
            switch (lastDeleted)
            {
                case BreadcrumbDataDeletedValues.NOT_DELETED:
                    return BreadcrumbDataDeletedValues.NOT_DELETED;
                case BreadcrumbDataDeletedValues.UNKNOWN:
                    return BreadcrumbDataDeletedValues.UNKNOWN;
                default:
                    return BreadcrumbDataDeletedValues.INDIRECTLY_DELETED;
            }
        }

        /// <summary>
        /// One breadcrumb level: its cumulative segments from the root, the item URI of that level
        /// (null for synthesized leaf parts), a deleted state and an optional tooltip. Equality and
        /// hashing go through a shared BreadcrumbDataPartValueEqualityComparer.
        /// </summary>
        [DebuggerDisplay("Breadcrumb={Breadcrumb}, IsDeleted={IsDeleted}, ItemUri={ItemUri}")]
        public struct PartValue
        {
            [Obsolete("Replaced by WebDavName, Will re removed in the future!", error: true)]
            public string Part => WebDavName;

            public string ItemUri { get; }

            /// <summary>
            /// Parsed again on every access, not cached; null when the string is empty or fails to
            /// parse.
            /// </summary>
            public ItemURI ItemURI => CreateItemURI(ItemUri);

            public BreadcrumbDataDeletedValues IsDeleted { get; }

            public string[] BreadcrumbParts { get; }

            /// <summary>
            /// The deepest segment, or null when there are no segments.
            /// </summary>
            public string WebDavName => BreadcrumbParts.LastOrDefault();

            /// <summary>
            /// Segments ["A","B","C"] give "A/B/C".
            /// </summary>
            public string Breadcrumb => string.Join("/", BreadcrumbParts);

            /// <summary>
            /// ToolTip for instance for a leaf node to be shown in the UI.
            /// </summary>
            public string ToolTip { get; }

            [DebuggerStepThrough]
            public PartValue(string itemUri, BreadcrumbDataDeletedValues isDeleted, params string[] breadcrumbParts)
                : this(itemUri, null, isDeleted, breadcrumbParts)
            {

            }

            [DebuggerStepThrough]
            public PartValue(string itemUri, string toolTip, BreadcrumbDataDeletedValues isDeleted, params string[] breadcrumbParts)
            {
                ItemUri = itemUri;
                IsDeleted = isDeleted;
                ToolTip = toolTip;
                BreadcrumbParts = InitBreadcrumbParts(breadcrumbParts);
            }

            /// <summary>
            /// Removes null parts
            /// </summary>
            private static string[] InitBreadcrumbParts(string[] breadcrumbParts)
            {
                // A null array becomes an empty one. Null entries are dropped so the join never
                // produces an empty segment such as "A//C".
                return
                    breadcrumbParts?
                    .Where(a => a != null)
                    .Cast<string>()
                    .ToArray() ?? Array.Empty<string>();
            }

            public override string ToString()
            {
                return this.FormatToString(new
                {
                    Breadcrumb,
                    ItemUri,
                    IsDeleted
                });
            }

            private static readonly BreadcrumbDataPartValueEqualityComparer _comparer = new BreadcrumbDataPartValueEqualityComparer();

            /// <summary>
            /// Takes a nullable value and hands it to the comparer unchanged.
            /// </summary>
            public bool Equals(PartValue? other)
            {
                return _comparer.Equals(this, other);
            }

            public override bool Equals(object obj)
            {
                if (obj is not PartValue other)
                {
                    return false;
                }

                return _comparer.Equals(this, other);
            }

            public override int GetHashCode()
            {
                return _comparer.GetHashCode(this);
            }
        }

        /// <summary>
        /// Built once by Parts and reused until ResetCache.
        /// </summary>
        private PartValue[] _parts;

        /// <summary>
        /// Parts that compose the <see cref="BreadcrumbData.Text"/>
        /// </summary>
        public PartValue[] Parts
        {
            get
            {
                if (_parts != null)
                {
                    return _parts;
                }

                // Missing text caches and returns an empty array.
                if (Text == null)
                {
                    return _parts = Array.Empty<PartValue>();
                }

                var parts = new List<PartValue>();

                if (Text?.Contains('/') ?? false)
                {
                    // "A/B/C" yields three segments and three parts before any leaf parts.
                    var breadCrumbParts = Text.Split('/');
                    var partsInit = new PartValue[breadCrumbParts.Length];

                    // A fresh ItemURI built from the string, so clearing Eid and moving up in the
                    // loop below does not mutate the cached ItemURI.
                    var itemURI = new ItemURI((string)ItemURI);
                    // Reuses an already cached normalized array, otherwise sizes one to the
                    // segment count.
                    var deleted = _deletedFixed ?? (_deletedFixed = CalculateDeletedFixed(breadCrumbParts.Length, _deleted));

                    // Create the path from bottom (object itself) and upwards
                    for (int i = breadCrumbParts.Length - 1; i >= 0; i--)
                    {
                        // Part i gets segments 0..i, so for "A/B/C" part 1 holds ["A","B"],
                        // together with the URI the walk has reached for that level.
                        partsInit[i] = CreatePartValue(itemURI, deleted[i], breadCrumbParts.Take(i + 1).ToArray());

                        // An EID-bearing URI consumes one level by dropping its EID before the
                        // walk moves to the parent path. This matches ItemUriLevel counting one
                        // extra level for an EID.
                        if (itemURI.HasEid)
                        {
                            itemURI.Eid = null;
                        }
                        else
                        {
                            itemURI = (ItemURI)itemURI.Parent;
                        }
                    }

                    // Remove the EID from the share
                    var first = partsInit.FirstOrDefault();
                    // The text contains a slash, so partsInit has at least two entries and first
                    // is a real part.
                    var firstItemUri = new ItemURI(first.ItemUri);

                    // patch this share
                    if (firstItemUri.IsShare)
                    {
                        // A root pointing at a share is replaced by a URI holding the share
                        // hierarchy id of the URI left after the walk, with an empty path. It
                        // keeps the root's deleted state and segment name, and a null name yields
                        // no segments.
                        var partShare = CreatePartValue(
                            new ($"nornenia-item://hierarchy={itemURI.ShareHierarchyId}@path="),
                            first.IsDeleted,
                            first.WebDavName == default ? null : new[] { first.WebDavName }
                        );
                        partsInit[0] = partShare;
                    }

                    parts.AddRange(partsInit);
                }
                else
                {
                    // Fix deleted values if there is only one part in the breadcrumb text
                    if (_deleted?.Any() == true)
                    {
                        // With a single segment the cache is forced to length 1: the first stored
                        // state, or the enum's zero value when none was stored.
                        _deletedFixed = new[] { _deleted[0] };
                    }
                    else
                    {
                        _deletedFixed = new BreadcrumbDataDeletedValues[1];
                    }
                    var part = CreatePartValue(ItemURI, _deletedFixed[0], Text);
                    parts.Add(part);
                }

                // Special case where the last part has a longer text/path name
                if (LeafInfo?.ItemURI != null && ItemURI != null)
                {
                    // Example: item level 2 with leaf level 3 appends one part named after the
                    // leaf. A leaf level of 5 appends a "..." placeholder and then the leaf under
                    // "...". A leaf level at or above the item level adds nothing.
                    var levelText = LeafInfo.ItemURI.GetLevelCount();
                    var levelItem = ItemURI.GetLevelCount();

                    var last = parts.Last();
                    var isDeleted = FindIsLeafDeleted(last);

                    if (levelItem + 1 < levelText)
                    {
                        // Add ... on the parent
                        var breadcrumbPartsDots = last.BreadcrumbParts.Concat(new[] { "..." }).ToArray();
                        // The placeholder has no URI and inherits its state from the last text
                        // part via GetNextDeleted.
                        parts.Add(CreateOriginalPartValue(null, GetNextDeleted(last.IsDeleted), breadcrumbPartsDots));

                        // Add the real text to the leaf item
                        var breadcrumbParts = last.BreadcrumbParts.Concat(new[] { "...", LeafInfo.WebDavName }).ToArray();
                        parts.Add(CreateOriginalPartValue(LeafInfo.ToolTip, isDeleted, breadcrumbParts));
                    }
                    else if (levelItem + 1 == levelText)
                    {
                        // Add the real text to the leaf item
                        var breadcrumbParts = last.BreadcrumbParts.Concat(new[] { LeafInfo.WebDavName }).ToArray();
                        parts.Add(CreateOriginalPartValue(LeafInfo.ToolTip, isDeleted, breadcrumbParts));
                    }
                }

                return _parts = parts.ToArray();
            }
        }

        /// <summary>
        /// The leaf's own state wins. If it is unknown and the last part's state is known,
        /// NOT_DELETED carries over and any deleted state becomes DIRECTLY_DELETED. Example: leaf
        /// UNKNOWN with last part INDIRECTLY_DELETED gives DIRECTLY_DELETED.
        /// </summary>
        private BreadcrumbDataDeletedValues FindIsLeafDeleted(PartValue last)
        {
            var isDeleted = LeafInfo?.Deleted ?? BreadcrumbDataDeletedValues.UNKNOWN;

            if (isDeleted == BreadcrumbDataDeletedValues.UNKNOWN && last.IsDeleted is not BreadcrumbDataDeletedValues.UNKNOWN)
            {
                isDeleted = last.IsDeleted == BreadcrumbDataDeletedValues.NOT_DELETED
                    ? BreadcrumbDataDeletedValues.NOT_DELETED
                    : BreadcrumbDataDeletedValues.DIRECTLY_DELETED;
            }

            return isDeleted;
        }

        /// <summary>
        /// Parts from the text carry the level's URI string and no tooltip. CreateOriginalPartValue
        /// instead makes URI-less parts that carry the leaf tooltip.
        /// </summary>
        private static PartValue CreatePartValue(ItemURI itemUri, BreadcrumbDataDeletedValues isDeleted, params string[] breadcrumbParts)
        {
            return new PartValue((string)itemUri, null, isDeleted, breadcrumbParts);
        }

        private static PartValue CreateOriginalPartValue(string toolip, BreadcrumbDataDeletedValues isDeleted, params string[] breadcrumbParts)
        {
            return new PartValue(null, toolip, isDeleted, breadcrumbParts);
        }

        /// <summary>
        /// Clears only the parts and deleted caches. The parsed ItemURI and the text-level flags
        /// keep their earlier values.
        /// </summary>
        protected void ResetCache()
        {
            _deletedFixed = null;
            _parts = null;
        }

        public bool Equals(BreadcrumbData other)
        {
            return _comparer.Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            // A non-BreadcrumbData argument reaches the comparer as null.
            return _comparer.Equals(this, obj as BreadcrumbData);
        }

        public override int GetHashCode()
        {
            return _comparer.GetHashCode(this);
        }

        private static readonly BreadcrumbDataEqualityComparer _comparer = new BreadcrumbDataEqualityComparer();

        public ItemURI ItemURI
        {
            get
            {
                // _itemURICreated makes an empty or unparsable URI stay cached as null instead of
                // being parsed again on every read.
                if (_itemURI == null && _itemURICreated == false)
                {
                    if (!string.IsNullOrEmpty(ItemUri))
                    {
                        _itemURI = CreateItemURI(ItemUri);
                    }

                    _itemURICreated = true;
                }

                return _itemURI;
            }
        }

        /// <summary>
        /// Create an item URI, without throwing exceptions, when an exception is thrown null is returned.
        /// </summary>
        internal static ItemURI CreateItemURI(string itemUri)
        {
            try
            {
                // Any exception from parsing turns into null, so callers must handle a null
                // ItemURI even when ItemUri is set.
                return string.IsNullOrEmpty(itemUri) ? null : new(itemUri);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private ItemURI _itemURI;
        private bool _itemURICreated;

        /// <summary>
        /// Because this is false, New never runs the IsValid check.
        /// </summary>
        public const bool VALIDATE_ON_NEW = false;
        /// <summary>
        /// Set by the constructor and passed on by Parent, so derived breadcrumbs are validated the
        /// same way.
        /// </summary>
        internal bool Validated { get; set; }

        [Obsolete("Use BreadcrumbData.New. Will be removed 2026.3")]
        public BreadcrumbData()
            : this(null, null, null, null, HierarchySiteType.NotSet, false)
        {

        }

        [Obsolete("Use BreadcrumbData.New. Will be removed 2026.3!")]
        public BreadcrumbData(string text)
            : this(text, null, null, null, HierarchySiteType.NotSet, false)
        {
        }

        [Obsolete("Use BreadcrumbData.New. Will be removed 2026.3!")]
        public BreadcrumbData(string text, string itemUri)
            : this(text, itemUri, null, null, HierarchySiteType.NotSet, false)
        {
        }

        [Obsolete("Use BreadcrumbData.New. Will be removed 2026.3")]
        public BreadcrumbData(string text, string itemUri, string error)
            : this(text, itemUri, error, null, HierarchySiteType.NotSet, false)
        {
        }

        public static BreadcrumbData New(
            string text = null,
            string itemUri = null,
            string error = null,
            BreadcrumbDataLeaf leafInfo = null,
            HierarchySiteType siteType = HierarchySiteType.NotSet,
            params BreadcrumbDataDeletedValues[] deleted)
        {
            return new BreadcrumbData(text, itemUri, error, leafInfo, siteType, VALIDATE_ON_NEW, deleted);
        }

        public static BreadcrumbDataLeaf NewLeaf(
            string itemUri = null,
            string webDavName = null,
            string toolTip = null,
            BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN)
        {
            return new BreadcrumbDataLeaf(itemUri, webDavName, toolTip, deleted);
        }

        protected internal BreadcrumbData(
            string text,
            string itemUri,
            string error = null,
            BreadcrumbDataLeaf leafInfo = null,
            HierarchySiteType siteType = HierarchySiteType.NotSet,
            bool validate = VALIDATE_ON_NEW,
            params BreadcrumbDataDeletedValues[] deleted)
        {
            // Empty strings become null so the Has* checks and plain null tests agree.
            string EmptyToNull(string value) => !string.IsNullOrEmpty(value) ? value : null;

            _text = EmptyToNull(text);
            _itemUri = EmptyToNull(itemUri);
            _error = EmptyToNull(error);
            _deleted = NullIfEmpty(deleted);
            _siteType = siteType;
            _leafInfo = leafInfo;

            // A leaf URI requires an item URI and must begin with it, otherwise an
            // ArgumentException is thrown.
            if (_leafInfo != null && _leafInfo.ItemUri != null)
            {
                if (_itemUri == null)
                {
                    throw new ArgumentException("You cannot specify an leafInfo.ItemUri without an itemUri", nameof(itemUri));
                }

                if (!_leafInfo.ItemUri.StartsWith(_itemUri))
                {
                    throw new ArgumentException($"You the {nameof(leafInfo)}.{nameof(LeafInfo.ItemUri)} must start with the {nameof(itemUri)}."
                        + $" {nameof(leafInfo)}.{nameof(LeafInfo.ItemUri)}='{_leafInfo.ItemUri}'"
                        + $" {nameof(itemUri)}='{itemUri}'", nameof(LeafInfo.ItemUri));
                }
            }

            // The assignment stores the flag, and IsValid is evaluated only when validate is true,
            // in which case a mismatch throws.
            if ((Validated = validate) && !IsValid)
            { 
                throw new InvalidOperationException($"Breadcrumb '{Text}' (with level={TextLevel}) and ItemUri '{ItemUri}' (with level={ItemUriLevel}) don't match!");
            }
        }

        internal static T[] NullIfEmpty<T>(T[] value)
        {
            return value != null && value.Length != 0 ? value : null;
        }

        /// <summary>
        /// Null yields null and an empty list an empty breadcrumb. Otherwise the WebDav names are
        /// joined into the text, the last part's URI is taken and each part's state is kept; names
        /// A and B give "A/B".
        /// </summary>
        public static BreadcrumbData FromBreadcrumbItems(List<PartValue> parts)
        {
            if (parts == null)
            {
                return null;
            }

            if (parts.Count == 0)
            {
                return New();
            }

            return New(
                string.Join("/", parts.Select(i => i.WebDavName)),
                parts.Last().ItemUri,
                null,
                null,
                HierarchySiteType.NotSet,
                parts.Select(i => i.IsDeleted).ToArray()
            );
        }

        public bool HasBreadcrumb => Text != null && !string.IsNullOrEmpty(Text);

        public bool HasItemUri => ItemUri != null && !string.IsNullOrEmpty(ItemUri);

        public bool HasError => Error != null && !string.IsNullOrEmpty(Error);

        /// <summary>
        /// True when any stored state differs from NOT_DELETED, UNKNOWN included; false when
        /// nothing is stored.
        /// </summary>
        public bool HasDeleted => Deleted?.Where(a => a != BreadcrumbDataDeletedValues.NOT_DELETED).Any() ?? false;

        public bool IsValid
        {
            get
            {
                // Share text has level -1, so with a share URI any level of 0 or more passes. The
                // share-area text passes against a level-0 URI. Exactly one share side fails, and
                // otherwise the slash count must equal the URI level; "A/B/C" (level 2) matches a
                // level-2 URI or a level-1 URI with an EID.
                if (HasBreadcrumb && HasItemUri && ItemURI != null)
                {
                    if (TextIsShare && ItemURI.IsShare)
                    {
                        return TextLevel < ItemUriLevel;
                    }
                    if (TextIsShareArea && ItemUriLevel == 0)
                    {
                        return true;
                    }
                    if (TextIsShare || ItemURI.IsShare)
                    {
                        return false;
                    }
                    return TextLevel == ItemUriLevel;
                }
                // Text with an unparsable URI also ends up here and counts as valid.
                if (HasBreadcrumb)
                {
                    return true;
                }
                // A URI without text is invalid; neither set is valid.
                if (HasItemUri)
                {
                    return false;
                }
                return true;
            }
        }

        private bool? _textIsShareArea;

        /// <summary>
        /// Cached case-insensitive exact match against the literal; the next flag tests it as a
        /// prefix followed by a slash.
        /// </summary>
        private bool TextIsShareArea => _textIsShareArea ?? (_textIsShareArea = (_text?.Equals("SHARESITE", StringComparison.OrdinalIgnoreCase) ?? false)).Value;

        private bool? _textIsShareSite;

        private bool TextIsShareSite => _textIsShareSite ?? (_textIsShareSite = (_text?.StartsWith("SHARESITE/", StringComparison.OrdinalIgnoreCase) ?? false)).Value;

        // Is node a share/area
        private bool TextIsShare => TextIsShareArea || TextIsShareSite;

        private int? _textLevel;

        private int TextLevel
        {
            get
            {
                if (!_textLevel.HasValue)
                {
                    // The number of slashes, so "A/B" is level 1; share texts use -1.
                    _textLevel = !TextIsShare ? (Text?.Count(a => '/' == a) ?? 0) : -1;
                }
                return _textLevel.Value;
            }
        }

        /// <summary>
        /// Zero when the URI is missing or unparsable; an EID adds one level above GetLevelCount.
        /// </summary>
        private int? ItemUriLevel
        {
            get
            {
                if (!HasItemUri)
                {
                    return 0;
                }

                if (ItemURI == null)
                {
                    return 0;
                }

                if (ItemURI.HasEid)
                {
                    return ItemURI.GetLevelCount() + 1;
                }
                return ItemURI.GetLevelCount();
            }
        }

        public BreadcrumbData Parent
        {
            get
            {
                if (!HasBreadcrumb)
                {
                    return null;
                }

                // Drops the last segment, so "A/B/C" becomes "A/B"; a null result means there is
                // no parent text.
                var nextBreadcrumbText =
                    (Text ?? "")
                    .Split('/')
                    .Reverse()
                    .Skip(1)   // ignore the last entry
                    .Reverse()
                    .JoinNotNull("/");

                // The breadcrumb has no ItemUri, just return parent breadcrumb text
                if (!HasItemUri || ItemURI == null)
                {
                    if (nextBreadcrumbText == null)
                    {
                        return null;
                    }

                    // Each parent is built with this instance's Validated flag, so the constructor
                    // can throw for a mismatched parent.
                    return new BreadcrumbData(nextBreadcrumbText, null, null, null, HierarchySiteType.NotSet, Validated);
                }

                // The Breadcrumb is representing an item with EID, then remove EID and return it
                if (ItemURI.HasEid)
                {
                    var itemURIWithoutEid = new ItemURI((string)ItemURI);
                    // For an EID item, the parent is the same path without the EID, paired with
                    // the shortened text.
                    itemURIWithoutEid.Eid = null;

                    return new BreadcrumbData(nextBreadcrumbText, itemURIWithoutEid.ToString(), null, null, HierarchySiteType.NotSet, Validated);
                }

                // The ItemURI can not be parsed
                var nextItemUri = ItemURI.Parent;
                if (ItemURI.Equals(nextItemUri))
                {
                    if (nextBreadcrumbText == null)
                    {
                        return null;
                    }

                    return new BreadcrumbData(nextBreadcrumbText, null, null, null, HierarchySiteType.NotSet, Validated);
                }

                // No parent text left: return a URI-only breadcrumb, or null when there is no
                // parent URI either.
                if (nextBreadcrumbText == null)
                {
                    if (nextItemUri == null)
                    {
                        return null;
                    }

                    return new BreadcrumbData(null, nextItemUri?.ToString(), null, null, HierarchySiteType.NotSet, Validated);
                }

                return new BreadcrumbData(nextBreadcrumbText, ItemURI.Parent.ToString(), null, null, HierarchySiteType.NotSet, Validated);
            }
        }

        [Obsolete("You should always initialize with BreadcrumbText and BreadcrumbItemUri")]
        public static implicit operator BreadcrumbData(string breadcrumbText)
        {
            return New(breadcrumbText);
        }

        /// <summary>
        /// Yields the text, or null when the breadcrumb or its text is missing.
        /// </summary>
        public static implicit operator string(BreadcrumbData breadcrumb)
        {
            return breadcrumb?.HasBreadcrumb == true ? breadcrumb.Text : null;
        }

        public override string ToString()
        {
            return $"BreadcrumbData(Path: {Text.FormatValue()}, URI: {ItemUri.FormatValue()})";
        }
    }
}
