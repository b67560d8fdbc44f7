/*
 * Describes one repository for clients, extending the inherited RepositoryEntry data with product
 * details, a capabilities record, change-log and principal settings, and feature lists. The public
 * constructor passes the four identifying values to the base record. It then fills vendor,
 * product, version and description from the assembly that holds this type, so every instance built
 * in one process starts with the same product data. The other values start from field defaults or
 * stay null until a caller sets them. PrintMembers, GetHashCode, Equals and the copy constructor
 * first delegate to the base, then walk the same fifteen fields in declaration order.
 */
using System;
using System.Text;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public record RepositoryInfo : RepositoryEntry
{
	private string _repositoryDescription;

	private string _vendorName;

	private string _productName;

	private string _productVersion;

	/// <summary>
	/// Has no initializer and the constructor does not set it, so it stays null until a caller
	/// assigns it.
	/// </summary>
	private string _rootFolderId;

	/// <summary>
	/// Each instance gets its own RepositoryCapabilities, whose per-instance HashSet makes two
	/// separately built RepositoryInfo values unequal even with identical arguments, unless one
	/// Capabilities object is assigned to both.
	/// </summary>
	private RepositoryCapabilities _capabilities = new RepositoryCapabilities();

	private string _latestChangeLogToken;

	/// <summary>
	/// Defaults to "1.1" and is stored as plain text; nothing checks what is assigned.
	/// </summary>
	private string _cmisVersionSupported = "1.1";

	private string _thinClientURI;

	/// <summary>
	/// Nullable, so there are three states: false by default, true, or null.
	/// </summary>
	private bool? _changesIncomplete = false;

	/// <summary>
	/// Lists are compared and hashed through the list object's own Equals and GetHashCode, which
	/// for List&lt;T&gt; and arrays is reference identity, so equal contents alone do not make two
	/// records equal; the same holds for _extendedFeatures.
	/// </summary>
	private global::System.Collections.Generic.IList<global::cyroRel.DORMELIA.CMIS.Common.ChangeType> _changesOnType;

	/// <summary>
	/// Typed as object, so equality and hashing depend entirely on the runtime type stored here;
	/// null hashes as 0.
	/// </summary>
	private object _aclCapabilities;

	private string _principalIdAnonymous;

	private string _principalIdAnyone;

	private global::System.Collections.Generic.IList<string> _extendedFeatures;


	public const string DefaultRootFolderId = "root";

	protected override Type EqualityContract => typeof(RepositoryInfo);

	public string RepositoryDescription
	{
		get
		{
			return _repositoryDescription;
		}
		set
		{
			_repositoryDescription = value;
		}
	}

	public string VendorName
	{
		get
		{
			return _vendorName;
		}
		set
		{
			_vendorName = value;
		}
	}

	public string ProductName
	{
		get
		{
			return _productName;
		}
		set
		{
			_productName = value;
		}
	}

	public string ProductVersion
	{
		get
		{
			return _productVersion;
		}
		set
		{
			_productVersion = value;
		}
	}

	public string RootFolderId
	{
		get
		{
			return _rootFolderId;
		}
		set
		{
			_rootFolderId = value;
		}
	}

	public RepositoryCapabilities Capabilities
	{
		get
		{
			return _capabilities;
		}
		set
		{
			_capabilities = value;
		}
	}

	public string LatestChangeLogToken
	{
		get
		{
			return _latestChangeLogToken;
		}
		set
		{
			_latestChangeLogToken = value;
		}
	}

	public string CmisVersionSupported
	{
		get
		{
			return _cmisVersionSupported;
		}
		set
		{
			_cmisVersionSupported = value;
		}
	}

	public string ThinClientURI
	{
		get
		{
			return _thinClientURI;
		}
		set
		{
			_thinClientURI = value;
		}
	}

	public bool? ChangesIncomplete
	{
		get
		{
			return _changesIncomplete;
		}
		set
		{
			_changesIncomplete = value;
		}
	}

	public global::System.Collections.Generic.IList<global::cyroRel.DORMELIA.CMIS.Common.ChangeType> ChangesOnType
	{
		get
		{
			return _changesOnType;
		}
		set
		{
			_changesOnType = value;
		}
	}

	public object AclCapabilities
	{
		get
		{
			return _aclCapabilities;
		}
		set
		{
			_aclCapabilities = value;
		}
	}

	public string PrincipalIdAnonymous
	{
		get
		{
			return _principalIdAnonymous;
		}
		set
		{
			_principalIdAnonymous = value;
		}
	}

	public string PrincipalIdAnyone
	{
		get
		{
			return _principalIdAnyone;
		}
		set
		{
			_principalIdAnyone = value;
		}
	}

	public global::System.Collections.Generic.IList<string> ExtendedFeatures
	{
		get
		{
			return _extendedFeatures;
		}
		set
		{
			_extendedFeatures = value;
		}
	}

	public RepositoryInfo(string RepositoryId, string RepositoryName, string RepositoryUrl, string RootFolderUrl)
		: base(RepositoryId, RepositoryName, RepositoryUrl, RootFolderUrl)
	{
		// Uses the assembly that defines RepositoryInfo, not the calling or entry assembly, so the
		// product data follows this library whichever program hosts it.
		global::System.Reflection.Assembly assembly = typeof(RepositoryInfo).Assembly;
		// The ?. leaves VendorName null when the assembly has no AssemblyCompany attribute;
		// ProductName below behaves the same for AssemblyProduct.
		VendorName = assembly.GetAttribute<global::System.Reflection.AssemblyCompanyAttribute>()?.Company;
		ProductName = assembly.GetAttribute<global::System.Reflection.AssemblyProductAttribute>()?.Product;
		ProductVersion = assembly.GetName().Version?.ToString() ?? "development";
		// The same fixed text for every instance; callers may replace it through the setter.
		RepositoryDescription = "cyroRel DORMELIA CMIS Repository";
	}

	/// <summary>
	/// Writes "RepositoryInfo { &lt;base members&gt;, RepositoryDescription = ..., ExtendedFeatures
	/// = ... }", with a space before the brace because this PrintMembers returns true.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("RepositoryInfo");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// The comma is written only when the base reports that it printed something, so this
		// record's first field never follows a dangling separator.
		if (base.PrintMembers(builder))
		{
			builder.Append(", ");
		}
		builder.Append("RepositoryDescription = ");
		builder.Append(RepositoryDescription);
		builder.Append(", VendorName = ");
		builder.Append(VendorName);
		builder.Append(", ProductName = ");
		builder.Append(ProductName);
		builder.Append(", ProductVersion = ");
		builder.Append(ProductVersion);
		builder.Append(", RootFolderId = ");
		builder.Append(RootFolderId);
		builder.Append(", Capabilities = ");
		builder.Append(Capabilities);
		builder.Append(", LatestChangeLogToken = ");
		builder.Append(LatestChangeLogToken);
		builder.Append(", CmisVersionSupported = ");
		builder.Append(CmisVersionSupported);
		builder.Append(", ThinClientURI = ");
		builder.Append(ThinClientURI);
		builder.Append(", ChangesIncomplete = ");
		// Nullable bool ToString gives "False", "True", or an empty string for null.
		builder.Append(ChangesIncomplete.ToString());
		builder.Append(", ChangesOnType = ");
		// Append(object) writes the list's ToString, which for List<T> is its type name rather
		// than its items; ExtendedFeatures below prints the same way.
		builder.Append(ChangesOnType);
		builder.Append(", AclCapabilities = ");
		builder.Append(AclCapabilities);
		builder.Append(", PrincipalIdAnonymous = ");
		builder.Append(PrincipalIdAnonymous);
		builder.Append(", PrincipalIdAnyone = ");
		builder.Append(PrincipalIdAnyone);
		builder.Append(", ExtendedFeatures = ");
		builder.Append(ExtendedFeatures);
		return true;
	}

	public override int GetHashCode()
	{
		// Seeds the fold with the base hash, then applies h = h * -1521134295 + fieldHash for each
		// field in declaration order. Null strings, lists and objects contribute 0, and a false
		// ChangesIncomplete contributes 0 as well.
		return ((((((((((((((base.GetHashCode() * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_repositoryDescription)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_vendorName)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_productName)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_productVersion)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_rootFolderId)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<RepositoryCapabilities>.Default.GetHashCode(_capabilities)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_latestChangeLogToken)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_cmisVersionSupported)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_thinClientURI)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool?>.Default.GetHashCode(_changesIncomplete)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IList<global::cyroRel.DORMELIA.CMIS.Common.ChangeType>>.Default.GetHashCode(_changesOnType)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<object>.Default.GetHashCode(_aclCapabilities)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_principalIdAnonymous)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(_principalIdAnyone)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IList<string>>.Default.GetHashCode(_extendedFeatures);
	}

	public virtual bool Equals(RepositoryInfo other)
	{
		// Returns true at once for the same reference. Otherwise the inherited comparison must
		// pass before this record's fields are compared in order with EqualityComparer<T>.Default,
		// stopping at the first mismatch. Capabilities is compared through
		// RepositoryCapabilities.Equals, and the lists and AclCapabilities through their own
		// Equals.
		return (object)this == other || (base.Equals(other as RepositoryEntry) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_repositoryDescription, other._repositoryDescription) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_vendorName, other._vendorName) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_productName, other._productName) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_productVersion, other._productVersion) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_rootFolderId, other._rootFolderId) && global::System.Collections.Generic.EqualityComparer<RepositoryCapabilities>.Default.Equals(_capabilities, other._capabilities) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_latestChangeLogToken, other._latestChangeLogToken) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_cmisVersionSupported, other._cmisVersionSupported) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_thinClientURI, other._thinClientURI) && global::System.Collections.Generic.EqualityComparer<bool?>.Default.Equals(_changesIncomplete, other._changesIncomplete) && global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IList<global::cyroRel.DORMELIA.CMIS.Common.ChangeType>>.Default.Equals(_changesOnType, other._changesOnType) && global::System.Collections.Generic.EqualityComparer<object>.Default.Equals(_aclCapabilities, other._aclCapabilities) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_principalIdAnonymous, other._principalIdAnonymous) && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(_principalIdAnyone, other._principalIdAnyone) && global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IList<string>>.Default.Equals(_extendedFeatures, other._extendedFeatures));
	}

	/// <summary>
	/// Used by with expressions: the base part is copied first, then each field by reference. The
	/// copy therefore shares Capabilities, both lists and AclCapabilities with the original. Adding
	/// to ChangesOnType, or setting Capabilities.CapabilityQuery, on one is visible through the
	/// other, while assigning a property of the copy itself stays local.
	/// </summary>
	protected RepositoryInfo(RepositoryInfo original)
		: base(original)
	{
		_repositoryDescription = original._repositoryDescription;
		_vendorName = original._vendorName;
		_productName = original._productName;
		_productVersion = original._productVersion;
		_rootFolderId = original._rootFolderId;
		_capabilities = original._capabilities;
		_latestChangeLogToken = original._latestChangeLogToken;
		_cmisVersionSupported = original._cmisVersionSupported;
		_thinClientURI = original._thinClientURI;
		_changesIncomplete = original._changesIncomplete;
		_changesOnType = original._changesOnType;
		_aclCapabilities = original._aclCapabilities;
		_principalIdAnonymous = original._principalIdAnonymous;
		_principalIdAnyone = original._principalIdAnyone;
		_extendedFeatures = original._extendedFeatures;
	}
}
