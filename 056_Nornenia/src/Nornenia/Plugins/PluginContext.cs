/*
 * Holds the schema, namespace and directory for one plugin set and derives its database table
 * names from them. Each table name is the upper-cased namespace plus a fixed suffix read through
 * EmbeddedStrings. The full names combine that table name with the schema through
 * DBAccess.BuildObjectName.
 */
using System;

using Nornenia.DB;

namespace Nornenia.Plugins
{
    public class PluginContext
    {
        private string _dbSchema;
        private string _nameSpace;
        private string _pluginDirectory;

        public PluginContext(string dbSchema, string nameSpace, string pluginDirectory)
        {
            _dbSchema = dbSchema;
            _nameSpace = nameSpace;
            _pluginDirectory = pluginDirectory;
        }
        public string DbSchema
        {
            get { return _dbSchema; }
        }
        public string NameSpace
        {
            get { return _nameSpace; }
        }
        public string PluginDirectory
        {
            get { return _pluginDirectory; }
        }
        public string PluginTableName
        {
            // ToUpper follows the current culture's casing rules.
            get { return _nameSpace.ToUpper() + Database.EmbeddedStrings.ReadPrefixedString(584); }
        }
        public string PluginFullTableName
        {
            get { return DBAccess.BuildObjectName(_dbSchema, PluginTableName); }
        }
        public string PluginAssemblyTableName
        {
            // Same namespace prefix as PluginTableName with a different suffix, so both tables
            // share one naming root.
            get { return _nameSpace.ToUpper() + Database.EmbeddedStrings.ReadPrefixedString(599); }
        }
        public string PluginAssemblyFullTableName
        {
            get { return DBAccess.BuildObjectName(_dbSchema, PluginAssemblyTableName); }
        }
        /// <summary>
        /// Printing a context yields its schema-qualified plugin table name.
        /// </summary>
        public override string ToString()
        {
            return PluginFullTableName;
        }
    }
}
