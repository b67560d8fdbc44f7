using System;
using System.Collections.Generic;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Forms
{
	/// <summary>
	/// Provides extensions for .NET value formatting
	/// </summary>
  public static class CustomFormat
  {
    #region Private Members

		/// <summary>
		/// Hash-table keeping the mapping od all known <see cref="CustomFormats"/> to <see cref="CustomFormatDefinition"/>
		/// </summary>
    private static readonly Dictionary<CustomFormats, CustomFormatDefinition>
      _enumToFormatDefinition =
        new Dictionary<CustomFormats, CustomFormatDefinition>()
        {
          { CustomFormats.Number_IntegerNumber,
            new CustomFormatDefinition()
            {
              Mask = "{0:#,##0}",
              Description = cyroRel.Resources.Localization.Format_Number_IntegerNumber,
              EditMask = "{double:-15.0:c}"
            }
          },
          { CustomFormats.Number_DecimalNumberOneDecimal,
            new CustomFormatDefinition()
            {
                Mask = "{0:#,##0.0}",
                Description = cyroRel.Resources.Localization.Format_Number_DecimalNumberOneDecimal,
                EditMask = "{double:-15.1:c}"
            }
          },
          { CustomFormats.Number_DecimalNumberTwoDecimal, new CustomFormatDefinition()
          {
              Mask = "{0:#,##0.00}",
              Description = cyroRel.Resources.Localization.Format_Number_DecimalNumberTwoDecimal,
              EditMask = "{double:-15.2:c}"
          }
          },
          { CustomFormats.Number_CurrencyEuroTwoDecimal,
            new CustomFormatDefinition()
            {
              Mask = "{0:#,##0.00 €}",
              Description = cyroRel.Resources.Localization.Format_Number_CurrencyEuroTwoDecimal,
              EditMask = "{double:-15.2:c}",
              CurrencySign = "€"
            }
          },
          { CustomFormats.Number_CurrencyDollarTwoDecimal,
            new CustomFormatDefinition()
            {
              Mask = "{0:#,##0.00 $}",
              Description = cyroRel.Resources.Localization.Format_Number_CurrencyDollarTwoDecimal,
              EditMask = "{double:-15.2:c}",
              CurrencySign = "$"
            }
          },
          { CustomFormats.Date_Date,
            new CustomFormatDefinition()
            {
              Mask = "{0:d}",
              Description = cyroRel.Resources.Localization.Format_Date_Date,
              EditMask = "{date:s}"
            }
          },
          { CustomFormats.Date_Time,
            new CustomFormatDefinition()
            {
              Mask = "{0:G}",
              Description = cyroRel.Resources.Localization.Format_Date_Time,
              EditMask = "{date} {longtime}"
            }
          },
          { CustomFormats.Text_Text,
            new CustomFormatDefinition()
            {
                Description = cyroRel.Resources.Localization.Format_Text_Text
            }
          },
          { CustomFormats.Text_Lookup,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_Lookup
            }
          },
          { CustomFormats.Text_LookupRep,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_LookupRep
            }
          },
          { CustomFormats.Text_GeoPoint,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_GeoPoint
            }
          },
          { CustomFormats.Text_GeoArea,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_GeoArea
            }
          },
          { CustomFormats.Text_GeoRaster,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_GeoRaster
            }
          },
          { CustomFormats.Text_EMail,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_EMail
            }
          },
          { CustomFormats.Text_TelNumber,
            new CustomFormatDefinition()
            {
              Description = cyroRel.Resources.Localization.Format_Text_TelNumber
            }
          }
      };

		/// <summary>
		/// Simple lazy converter to convert bytes to interpretable values.
		/// </summary>
    private static readonly Lazy<Converters.FileSizeConverter> fsc = new Lazy<Converters.FileSizeConverter>(() => new Converters.FileSizeConverter());
    #endregion

    #region Public Methods

		/// <summary>
		/// Retrieves <see cref="CustomFormatDefinition"/> for the given <see cref="CustomFormats"/>.
		/// </summary>
		/// <param name="format"><see cref="CustomFormats"/> to retrieve value for.</param>
		/// <returns><see cref="CustomFormatDefinition"/> for given <see cref="CustomFormats"/>.</returns>
    public static CustomFormatDefinition GetCustomFormatDefinition(CustomFormats format)
    {
      // Formats without an entry in the table, such as System_FileSize, yield null.
      CustomFormatDefinition retVal;

      if(_enumToFormatDefinition.TryGetValue(format, out retVal))
        return retVal;

      return null;
    }

		/// <summary>
		/// Creates value-dictionary mapping <see cref="cyroRel.Resources.Localization"/> to known number formats.
		/// </summary>
		/// <returns><see cref="Dictionary{T,V}"/> mapping <see cref="cyroRel.Resources.Localization"/> to the know number formats.</returns>
    public static Dictionary<String, CustomFormats> GetNumberFormats()
    {
      // Keyed by the localized description, so two Number_ formats sharing a description would
      // make Add throw.
      Dictionary<String, CustomFormats> numberFormats = new Dictionary<string, CustomFormats>();

      foreach (String enumName in Enum.GetNames(typeof(CustomFormats)))
      {
        // Only enum members whose names start with "Number_" are collected; the prefix on the name
        // is what decides membership.
        if (!enumName.StartsWith("Number_"))
          continue;

        CustomFormats format = (CustomFormats)Enum.Parse(typeof(CustomFormats), enumName);
        // Every Number_ member must have an entry in the definition table, otherwise
        // GetCustomFormatDefinition returns null and this line throws.
        numberFormats.Add(GetCustomFormatDefinition(format).Description, format);
      }

      return numberFormats;
    }

		/// <summary>
		/// Creates value-dictionary mapping <see cref="cyroRel.Resources.Localization"/> to known date formats.
		/// </summary>
		/// <returns><see cref="Dictionary{T,V}"/> mapping <see cref="cyroRel.Resources.Localization"/> to the know date formats.</returns>
    public static Dictionary<String, CustomFormats> GetDateFormats()
    {
      Dictionary<String, CustomFormats> dateFormats = new Dictionary<string, CustomFormats>();

      foreach (String enumName in Enum.GetNames(typeof(CustomFormats)))
      {
        // Only members whose names start with "Date_" are collected, going by the enum name
        // prefix.
        if (!enumName.StartsWith("Date_"))
          continue;

        CustomFormats format = (CustomFormats)Enum.Parse(typeof(CustomFormats), enumName);
        // Each Date_ member needs a definition with a unique description, or this throws.
        dateFormats.Add(GetCustomFormatDefinition(format).Description, format);
      }

      return dateFormats;
    }

		/// <summary>
		/// Creates value-dictionary mapping <see cref="cyroRel.Resources.Localization"/> to known text formats.
		/// </summary>
		/// <returns><see cref="Dictionary{T,V}"/> mapping <see cref="cyroRel.Resources.Localization"/> to the know text formats.</returns>
    public static Dictionary<String, CustomFormats> GetTextFormats()
    {
      Dictionary<String, CustomFormats> textFormats = new Dictionary<string, CustomFormats>();

      foreach (String enumName in Enum.GetNames(typeof(CustomFormats)))
      {
        // Only members whose names start with "Text_" are collected, going by the enum name
        // prefix.
        if (!enumName.StartsWith("Text_"))
          continue;

        CustomFormats format = (CustomFormats)Enum.Parse(typeof(CustomFormats), enumName);
        // Each Text_ member needs a definition with a unique description, or this throws.
        textFormats.Add(GetCustomFormatDefinition(format).Description, format);
      }

      return textFormats;
    }

    /// <summary>
    /// Creates string representation of given object taking custom format into account
    /// </summary>
    /// <param name="format">The format in which the object have to be formatted</param>
    /// <param name="o">The object to format</param>
    /// <returns>Formatted object or empty string if object is null</returns>
    public static String FormattedValue(CustomFormats format, Object o)
    {
      // Both null and database nulls are shown as an empty string, before any format lookup.
      if (o == null || o == DBNull.Value)
        return String.Empty;

			// File sizes have no mask in the table and go through the shared converter instead; it
			// is created lazily on first use.
			if (format == CustomFormats.System_Number_FileSize)
				return String.Format("{0}", fsc.Value.Convert(o, null, null, null).ToString());
      
			CustomFormatDefinition formatDefinition = GetCustomFormatDefinition(format);

      // Text formats carry no Mask, so their values fall back to ToString().
      if (formatDefinition == null || formatDefinition.Mask == null)
        return String.Format("{0}", o.ToString());

  		// The mask uses the current culture, e.g. "{0:#,##0.00 €}" turns 1234.5 into "1,234.50 €"
  		// under an English culture.
  		return String.Format(formatDefinition.Mask, o);
    }

    #endregion

  }
}
