/*
 * Holds a computed column's expression text and whether the column is persisted. Both values are
 * fixed at construction because the properties are get-only.
 */
using System;
using System.Data.SqlTypes;

namespace Nornenia.DB
{
    [Serializable]
    public class ComputedColumnSpecification
    {
        public ComputedColumnSpecification(string computedColumnExpression, bool isPersisted)
        {
            ComputedColumnExpression = computedColumnExpression;
            IsPersisted = isPersisted;
        }

        public string ComputedColumnExpression { get; }
        public bool IsPersisted { get; }
    }
}
