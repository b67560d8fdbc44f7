/*
 * Adapts two delegates into a non-generic IEqualityComparer, for example for a Hashtable. Either
 * delegate left null falls back to Object.Equals or to the object's own hash code.
 */
using System;
using System.Collections;

namespace cyroRel.Utils
{
    public class NonGenericEqualityComparer : IEqualityComparer
    {
        private Func<object, object, bool> EqualsHandler { get; }
        private Func<object, int> GetHashCodeHandler { get; }

        public NonGenericEqualityComparer(Func<object, object, bool> equals = null, Func<object, int> getHashCode = null)
        {
            EqualsHandler = equals ?? defaultEquals;
            GetHashCodeHandler = getHashCode ?? defaultGetHashCode;
        }

        private bool defaultEquals(object x, object y){
            return Object.Equals(x, y);
        }

        private int defaultGetHashCode(object obj){
            // A null object hashes to 0, consistent with Object.Equals treating two nulls as
            // equal.
            return obj?.GetHashCode() ?? 0;
        }

        bool IEqualityComparer.Equals(object x, object y){
            return EqualsHandler(x, y);
        }

        int IEqualityComparer.GetHashCode(object obj){
            return GetHashCodeHandler(obj);
        }
    }
}
