using System;
using System.Reflection;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Infragistics
{
	/// <summary>
	/// Loads strings and objects from several resource managers over this assembly and searches
	/// them in order, so the first manager that holds a name wins.
	/// </summary>
	internal sealed class SR
	{
		private static SR loader;

		private ResourceManager[] resources;

		private SR()
		{
			// Same list as ExcelAssemblyRef.BaseResourceName. The order here is the lookup order,
			// so if a name appears in two files, the earlier file's value is returned.
			string s = "Infragistics.Documents.Excel.strings" + ";" + "Infragistics.Documents.Excel.strings.CalcEngine" + ";" + "Infragistics.Documents.Excel.strings.CalcManager" + ";" + "Infragistics.Documents.Excel.strings.CalcManager_Functions";
			string[] baseNames = s.Split(';');
			// The first pass counts non-empty segments so the array is sized exactly. Empty
			// segments, as from ";;" or a trailing ';', are skipped in both passes, and the two
			// tests must stay identical or the second pass overruns or leaves null slots.
			int baseNameCount = 0;
			foreach (string baseName in baseNames)
			{
				if(baseName != null && baseName.Length > 0)
				{
					baseNameCount++;
				}
			}

			this.resources = new ResourceManager[baseNameCount];
			// Every manager reads from the assembly that declares SR.
			Assembly a = GetType().Assembly;

			int baseNameIndex = 0;
			foreach (string baseName in baseNames)
			{

				if (baseName != null && baseName.Length > 0)
				{
					resources[baseNameIndex++] = new ResourceManager(baseName, a); 
				}
			}
		}

		/// <summary>
		/// Lazy creation with a second null check inside the lock, so two threads that both saw
		/// null still build only one loader.
		/// </summary>
		private static SR GetLoader()
		{
			if (loader == null)
			{
				System.Type srType = typeof(SR);
				lock(srType)
				{
					if (loader == null)
						loader = new SR();
				}
			}
			return loader;
		}

		/// <summary>
		/// Gets a string from the resource for the specified name.
		/// </summary>
		/// <param name="name">The name of the string to retrieve.</param>
		/// <returns>
		/// The customized value of the string in the strings resource; the uncustomized value if the string is not customized; or null if the string is not found.
		/// </returns>
		public static string GetString(string name)
		{
			return GetString((CultureInfo) null, name);
		}

		/// <summary>
		/// Formats the string resource with the arguments.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="args">The arguments used to format the string.</param>
		/// <returns>The formatted string.</returns>
		public static string GetString(string name, params object[] args)
		{
			return GetString((CultureInfo) null, name, args);
		}

		/// <summary>
		/// Gets the string resource for the specified culture and name.
		/// </summary>
		/// <param name="culture">The culture of the string.</param>
		/// <param name="name">The name of the string.</param>
		/// <returns></returns>
		public static string GetString(CultureInfo culture, string name)
		{
			return GetString(culture, name, (object[]) null);
		}

		/// <summary>
		/// Gets the specified culture and formatted string.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="name">The name.</param>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "result", Justification = "This is a fallback case at runtime if the string was not found in the resx file")]
		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			return GetStringHelper(true, culture, name, args);
		}

		/// <summary>
		/// This method performs the actual work of getting a value from the string resource or the customized string resource
		/// </summary>
		/// <param name="allowCustomizedStrings"></param>
		/// <param name="culture"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Any exception should be ignored in order to always return a valid or empty string for the resource value")]
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Format(System.IFormatProvider,System.String,System.Object[])", Justification = "This is intentional since it is just an extra check to verify if the placeholder arguments are correct and if not then the original resource key is returned")]
		private static string GetStringHelper(bool allowCustomizedStrings, CultureInfo culture, string name, params object[] args)
		{
			string s = null;

			// A customized string takes precedence over the resource files and is consulted only
			// when the caller allows it.
			if (allowCustomizedStrings)
			{
				s = ResourceCustomizerLocator.Customizer.GetCustomizedString(name);
			}

			if (s == null)
			{
				SR sys = GetLoader();
				if (sys == null)
					return string.Empty;
				s = sys.GetString(name, culture);
				// A name found nowhere becomes an empty string, so this helper never returns null
				// to its callers.
				if (s == null)
					s = string.Empty;
			}

			// Formatting is skipped with no arguments or with a string of two characters or fewer,
			// since the shortest placeholder, "{0}", is three characters.
			if (args != null && args.Length > 0 && s.Length > 2)
			{
				try
				{
					// A null provider formats the arguments with the current culture, not with the
					// culture parameter, which only selects the resource.
					s = string.Format(null, s, args);
				}
				catch { }
			}

			return s;
		}

		/// <summary>
		/// Attempts to resolve a string across all the sub resx files that were split from the main resx file (strings.resx)
		/// </summary>
		/// <param name="name">The name of the string</param>
		/// <param name="culture">The culture</param>
		/// <returns></returns>
		private string GetString(string name, CultureInfo culture)
		{
			// A null culture makes each ResourceManager use the current UI culture.
			foreach (ResourceManager rm  in resources)
			{
				string val = rm.GetString(name, culture);
				if (val != null)
					return val;
			}

			return null;
		}

		/// <summary>
		/// Gets an uncustomized string. That means that a string will not be resolved via the 
		/// custom string loader in the <see cref="T:Infragistics.ResourceCustomizerLocator.Customizer"/>.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static string GetUncustomizedString(string name)
		{
			return GetUncustomizedString(null, name);
		}

		/// <summary>
		/// Gets an uncustomized string. That means that a string will not be resolved via the 
		/// custom string loader in the <see cref="T:Infragistics.ResourceCustomizerLocator.Customizer"/>.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		public static string GetUncustomizedString(string name, params object[] args)
		{
			return GetUncustomizedString(null, name, args);
		}

		/// <summary>
		/// Gets an uncustomized string. That means that a string will not be resolved via the 
		/// custom string loader in the <see cref="T:Infragistics.ResourceCustomizerLocator.Customizer"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static string GetUncustomizedString(CultureInfo culture, string name)
		{
			return GetUncustomizedString(culture, name, null);
		}

		/// <summary>
		/// Gets an uncustomized string. That means that a string will not be resolved via the 
		/// custom string loader in the <see cref="T:Infragistics.ResourceCustomizerLocator.Customizer"/>.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="name">The name.</param>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		public static string GetUncustomizedString(CultureInfo culture, string name, params object[] args)
		{
			// Passing false bypasses the customizer entirely.
			return GetStringHelper(false, culture, name, args);
		}

		/// <summary>
		/// Gets an object.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static object GetObject(string name)
		{
			return GetObject((CultureInfo)null, name);
		}

		/// <summary>
		/// Gets an object.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="name">The name.</param>
		/// <returns></returns>
		public static object GetObject(CultureInfo culture, string name)
		{
			SR sys = GetLoader();

			if (sys == null)
				return null;

			return sys.GetObject(name, culture);
		}

		/// <summary>
		/// Gets an object from one of the split materials resx files.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		private object GetObject(string name, CultureInfo culture)
		{
			// Same first-match order as string lookup.
			foreach (ResourceManager rm in resources)
			{
				object val = rm.GetObject(name, culture);
				if (val != null)
					return val;
			}

			return null;
		}
	}
}
