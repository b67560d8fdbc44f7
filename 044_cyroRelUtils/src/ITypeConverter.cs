using System;
using System.Globalization;

namespace cyroRel.Utils
{
    /// <summary>
    /// Converts a <see cref="String"/> value to avalue object of the type defined by <c>TValue</c>.
    /// </summary>
    public class GenericTypeConverter<TValue> : ITypeConverter<TValue>
    {
        /// <summary>
        /// Either delegate may be null. Converting in that direction then throws
        /// InvalidOperationException.
        /// </summary>
        private readonly Func<String, TValue> toValue;
        private readonly Func<TValue, String> fromValue;

        public GenericTypeConverter(Func<String, TValue> toValue = null, Func<TValue, String> fromValue = null)
        {
            this.toValue = toValue;
            this.fromValue = fromValue;
        }

        /// <summary>
        /// Converts the <see cref="String"/> representation to its value.
        /// </summary>
        public TValue ToValue(String value)
        {
            if (toValue == null)
                throw new InvalidOperationException("Converting ToValue not supported for " + typeof(TValue) + " and value " + value.FormatValue() + ".");
            return toValue.Invoke(value);
        }

        /// <summary>
        /// Converts the value to its <see cref="String"/> representation.
        /// </summary>
        public String FromValue(TValue value)
        {
            if (fromValue == null)
                throw new InvalidOperationException("Converting FromValue not supported for " + typeof(TValue) + " and value " + value.FormatValue() + ".");
            return fromValue.Invoke(value);
        }
    }

    /// <summary>
    /// Converts a <see cref="String"/> value to avalue object of the type defined by <c>TEnumType</c>.
    /// </summary>
    public class EnumTypeConverter<TEnumType> : ITypeConverter<TEnumType>
    {
        /// <summary>
        /// Parses text into TEnumType. A configured default, if any, replaces null or empty text.
        /// </summary>
        private readonly bool provideDefault;
        private readonly TEnumType @default;
        private readonly bool isNullable;
        private readonly Type underlyingType;

        public EnumTypeConverter()
            : this(false, default(TEnumType))
        {
        }

        public EnumTypeConverter(TEnumType @default)
            : this(true, @default)
        {
        }

        private EnumTypeConverter(bool provideDefault, TEnumType @default)
        {
            this.provideDefault = provideDefault;
            this.@default = @default;

            Type type = typeof(TEnumType);
            this.underlyingType = Nullable.GetUnderlyingType(type);
            // True for reference types and Nullable<T>. Example: DayOfWeek? has underlying
            // DayOfWeek and is nullable; DayOfWeek has no underlying type and is not nullable.
            this.isNullable = !(type.IsValueType) || (underlyingType != null);
        }

        /// <summary>
        /// Convert the value to its <see cref="String"/> representation.
        /// </summary>
        public String FromValue(TEnumType value)
        {
            // null gives null.
            return value?.ToString();
        }

        /// <summary>
        /// Converts the <see cref="String"/> representation to its value.
        /// </summary>
        public TEnumType ToValue(String value)
        {
            // The default is checked before nullability, so empty text returns it even for
            // nullable types.
            if (provideDefault && String.IsNullOrEmpty(value))
                return @default;

            if (isNullable)
            {
                if (String.IsNullOrEmpty(value))
                    return default(TEnumType);

                // A nullable enum is parsed against its underlying enum type.
                return value.ParseEnum<TEnumType>(underlyingType);
            }
            return value.ParseEnum<TEnumType>(typeof(TEnumType));
        }
    }

    /// <summary>
    /// Converts a <see cref="String"/> value to avalue object of the type defined by <c>TValue</c>.<br/>
    /// Also implicitly converts nullable values, so that <see langword="null"/> values in XML will be converted to <see langword="null" /> if <c>TValue</c> is a nullable type.
    /// </summary>
    public class ConvertibleTypeConverter<TValue> : ITypeConverter<TValue>
    {
        /// <summary>
        /// Converts with Convert.ChangeType in the current culture. Empty text becomes null for
        /// nullable types.
        /// </summary>
        private readonly bool isNullable;
        private readonly Type underlyingType;

        public ConvertibleTypeConverter()
        {
            Type type = typeof(TValue);
            this.underlyingType = Nullable.GetUnderlyingType(type);
            this.isNullable = !(type.IsValueType) || (underlyingType != null);
        }

        /// <summary>
        /// Convert the value to its <see cref="String"/> representation.
        /// </summary>
        public String FromValue(TValue value)
        {
            // Uses the current culture, so 1.5 can become "1,5". Text only round-trips under the
            // same culture. null gives null.
            return (String)Convert.ChangeType(value, typeof(String), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts the <see cref="String"/> representation to its value.
        /// </summary>
        public TValue ToValue(String value)
        {
            // Recursion detection
            if (typeof(TValue) == typeof(String))
                return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.CurrentCulture);

            // Strings are handled above. As a reference type, string would otherwise count as
            // nullable, and empty text would turn into null.
            if (isNullable)
            {
                if (String.IsNullOrEmpty(value))
                    return default(TValue);

                // Example: for int?, "42" is converted to int and then boxed as int?.
                return (TValue)Convert.ChangeType(value, underlyingType, CultureInfo.CurrentCulture);
            }

            // For non-nullable value types, empty text throws, for example FormatException for
            // int.
            return (TValue)Convert.ChangeType(value, typeof(TValue), CultureInfo.CurrentCulture);
        }
    }
}
