/*
 * Registers two non-inherited text properties, mso-style-link and mso-style-name, each with an
 * empty string as its initial value, parsed as text or a string literal and handed out unchanged.
 */
namespace Infragistics.Documents.Core.DORMELIA.Properties
{
	internal sealed class MSOPropertyTable : DORMELIAPropertyTableBase
	{
        public static readonly MSOPropertyTable Instance;

        public static readonly SinglePropertyDefinition<string> StyleLink;
        public static readonly SinglePropertyDefinition<string> StyleName;

        static MSOPropertyTable()
        {
            var table = new MSOPropertyTable();

            // Instance is set before AddProp runs, so the shared table already exists while these
            // fields are filled in.
            Instance = table;

            StyleLink = table.AddProp( "mso-style-link", string.Empty, false, DORMELIAUtilities.TryParseTextOrStringLiteral, IdentityConversion<string>() );
            StyleName = table.AddProp( "mso-style-name", string.Empty, false, DORMELIAUtilities.TryParseTextOrStringLiteral, IdentityConversion<string>() );
        }

        private MSOPropertyTable()
		{
		}
	}
}
