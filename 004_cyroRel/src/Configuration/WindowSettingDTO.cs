/*
 * Holds a window's top, left, width, height, state and a free-form string, and persists them
 * through ApplicationSettings under a key the caller supplies. The constructor registers each
 * property and then loads stored values at once, and Save writes the current values back.
 */
namespace cyroRel.Configuration
{
    using System.Windows;

    public class WindowSettingDTO
    {
        private readonly ApplicationSettings _settings;

        public WindowSettingDTO(string SettingKey)
        {
            _settings = new ApplicationSettings(SettingKey, this);

            // Each registration pairs a setting name with the property of the same name on this
            // object. All of them must be added before Load runs at the end of the constructor.
            _settings.Settings.Add(new PropertySetting("topSetting", this, "topSetting", null));
            _settings.Settings.Add(new PropertySetting("leftSetting", this, "leftSetting", null));
            _settings.Settings.Add(new PropertySetting("widthSetting", this, "widthSetting", null));
            _settings.Settings.Add(new PropertySetting("heightSetting", this, "heightSetting", null));
            _settings.Settings.Add(new PropertySetting("stateSetting", this, "stateSetting", null));
            _settings.Settings.Add(new PropertySetting("customSetting", this, "customSetting", null));

            _settings.Load();
        }

        public void Save()
        {
            _settings.Save();
        }

        public double? topSetting { get; set; }
        public double? leftSetting { get; set; }
        public double? widthSetting { get; set; }
        public double? heightSetting { get; set; }
        public WindowState? stateSetting { get; set; }

        public string customSetting { get; set; }

    }
}
