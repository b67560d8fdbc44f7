using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;

namespace cyroRel.Configuration
{
  /// <summary>
  /// User-scoped settings of one key (a window, a service): the registered Settings are read by
  /// Load and written to the per-user config file by Save. Each key gets its own section
  /// ("&lt;class&gt;.&lt;key&gt;"), so several windows can share one config file.
  /// </summary>
  public class ApplicationSettings : ApplicationSettingsBase
  {
    private readonly LocalFileSettingsProvider _provider = new LocalFileSettingsProvider();

    /// <summary>Settings keyed by the type's name.</summary>
    public ApplicationSettings(Type type)
      : this((type ?? throw new ArgumentNullException(nameof(type))).Name, null)
    {
    }

    public ApplicationSettings(string settingsKey)
      : this(settingsKey, null)
    {
    }

    /// <summary>Settings keyed by settingsKey, belonging to owner (kept for the caller; settings bind their own objects).</summary>
    public ApplicationSettings(string settingsKey, object owner)
      : base(settingsKey ?? throw new ArgumentNullException(nameof(settingsKey)))
    {
      Owner = owner;
      _provider.Initialize(null, new NameValueCollection());
      Providers.Add(_provider);
      Settings = new SettingCollection(this);
      SettingCollectors = new SettingCollectorCollection(this);
    }

    public object Owner { get; }

    public SettingCollection Settings { get; }

    public SettingCollectorCollection SettingCollectors { get; }

    /// <summary>Runs the collectors, then reads every setting (stored value or its default).</summary>
    public virtual void Load()
    {
      foreach (var collector in SettingCollectors.ToArray())
        collector.Collect();
      foreach (var setting in Settings.ToArray())
        setting.Load();
    }

    /// <summary>Takes the current value of every setting and writes the user config file.</summary>
    public override void Save()
    {
      foreach (var setting in Settings.ToArray())
        setting.Save();
      base.Save();
    }

    /// <summary>
    /// Makes sure the per-user config file can be read. A corrupt file (e.g. cut short by a crash)
    /// makes every later Load fail, so it is deleted and the defaults apply.
    /// </summary>
    public static void CheckConfig()
    {
      try
      {
        ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
      }
      catch (ConfigurationErrorsException e)
      {
        var fileName = e.Filename ?? (e.InnerException as ConfigurationErrorsException)?.Filename;
        if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
          File.Delete(fileName);
      }
    }

    /// <summary>The stored text of a setting, or null when nothing is stored under the name.</summary>
    internal string GetStoredValue(string name)
    {
      EnsureProperty(name);
      var value = this[name] as string;
      var propertyValue = PropertyValues[name];
      return propertyValue == null || propertyValue.UsingDefaultValue ? null : value;
    }

    internal void SetStoredValue(string name, string value)
    {
      EnsureProperty(name);
      this[name] = value;
    }

    private void EnsureProperty(string name)
    {
      if (Properties[name] != null) return;
      var property = new SettingsProperty(name)
      {
        PropertyType = typeof(string),
        Provider = _provider,
        SerializeAs = SettingsSerializeAs.String,
        DefaultValue = null,
        IsReadOnly = false,
        ThrowOnErrorDeserializing = false,
        ThrowOnErrorSerializing = false
      };
      property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
      Properties.Add(property);
    }
  }
}
