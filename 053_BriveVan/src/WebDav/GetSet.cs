/*
 * Bundles delegates that get and set a T on a C, together with a paired "specified" flag. SetValue
 * assigns the value and then sets that flag true, so one call both stores and marks it.
 */
using System;

namespace WebDav
{
    public class GetSet<C, T>
    {
        public readonly Action<C, T> Set;
        public readonly Func<C, T> Get;
        public readonly Action<C, bool> SetSpecified;
        public readonly Func<C, bool> GetSpecified;

        public GetSet(Action<C, T> set, Func<C, T> get, Action<C, bool> setSpecified, Func<C, bool> getSpecified)
        {
            Set = set;
            Get = get;
            SetSpecified = setSpecified;
            GetSpecified = getSpecified;
        }

        public void SetValue(C c, T value)
        {
            Set(c, value);
            SetSpecified(c, true);
        }
    }
}
