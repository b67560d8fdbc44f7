using System;

namespace cyroRel.Utils.ValuesWithSource
{
    /// <summary>
    /// A value together with the name of where it came from.
    /// </summary>
    public interface IValueWithSource
    {
        object Value { get; }

        string Source { get; }
    }

    public interface IValueWithSource<T> : IValueWithSource
    {
        new T Value { get; }
    }

    public interface IBoolSource : IValueWithSource<bool> { }

    public interface IStringSource : IValueWithSource<string> { }

    public interface IStringArraySource : IValueWithSource<string[]> { }

    public interface IUriSource : IValueWithSource<Uri> { }

    public interface IUriArraySource : IValueWithSource<Uri[]> { }
}
