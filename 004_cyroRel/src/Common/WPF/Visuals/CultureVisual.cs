/*
 * Wraps a culture for display, pairing its name with a label built from its display and English
 * names. GetAll creates one visual per entry of SupportedCultures.AllCultures.
 * GetAllWithoutCountry keeps only the cultures whose data has no country. The string constructor
 * parses the name and then chains to the CultureData constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using cyroRel.Utils;

using Nornenia.Unify.Common;

namespace cyroRel.Common.WPF.Visuals
{
    [DebuggerDisplay("Name={Name}, DisplayName={DisplayName}")]
    public class CultureVisual : ViewModelBase
    {
        public String Name { get; set; }
        public CultureData CultureData { get; }


        [Obsolete("Use this property with care for net48 builds!")]
        public System.Globalization.CultureInfo Culture { get; }


        public String DisplayName { get; set; }


        /// <summary>
        /// Returns a List of CultureVisuals that have all possible cultures
        /// </summary>
        /// <returns></returns>
        public static List<CultureVisual> GetAll()
        {
            return SupportedCultures.AllCultures.Select((a) => { return new CultureVisual(a); }).ToList();
        }
        public static List<CultureVisual> GetAllWithoutCountry()
        {
            // Every visual is built before filtering. A null CultureData counts as having no
            // country.
            return SupportedCultures.AllCultures.Select((a) => { return new CultureVisual(a); }).Where((a) => {  return String.IsNullOrEmpty(a.CultureData?.Country); }).ToList();
        }


        public CultureVisual(String name) : this(CultureData.Parse(name))
        {
        }

        public CultureVisual(CultureData cultureData)
        {
            CultureData = cultureData;
            // A null cultureData throws here, because its Name is read right away.
            this.Name = CultureData.Name; 
            this.Culture = CultureData.CultureInfo;

            var native = Culture.DisplayName;
            var English = Culture.EnglishName;

            // Equal names are shown once; otherwise names "A" and "B" give "A / B".
            if (String.Equals(native, English))
            {
                DisplayName = native;
            }
            else
            {
                DisplayName = native + " / " + English;
            }
        }

        [Obsolete("PBI 69508: Not used?")]
        public CultureVisual(String name, String displayName)
        {
            this.Name = name;
            this.DisplayName = displayName;
        }
    }
}
