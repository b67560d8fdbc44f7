/*
 * Builds CultureInfo objects that use a Gregorian calendar unless told otherwise, and provides
 * CultureScope, which swaps the current cultures for the lifetime of a disposable scope. Calendar
 * enforcement works on a clone when the culture is read-only and freezes the clone again
 * afterwards, so a shared read-only culture is never altered. CultureScope applies its setting
 * through CommonHelper.SetCultures in the constructor, keeps what that call returns, and passes it
 * back to SetCultures on dispose. With locking on, a static monitor is held from construction
 * until dispose.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace cyroRel.Utils
{
	public static class CultureBuilder
	{
		public static CultureInfo Create(string cultureName, bool enforceGregorianCalendar = true)
		{
			var culture = new CultureInfo(cultureName);
			if (enforceGregorianCalendar)
				return culture.EnforceGregorianCalendar();
			return culture;
		}

		public static CultureSetting Create(string cultureName, string uiCultureName, bool enforceGregorianCalendar = true)
		{
			var culture = Create(cultureName, enforceGregorianCalendar);
			// string.Equals is ordinal, so "en-US" and "en-us" build two separate instances, while
			// equal names reuse one instance for both roles.
			var uiCulture = string.Equals(cultureName, uiCultureName) ? culture : Create(uiCultureName, enforceGregorianCalendar);
			return new CultureSetting(culture, uiCulture);
		}

		public static CultureInfo EnforceGregorianCalendar(this CultureInfo cultureInfo)
		{
			if (cultureInfo.DateTimeFormat.Calendar is GregorianCalendar)
				return cultureInfo;

			// Setting the calendar on a read-only culture throws, so a read-only input, such as
			// one from CultureInfo.GetCultureInfo, is cloned first; a writable input is changed in
			// place and returned itself.
			var writeInfo = cultureInfo.EnsureWritable();
			var gregorianCalendars = cultureInfo.OptionalCalendars?.OfType<GregorianCalendar>();

			// Preference order is a localized Gregorian calendar from OptionalCalendars, then any
			// Gregorian calendar there, then a new localized one.
			var calendar = gregorianCalendars?.FirstOrDefault(a => a.CalendarType == GregorianCalendarTypes.Localized);
			if (calendar != null)
				writeInfo.Item2.DateTimeFormat.Calendar = calendar;
			else
			{
				var anyGregorionCalendar = gregorianCalendars?.FirstOrDefault();
				if (anyGregorionCalendar != null)
					writeInfo.Item2.DateTimeFormat.Calendar = anyGregorionCalendar;
				else
					writeInfo.Item2.DateTimeFormat.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
			}

			return writeInfo.EnsureReadOnly();
		}

		private static (bool wasReadOnly, CultureInfo cultureInfo) EnsureWritable(this CultureInfo cultureInfo)
		{
			var wasReadOnly = cultureInfo.IsReadOnly;
			if (wasReadOnly)
			{
				var clone = (CultureInfo) cultureInfo.Clone();
				return (wasReadOnly, clone);
			}

			return (wasReadOnly, cultureInfo);
		}

		private static CultureInfo EnsureReadOnly(this (bool wasReadOnly, CultureInfo cultureInfo) w)
		{
			return w.wasReadOnly ? CultureInfo.ReadOnly(w.cultureInfo) : w.cultureInfo;
		}
	}

	[DebuggerDisplay("CurrentCulture={CurrentCulture}, PreviousCulture={PreviousCulture}, Lock={Lock}")]
	public class CultureScope : DisposableScope
	{
		/// <summary>
		/// Shared by every CultureScope on every thread. Monitor is reentrant, so locking scopes
		/// nested on one thread do not block each other, but Monitor.Exit must run on the thread
		/// that entered.
		/// </summary>
		private static readonly object cultureScopeLock = new object();

        // Methods
        public CultureScope(CultureInfo newCultureInfo, bool @lock = true)
            : base(null)
        {
            Lock = @lock;
            if (Lock)
                Monitor.Enter(cultureScopeLock);
            CurrentCultureSettings = new CultureSetting(newCultureInfo, newCultureInfo);
            PreviousCultureSettings = CommonHelper.SetCultures(CurrentCultureSettings);
        }

        public CultureScope(CultureInfo newCultureInfo, CultureInfo newUiCultureInfo, bool @lock = true)
            : this(new CultureSetting(newCultureInfo, newUiCultureInfo), @lock) {}

        public CultureScope(CultureSetting newCultureInfo, bool @lock = true)
            : base(null)
        {
            Lock = @lock;
            if (Lock)
                Monitor.Enter(cultureScopeLock);
            CurrentCultureSettings = newCultureInfo;
            PreviousCultureSettings = CommonHelper.SetCultures(newCultureInfo);
        }

        protected override void OnDispose()
        {
            CommonHelper.SetCultures(PreviousCultureSettings);
            if (Lock)
                Monitor.Exit(cultureScopeLock);
        }

        // Properties
        public bool Lock { get; }

        public CultureSetting CurrentCultureSettings { get; }
        public CultureSetting PreviousCultureSettings { get; }

        [Obsolete("Use CurrentCultureInfo.Culture instead.")]
        public CultureInfo CurrentCulture => CurrentCultureSettings.Culture;

        [Obsolete("Use PreviousCultureInfo.Culture instead.")]
        public CultureInfo PreviousCulture => PreviousCultureSettings.Culture;
    }
}
