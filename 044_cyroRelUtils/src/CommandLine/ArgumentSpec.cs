/*
 * Describes one expected option: its name plus the comparison, value separators and argument
 * separators used to find it. Each setting is stored only when set on this spec; otherwise the
 * getter asks the Parent, so specs can share settings from one root. Reading a setting that is
 * neither set here nor reachable through a Parent throws instead of returning a value.
 */
#nullable enable
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace cyroRel.Utils.CommandLine
{
    /// <summary>
    ///     This class contains information about allowed arguments to search for in command-line arguments.
    /// </summary>
    public class ArgumentSpec : IArgumentSpec
    {
        internal const StringComparison DefaultComparison = StringComparison.OrdinalIgnoreCase;
		private StringComparison? _comparison;

		internal static string[] DefaultValueSeparators
        {
            // A new array is built on each read, so a caller changing the returned array doesn't
            // change later defaults.
            get => new[] { ":", " " };
        }

        internal static string[] DefaultArgumentSeparators
        {
            // Order matters here: the parser pads the argument string with the first entry, which
            // is a space by default.
            get => new[] { " ", "/" };
        }

        public string Name { get; }

        public IArgumentSpec? Parent { get; private set; }

        public void SetParent(IArgumentSpec? parent)
        {
	        // A Parent can be set only once, and this includes one given to the constructor.
	        // Clearing it with null is always allowed.
	        if (parent != null && Parent != null) throw new ArgumentException("Parent is already set.", nameof(parent));
	        Parent = parent;
        }

        public void SetComparison(StringComparison? comparison)
        {
            _comparison = comparison;
        }

        public StringComparison Comparison
        {
            get
            {
                if (_comparison.HasValue) return _comparison.Value;
                // Like the separators, the comparison is looked up along the Parent chain until a
                // spec with its own value is found.
                if (Parent == null) throw new ArgumentNullException("Cannot continue with no comparison and no Parent");
                return Parent.Comparison;
            }
        }

        string[]? _valueSeparators;

        public void SetValueSeparators(params string[]? value)
        {
            // Null resets this setting to inherit from the Parent. An array is kept with its null
            // entries removed, and an empty result throws when read.
            if (value == null)
            {
	            _valueSeparators = null;
                return;
            }

            _valueSeparators = value.Where(a => null != a).ToArray();
        }

        public string[] ValueSeparators
        {
            get => VerifySeparators(_valueSeparators, () => Parent?.ValueSeparators ?? DefaultValueSeparators);
        }

        string[]? _argumentSeparators;

        public void SetArgumentSeparators(params string[]? value)
        {
            if (value == null)
            {
	            _argumentSeparators = null;
                return;
            }

            _argumentSeparators = value.Where(a => null != a).ToArray();
        }

        public string[] ArgumentSeparators
        {
	        get => VerifySeparators(_argumentSeparators,
				() => Parent?.ArgumentSeparators ?? DefaultArgumentSeparators);
        }

        private string[] VerifySeparators(string[]? separators, Func<string[]?> parentSeparators,
	        [CallerMemberName] string? propertyName = null)
        {
	        if (separators == null)
	        {
		        // Without its own separators, a spec uses its Parent's, or the defaults if the
		        // Parent returns null. With no Parent it throws, and CallerMemberName fills
		        // propertyName with the calling property's name.
		        if (Parent == null)
			        throw new ArgumentNullException(propertyName, "Cannot continue with no separators and no Parent");
		        separators = parentSeparators();
	        }

	        if (separators.Length == 0)
		        throw new ArgumentException("Cannot continue with no separators (empty)", propertyName);
	        return separators!;
        }

        public bool ReadFromEnvironment { get; set; }

        public ArgumentSpec(string name, IArgumentSpec? parent = null)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Name can not be empty.", nameof(name));

            Name = name;
            Parent = parent;
        }

        public override string ToString()
        {
            // Only settings set on this spec are listed, and the Parent appears by name only, e.g.
            // Argument('out', Comparison=Ordinal Parent=root).
            var sb = new StringBuilder($"Argument('{Name}'");
            if (_comparison.HasValue) sb.Append($", Comparison=" + _comparison);
            if (_valueSeparators != null)
                sb.Append(", ValueSeparators=[" + StringExtensions.JoinNotNull(_valueSeparators.Select(a => $"'{a}'"), ", ") + "]");
            if (_argumentSeparators != null)
                sb.Append(", ArgumentSeparators=[" + StringExtensions.JoinNotNull(_argumentSeparators.Select(a => $"'{a}'"), ", ") + "]");
            if (Parent != null) sb.Append($" Parent=" + Parent.Name);
            return sb.Append(')').ToString();
        }
    }
}
