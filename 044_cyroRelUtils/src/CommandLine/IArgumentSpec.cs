#nullable enable
using System;

namespace cyroRel.Utils.CommandLine
{
    /// <summary>
    /// An argument to look for on the command line; unset settings come from Parent.
    /// </summary>
    public interface IArgumentSpec
    {
        string Name { get; }

        IArgumentSpec? Parent { get; }

        void SetParent(IArgumentSpec? parent);

        void SetComparison(StringComparison? comparison);

        StringComparison Comparison { get; }

        void SetValueSeparators(params string[]? value);

        string[] ValueSeparators { get; }

        void SetArgumentSeparators(params string[]? value);

        string[] ArgumentSeparators { get; }

        bool ReadFromEnvironment { get; set; }
    }
}
