using System;

namespace cyroRel.Utils
{
    /// <summary>
    /// Converts between a <see cref="String"/> and a value of type <c>TValue</c>.
    /// </summary>
    public interface ITypeConverter<TValue>
    {
        TValue ToValue(String value);

        String FromValue(TValue value);
    }
}
