/*
 * Converts configuration attribute text to typed values and back, treating one default value per
 * converter as absent. On write, ConvertTo turns the default (ComponentStatus.Disabled, 0 or 1)
 * into null, comparing its text case-insensitively, and passes any other value on as its string.
 * On read, ConvertFrom turns a null or empty string back into that default and parses anything
 * else.
 */
using Nornenia.DB;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;

namespace Nornenia.Archive
{ 
	internal class ComponentStatusConverter : System.Configuration.ConfigurationConverterBase {
		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value, 
												   System.Type destinationType) {
			var tmp = value != null ? value.ToString() : null;
			if (string.Compare(tmp, Nornenia.ComponentStatus.Disabled.ToString(),true) == 0)
			return null;
			return tmp;
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value) {
			if (string.IsNullOrEmpty((string)value))
			return Nornenia.ComponentStatus.Disabled;
			// Parsing ignores case, so text that differs from a member name only in case is
			// accepted; text naming no member throws ArgumentException.
			return System.Enum.Parse(typeof(Nornenia.ComponentStatus), (string)value, true);
		}
	}
	
	 
	internal class ZeroDefaultIntConverter : System.Configuration.ConfigurationConverterBase {
		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value, 
												   System.Type destinationType) {
			var tmp = value != null ? value.ToString() : null;
			// Only the exact text "0" maps to null; "00" does not equal "0" here and is returned
			// as "00".
			if (string.Compare(tmp, "0",true) == 0)
			return null;
			return tmp;
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value) {
			var tmp = (string)value;
			if (string.IsNullOrEmpty(tmp))
			return 0;
			// Non-numeric text such as "abc" makes Convert.ToInt32 throw FormatException.
			return System.Convert.ToInt32(tmp);
		}
	}
	
	 
	internal class OneDefaultIntConverter : System.Configuration.ConfigurationConverterBase {
		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value, 
												   System.Type destinationType) {
			var tmp = value != null ? value.ToString() : null;
			if (string.Compare(tmp, "1",true) == 0)
			return null;
			return tmp;
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, 
												   System.Globalization.CultureInfo culture, object value) {
			var tmp = (string)value;
			if (string.IsNullOrEmpty(tmp))
			return 1;
			return System.Convert.ToInt32(tmp);
		}
	}}
