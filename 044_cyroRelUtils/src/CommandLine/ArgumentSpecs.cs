#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Utils.CommandLine
{
    /// <summary>
    /// The specs an ArgumentParser knows. Specs without a parent get <see cref="Root"/> as parent,
    /// which holds the default comparison and separators.
    /// </summary>
    public class ArgumentSpecs : IEnumerable<IArgumentSpec>
    {
        private readonly IArgumentSpec[] _specs;

        public IArgumentSpec Root { get; }

        public ArgumentSpecs(IEnumerable<IArgumentSpec>? specs)
        {
            var root = new ArgumentSpec(nameof(Root));
            root.SetComparison(ArgumentSpec.DefaultComparison);
            root.SetValueSeparators(ArgumentSpec.DefaultValueSeparators);
            root.SetArgumentSeparators(ArgumentSpec.DefaultArgumentSeparators);
            Root = root;

            _specs = specs?.Where(a => a != null).ToArray() ?? Array.Empty<IArgumentSpec>();
            foreach (var spec in _specs)
                if (spec.Parent == null)
                    spec.SetParent(Root);
        }

        /// <summary>
        /// The spec with the given name (compared with the spec's own comparison), or null.
        /// </summary>
        public IArgumentSpec? ByName(string name)
        {
            return _specs.FirstOrDefault(a => string.Equals(a.Name, name, a.Comparison));
        }

        public IEnumerator<IArgumentSpec> GetEnumerator() => ((IEnumerable<IArgumentSpec>)_specs).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
