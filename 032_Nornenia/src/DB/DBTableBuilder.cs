using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;

namespace Nornenia.DB
{
    /// <summary>
    /// Builds a DBTable; the Columns, Keys and Indexes builders all wrap the table current at
    /// access time, so call NewDBTable or FromNorneniaDBTableInfo first.
    /// </summary>
    public class DBTableBuilder
    {
        /// <summary>
        /// dieses Objekt wird hier erzeugt. Kinder definieren und füllen dieses Objekt in ihrem Konstruktor
        /// </summary>
        protected DBTable table;

        /// <summary>
        /// liefert einen DBColumnBuilder
        /// </summary>
        public DBColumnBuilder Columns { get { return new DBColumnBuilder(table); } }
        /// <summary>
        /// liefert einen DBKeyBuilder
        /// </summary>
        public DBKeyBuilder Keys { get { return new DBKeyBuilder(table); } }
        /// <summary>
        /// liefert einen DBIndexBuilder
        /// </summary>
        public DBIndexBuilder Indexes { get { return new DBIndexBuilder(table); } }

        public DBTableBuilder FromNorneniaDBTableInfo(NorneniaDBTableInfo tableInfo)
        {
            this.table = new DBTable(tableInfo.TableName);
            Type myType = tableInfo.GetType();
            System.Reflection.BindingFlags bindingFlags =
                          System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance
                          | System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.FlattenHierarchy;

            // Only public instance fields are read, so ColumnInfo declared as a property is never
            // turned into a column.
            var propInfos = myType.GetFields(bindingFlags);
            foreach (var propInfo in propInfos)
            {
                // The column list is created even when the info declares no ColumnInfo fields, so
                // an info without columns yields an empty list rather than null.
                if (table.Columns == null)
                    table.Columns = new List<DBColumn>();
                // Fields of any other type are skipped; columns follow the order reflection
                // returns the fields in.
                if (propInfo.FieldType == typeof(ColumnInfo))
                    table.Columns.Add(DBColumn.FromColumnInfo(tableInfo.TableName, (ColumnInfo)propInfo.GetValue(tableInfo)));
            }
            return this;
        }

        public DBTableBuilder NewDBTable(string owner, string tableName)
        {
            table = new DBTable(owner, tableName);
            return this;
        }

        public DBTableBuilder NewDBTable(string fullTableName)
        {
            table = new DBTable(fullTableName);
            return this;
        }

        /// <summary>
        /// Lets a builder be passed wherever a DBTable is expected; it yields null before a table
        /// has been created.
        /// </summary>
        public static implicit operator DBTable(DBTableBuilder tableBuilder)
        {
            return tableBuilder.table;
        }

        /// <summary>
        /// liefert die angegebene Spalte oder wirft eine Exception, wenn sie nicht existiert
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        /// <exception cref="NorneniaArgumentException"></exception>
        protected DBColumn GetColumn(string columnName)
        {
            // Column names match case-insensitively, so "docid" finds DOCID.
            DBColumn col = table.Columns?.FirstOrDefault(c => string.Equals(c.ColumnName, columnName, StringComparison.InvariantCultureIgnoreCase));
            if (col == null)
                throw new NorneniaArgumentException(nameof(columnName), LangString.CreateOwnRes("checkOperationOnColumn", columnName, table.FullName));
            return col;
        }

        /// <summary>
        /// liefert den angegebenen DBIndex oder null, wenn er nicht bereits existiert
        /// </summary>
        /// <param name="indexName"></param>
        /// <returns></returns>
        protected DBIndex GetIndex(string indexName)
        {
            if (table.Indexes == null)
            {
                return null;
            }
            // Unlike GetColumn, a missing index gives null instead of an exception, so callers can
            // decide whether to add it.
            return table.Indexes.FirstOrDefault(i => string.Equals(i.IndexName, indexName, StringComparison.InvariantCultureIgnoreCase));
        }

    }
}
