/*
 * Supplies known attribute names as drop-down choices for a string property edited through a type
 * descriptor, such as a property grid, and reads them from ExtraAttributesStatics.Attributes on
 * every request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using cyroRel.Plugins.Helpers;
using static cyroRel.Plugins.Helpers.Stuff;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [System.Obsolete("This class needs ExtraAttributesStatics.Attributes")]
    public class AttributeCommonNamesConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<Nornenia.Unify.Common.ExtraAttributeDefinition> gridData = ExtraAttributesStatics.Attributes;
            // When Attributes is null, the collection is built from a null array.
            return new StandardValuesCollection(gridData?.Select(a => a.Name).ToArray());
        }
    }
}
