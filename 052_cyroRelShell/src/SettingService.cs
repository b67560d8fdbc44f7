/*
 * Keeps one lazily created SettingService per process. Its ShellSettings are checked and loaded on
 * the first access of Instance, and double-checked locking makes concurrent first calls build it
 * only once.
 */
using System;
using cyroRel.Configuration;
using log4net;
using Nornenia.Unify.Common;

namespace cyroRel.Shell
{
	public class SettingService
	{
		#region Logs

		private static readonly ILog _log = LogManager.GetLogger(typeof(SettingService));

		#endregion Logs

		#region Singleton Class Implementation

		private static object _instanceLock = new object();
		private static SettingService _instance;

		private SettingService()
		{
			_settings = new ShellSettings();
			try
			{
				ApplicationSettings.CheckConfig();
				_settings.Load();
			}
			catch (Exception ex)
			{
				// Errors are logged, not thrown, and the instance is still stored, so a failed
				// load is never retried and Settings keeps whatever state it reached.
				_log.Exception(ex, "while loading settings");
			}
		}

		public static SettingService Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_instanceLock)
					{
						if (_instance == null)
							_instance = new SettingService();
					}
				}

				return _instance;
			}
		}

		#endregion Singleton Class Implementation

		#region Settings

		private ShellSettings _settings;

		public ShellSettings Settings
		{
			get
			{
				return _settings;
			}
		}

		#endregion Settings
	}
}
