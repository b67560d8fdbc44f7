/*
 * Holds the settings of the external-source classification plugin: a layout, an SQL connection
 * string, table and column names, the name of the id field, and whether to set the folder name.
 * The dictionary constructor and ConvertToPluginConfig use the same seven keys. SetFolderName is
 * written with bool.ToString as "True" or "False" and read back through MapHelper.GetValue with a
 * bool default.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Plugins.Classification.ExternalSource
{
    [Serializable]
    public class Config
    {
        public string Layout { get; set; }
        public string SqlConnectionString { get; set; }
        public string SqlTableName { get; set; }
        public string SqlKeyColumn { get; set; }
        public string SqlTextColumn { get; set; }
        public string IdFieldName { get; set; }
        public bool SetFolderName { get; set; }

        public Config()
        {
            this.Layout = string.Empty;
            this.SqlConnectionString = string.Empty;
            this.SqlTableName = string.Empty;
            this.SqlKeyColumn = string.Empty;
            this.SqlTextColumn = string.Empty;
            // Default id field name; the dictionary constructor passes the same string as its
            // fallback.
            this.IdFieldName = "Kommentar";
            this.SetFolderName = false;
        }

        public Config(Dictionary<string, string> pluginConfig)
        {
            // With a null dictionary every string property stays null and SetFolderName stays
            // false, unlike the empty strings and id-field default set by the parameterless
            // constructor.
            if (pluginConfig != null)
            {
                this.Layout = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "Layout", string.Empty);
                this.SqlConnectionString = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "SqlConnectionString", string.Empty);
                this.SqlTableName = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "SqlTableName", string.Empty);
                this.SqlKeyColumn = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "SqlKeyColumn", string.Empty);
                this.SqlTextColumn = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "SqlTextColumn", string.Empty);
                this.IdFieldName = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "IdFieldName", "Kommentar");
                this.SetFolderName = Plugins.Helpers.MapHelper.GetValue(pluginConfig, "SetFolderName", false);
            }
        }

        internal Dictionary<string, string> ConvertToPluginConfig()
        {
            return new Dictionary<string, string>()
            {
                {"Layout",this.Layout},
                {"SqlConnectionString",this.SqlConnectionString},
                {"SqlTableName",this.SqlTableName},
                {"SqlKeyColumn",this.SqlKeyColumn},
                {"SqlTextColumn",this.SqlTextColumn},
                {"IdFieldName",this.IdFieldName},
                {"SetFolderName",this.SetFolderName.ToString()}
            };
        }

    }
}
