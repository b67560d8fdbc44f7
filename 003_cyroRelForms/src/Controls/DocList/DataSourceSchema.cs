/*
 * Adapts a DocListSchema to the Infragistics IDataSourceSchema shape. It copies the primary key,
 * the property names and the property types into arrays, and converts each property type from one
 * enum to the other by member name.
 */
using Infragistics.Controls.DataSource;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System;
using System.Linq;

namespace cyroRel.Forms.Controls.DocList
{
    class DataSourceSchema : IDataSourceSchema
    {
        public DataSourceSchema(DocListSchema schema)
        {
            // A null schema or a null member leaves the matching array null. A DocListPropertyType
            // whose name has no match in DataSourceSchemaPropertyType makes Enum.Parse throw.
            PrimaryKey = schema?.PrimaryKey?.ToArray();
            PropertyNames = schema?.PropertyNames?.ToArray();
            PropertyTypes = schema?.PropertyTypes?.Select<DocListPropertyType, DataSourceSchemaPropertyType>(p => Enum.Parse<DataSourceSchemaPropertyType>(p.ToString())).ToArray(); // by name (the two enums number their members differently)
        }

        public string[] PrimaryKey
        {
            get;
        }

        public string[][] PropertyDataIntents
        {
            get { return null; }
        }

        public string[] PropertyNames
        {
            get;
        }

        public DataSourceSchemaPropertyType[] PropertyTypes
        {
            get;
        }

        public IDataSourceSchema[] SubSchemas => throw new NotImplementedException();
    }
}
