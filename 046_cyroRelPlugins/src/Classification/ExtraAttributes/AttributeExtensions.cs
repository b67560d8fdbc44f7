/*
 * Lookup and format-classification helpers for extra attribute definitions. The two lookups return
 * the first definition whose Name or DataSourceName matches through EqualsCommonName, and return
 * null for a null list. The format checks compare the definition's Format string against enum
 * member names produced by ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	public static class AttributeExtensions
	{
		public static ExtraAttributeDefinition GetByName(this List<ExtraAttributeDefinition> attributes, string commonName)
		{
			if (attributes == null)
			{
				return null;
			}
			// Returns null when nothing matches. When several definitions match, the earliest one
			// in list order wins.
			return attributes.FirstOrDefault(a => a.Name.EqualsCommonName(commonName));
		}

		public static ExtraAttributeDefinition GetByDataSource(this List<ExtraAttributeDefinition> attributes, string dataSourceName)
		{
			if (attributes == null)
			{
				return null;
			}
			return attributes.FirstOrDefault(a => a.DataSourceName.EqualsCommonName(dataSourceName));
		}

		public static string GetDisplayName(this ExtraAttributeDefinition attributeDefinition)
		{
			// An empty Header counts as absent, so the name derived from Name by the CamelToName
			// helper is used instead.
			if (!string.IsNullOrEmpty(attributeDefinition.Header))
			{
				return attributeDefinition.Header;
			}

			return Helpers.Curion_Replacement.mSupport.CamelToName(attributeDefinition.Name);
		}

		public static bool IsStringValue(this ExtraAttributeDefinition attributeDefinition)
		{
			// Format is stored as a string, so the check is a plain string match against the enum
			// names. A null or unrecognised Format yields false.
			return new[]
			{
				ExtraAttributeFormat.Date.ToString(),
				ExtraAttributeFormat.Email.ToString(),
				ExtraAttributeFormat.ImageBasedValue.ToString(),
				ExtraAttributeFormat.Link.ToString(),
				ExtraAttributeFormat.List_Combo.ToString(),
				ExtraAttributeFormat.List_Radio.ToString(),
				ExtraAttributeFormat.List_Radio_Horizontal.ToString(),
				ExtraAttributeFormat.List_Radio_Vertical.ToString(),
				ExtraAttributeFormat.Lookup_Combo.ToString(),
				ExtraAttributeFormat.Memo.ToString(),
				ExtraAttributeFormat.Text.ToString()
			}.Contains(attributeDefinition.Format);
		}

		public static bool CanBeUsedInExpression(this ExtraAttributeDefinition attributeDefinition)
		{
			// Only Button, Grid and GridButtonBar are excluded. Any other value, including null or
			// an unknown string, counts as usable.
			return !new[]
			{
				ExtraAttributeFormat.Button.ToString(),
				ExtraAttributeFormat.Grid.ToString(),
				ExtraAttributeFormat.GridButtonBar.ToString()
			}.Contains(attributeDefinition.Format);
		}
	}
}
