/*
 * Moves dictionaries into and out of MapValue wrappers, optionally mapping each value while
 * keeping the keys. The converting overloads always build a new dictionary, which is empty when
 * the source is null.
 */
namespace cyroRel.Common.GRPC;

public static class MapValueExtensions
{
    public static MapValue<Tk, Tv> ToMapValue<Tk, Tv>(this IDictionary<Tk, Tv>? dictionary)
        where Tk : notnull
    {
        // Null stays null, a Dictionary is stored as the same instance, and any other IDictionary
        // is copied into a new Dictionary.
        return new MapValue<Tk, Tv>
        {
            Map = dictionary is null ? null : dictionary as Dictionary<Tk, Tv> ?? new Dictionary<Tk, Tv>(dictionary)
        };
    }

    public static MapValue<Tk, Qv> ToMapValue<Tk, Tv, Qv>(this IDictionary<Tk, Tv>? dictionary, Func<Tv, Qv> convertValue)
        where Tk : notnull
    {
        if (convertValue is null) throw new ArgumentNullException(nameof(convertValue));

        var mapQv = new Dictionary<Tk, Qv>();

        if (dictionary != null)
            // handling each entry
            foreach (var entry in dictionary)
                mapQv.Add(entry.Key, convertValue(entry.Value));

        // build map
        return mapQv.ToMapValue();
    }

    public static Dictionary<Tk, Tv> FromMapValue<Tk, Tv>(this MapValue<Tk, Tv>? value)
        where Tk : notnull
    {
        return value?.Map ?? new Dictionary<Tk, Tv>();
    }

    public static Dictionary<Tk, Tv> FromMapValue<Tk, Tv>(this MapValue<Tk, Tv>? value, IDictionary<Tk, Tv>? defaultValue = null)
        where Tk : notnull
    {
        // A wrapper with a null map gives an empty dictionary and ignores the default. Only a null
        // wrapper falls back to the default, which is reused if it is a Dictionary, copied
        // otherwise, or new and empty if absent.
        return value != null ? value.Map ?? new Dictionary<Tk, Tv>() : defaultValue is null ? new() : defaultValue as Dictionary<Tk, Tv> ?? new Dictionary<Tk, Tv>(defaultValue);
    }

    public static Dictionary<Tk, Qv> FromMapValue<Tk, Tv, Qv>(this MapValue<Tk, Tv>? value, Func<Tv, Qv> convertValue)
        where Tk : notnull
    {
        if (convertValue is null) throw new ArgumentNullException(nameof(convertValue));

        var mapQv = new Dictionary<Tk, Qv>();

        var map = value?.Map;
        if (map != null)
            // handling each entry
            foreach (var entry in map)
                mapQv.Add(entry.Key, convertValue(entry.Value));

        // build map
        return mapQv;
    }
}
