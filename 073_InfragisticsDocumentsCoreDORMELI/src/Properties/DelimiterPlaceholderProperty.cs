using System.Collections.Generic;
using Infragistics.Documents.Core.DORMELIA.Cascading;
using Infragistics.Documents.Core.DORMELIA.Selectors;
using Infragistics.Documents.Core.DORMELIA.Values;

namespace Infragistics.Documents.Core.DORMELIA.Properties
{
    /// <summary>
    /// A special <see cref="PropertyDefinitionBase"/> value that can be used in a shorthand
    /// property to separate a label value from a related value. For example, in the <c>background</c>
    /// shorthand property, a <see cref="DelimiterPlaceholderProperty"/> whose <see cref="PropertyDefinitionBase.Name"/> is "/" can be used in between
    /// the <c>background-position</c> and <c>background-size</c> sub properties to indicate that the value right after it
    /// should be assigned to the <c>background-size</c> property.
    /// </summary>
    internal sealed class DelimiterPlaceholderProperty : PropertyDefinitionBase
    {
        /// <summary>
        /// Delimiters are singletons compared by their text, so the only instance shown is "/".
        /// </summary>
        public static readonly DelimiterPlaceholderProperty Slash = new DelimiterPlaceholderProperty( "/" );

        private readonly string _delimiter;

        private DelimiterPlaceholderProperty( string delimiter )
            : base( delimiter )
        {
            this._delimiter = delimiter;
        }

        /// <summary>
        /// A delimiter declares nothing; it only marks a position in a shorthand's value list.
        /// </summary>
        public override void AddDeclaredValues( List<DORMELIACascader.DeclarationInfo> declarations, object valueRaw, DeclarationOrigin origin, SelectorSpecificity specificity, int scopeLevel )
        {
        }

        protected override void AddDeclaredValuesOnStyleAttributeCore( StyleDeclarationBlock style, object declaredValue, bool isImportant )
        {
        }

        /// <summary>
        /// Matches only the exact delimiter string, so a shorthand expander consumes it as its own
        /// slot.
        /// </summary>
        public override bool CanConvertSingleValueToDORMELIAValue( object declaredValue )
        {
            return this._delimiter.Equals( declaredValue );
        }

        public override bool CanParseSingleValue( object valueRaw )
        {
            return this._delimiter.Equals( valueRaw );
        }
    }
}
