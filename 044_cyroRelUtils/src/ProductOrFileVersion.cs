using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace cyroRel.Utils
{
    /// <summary>
    /// Provides methods to interpret the version engrained in the assebly itself <see cref="Assembly.Location"/>
    /// as well as the interpretaiton of the engrained version string.
    /// </summary>
    /// <example>
    /// Create a <see cref="ProductOrFileVersion"/> instance using the <see cref="Parse(System.Reflection.Assembly)"/> constructor.
    /// and it will derive the version attributes from the passed assembly and its
    /// <see cref="FileVersionInfo"/> instance at <see cref="FileVersionString"/> and <see cref="ProductVersionString"/>.
    /// </example>
    public class ProductOrFileVersion
    {
        /// <summary>
        /// The assembly that was passed into the constructor.
        /// </summary>
        public Assembly Assembly { get; }
        /// <summary>
        /// The file version information for the <see cref="Assembly"/>.
        /// </summary>
        private readonly Lazy<FileVersionInfo> _fileVersionInfo;

        /// <summary>
        /// The product version information of the <see cref="Assembly"/> as a string.
        /// </summary>
        private readonly Lazy<string> _productVersionString;
        /// <summary>
        /// The file version information of the <see cref="Assembly"/> as a string.
        /// </summary>
        private readonly Lazy<string> _fileVersionString;

        /// <summary>
        /// The product version that was interpreted.
        /// </summary>
        private readonly Lazy<Version> _productVersion;
        /// <summary>
        /// The file version that was interpreted.
        /// </summary>
        private readonly Lazy<Version> _fileVersion;
        /// <summary>
        /// The version that was interpreted from <see cref="VersionString"/>.
        /// </summary>
        private readonly Lazy<Version> _version;
        /// <summary>
        /// May be null when the file has no version resource. The string constructor maps null to
        /// "".
        /// </summary>
        public string FileVersionString => _fileVersionString.Value;
        /// <summary>
        /// The product version as a string.
        /// </summary>
        public string ProductVersionString => _productVersionString.Value;
        /// <summary>
        /// The version as a string, it will either return the <see cref="ProductVersionString"/> or, if that's empty,
        /// the <see cref="FileVersionString"/>.
        /// </summary>
        public string VersionString {
            get
            {
                if (!string.IsNullOrWhiteSpace(ProductVersionString))
                    return ProductVersionString;

                return FileVersionString;
            }
        }
        /// <summary>
        /// The interpreted version of <see cref="FileVersionString"/>.
        /// </summary>
        public Version FileVersion => _fileVersion.Value;
        /// <summary>
        /// The interpreted version of <see cref="ProductVersionString"/>.
        /// </summary>
        public Version ProductVersion => _productVersion.Value;

        /// <summary>
        /// The interpreted version of <see cref="VersionString"/>.
        /// </summary>
        public Version Version => _version.Value;

        /// <summary>
        /// Nothing is read here. The file is opened on the first property access, and any error
        /// surfaces there.
        /// </summary>
        public static ProductOrFileVersion Parse(Assembly assembly) => new ProductOrFileVersion(assembly);

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductOrFileVersion"/> class,
        /// based on the assembly passed. Extracting the version from the
        /// assemblies .location and .productVersion strings.
        /// </summary>
        /// <param name="assembly">The assembly the version will be extracted from.</param>
        private ProductOrFileVersion(Assembly assembly)
        {
            Assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));

            // Lazy defers reading the file. A factory exception is cached and rethrown on every
            // later access.
            _fileVersionInfo = new Lazy<FileVersionInfo>(() => FileVersionInfo.GetVersionInfo(assembly.Location));

            _fileVersionString = new Lazy<string>(() => _fileVersionInfo.Value.FileVersion);
            _productVersionString = new Lazy<string>(() => _fileVersionInfo.Value.ProductVersion);

            // Parse returns a null version for a null or empty string, so these properties can be
            // null.
            _productVersion = new Lazy<Version>(() => Parse(ProductVersionString).version);
            _fileVersion = new Lazy<Version>(() => Parse(FileVersionString).version);
            _version = new Lazy<Version>(() => Parse(VersionString).version);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductOrFileVersion"/> class,
        /// based on the string paramters instead of deriving the version by the
        /// <see cref="FileVersionInfo"/> instance of the <see cref="Assembly"/> <paramref name="fileVersionString"/>
        /// and <paramref name="productVersionString"/> have been derived from.
        /// </summary>
        /// <param name="fileVersionString">
        /// The version string of the file as provided by <see cref="FileVersionInfo.FileVersion"/>.
        /// </param>
        /// <param name="productVersionString">
        /// The version string of the file as provided by <see cref="FileVersionInfo.ProductVersion"/>.
        /// </param>
        protected ProductOrFileVersion(string fileVersionString, string productVersionString)
        {
            // This constructor leaves Assembly and _fileVersionInfo null. Only the string-based
            // members work.
            _fileVersionString = new Lazy<string>(() => fileVersionString ?? "");
            _productVersionString = new Lazy<string>(() => productVersionString ?? "");

            _productVersion = new Lazy<Version>(() => Parse(ProductVersionString).version);
            _fileVersion = new Lazy<Version>(() => Parse(FileVersionString).version);
            _version = new Lazy<Version>(() => Parse(VersionString).version);
        }

        private static readonly Lazy<Regex> _versionMatch = new Lazy<Regex>(() => new Regex(@"^(\d+)(\.(\d+)(\.(\d+)(\.(\d+))?)?)?(.*)$"));

        public static (Version version, string suffix) Parse(string version)
        {
            // Only null and "" are treated as no version. Whitespace-only input reaches the regex
            // and throws.
            if (string.IsNullOrEmpty(version))
                return (null, "");

            Match match = _versionMatch.Value.Match(version);
            if (!match.Success)
                throw new ArgumentOutOfRangeException(nameof(version), exString(version));

            // Missing parts default to 0, so "5" gives 5.0.0.0. A part exceeding Int32, e.g.
            // "99999999999", fails TryParse and throws ArgumentOutOfRangeException.
            int major = intParse(match.Groups[1].Value, (a) => exString(version, $": Major number must be greater than zero int32 but was: {a.FormatValue()}."));
            int minor = intParse(match.Groups[3].Success ? match.Groups[3].Value : "0", (a) => exString(version, $": Minor number must be greater than zero int32 but was: {a.FormatValue()}."));
            int build = intParse(match.Groups[5].Success ? match.Groups[5].Value : "0", (a) => exString(version, $": Build number must be greater than zero int32 but was: {a.FormatValue()}."));
            int revision = intParse(match.Groups[7].Success ? match.Groups[7].Value : "0", (a) => exString(version, $": Revision number must be greater than zero int32 but was: {a.FormatValue()}."));
            string suffix = match.Groups[8].Value;

            return (new Version(major, minor, build, revision), suffix);
        }

        private static string exString(string version, string reason = ".") => $"Invalid version string: {version.FormatValue()}{reason}";

        /// <summary>
        /// \d also matches non-ASCII digits, which int.TryParse rejects, so such input throws here
        /// rather than in the regex.
        /// </summary>
        private static int intParse(string version, Func<string, string> error)
        {
            if(!int.TryParse(version, out int result))
                throw new ArgumentOutOfRangeException(nameof(version), error(version));

            if (result < 0)
                throw new ArgumentOutOfRangeException(nameof(version), error(version));

            return result;
        }
    }
}
