// A plain stand-in for the MelveDex engine's settings store, which the engine, the host of this plug-in,
// provides: an in-memory store per plug-in instance.
using System;
using System.Collections.Generic;

namespace MelveDex.Engine.Domain
{
    public enum SettingType
    {
        PluginDescription,
        PAL_ENDPOINT,
        TAPI_ENDPOINT,
        Password,
        LOC_ID,
        DEVICE_ADDRESS,
        RETAILER_ID,
        CasaConnectionTimeout,
        CharactersInTheReceiptLine
    }

    public enum DataType
    {
        STRING,
        INTEGER
    }

    public class Setting
    {
        /// <summary>
        /// The data type and the three flags only steer the engine's settings screen, so they are only accepted.
        /// </summary>
        public Setting(SettingType type, string name, object value, DataType dataType, Func<object, bool> validator, bool flag1, bool flag2, bool flag3)
        {
            Type = type;
            Name = name;
            Value = value;
            Validator = validator;
        }

        public SettingType Type { get; }
        public string Name { get; }
        public object Value { get; set; }
        public Func<object, bool> Validator { get; }
    }

    public interface ISettingsService
    {
        void AddSetting(Setting setting);
        string GetValueString(SettingType type);
        void SetValue(SettingType type, object value);
    }

    public class SettingsService : ISettingsService
    {
        private readonly Dictionary<SettingType, Setting> settings = new Dictionary<SettingType, Setting>();

        public SettingsService(string name)
        {
        }

        public void AddSetting(Setting setting)
        {
            settings[setting.Type] = setting;
        }

        public string GetValueString(SettingType type)
        {
            return settings[type].Value?.ToString();
        }

        /// <summary>
        /// Stores the value only when the setting's validator takes it.
        /// </summary>
        public void SetValue(SettingType type, object value)
        {
            Setting setting = settings[type];
            if (!setting.Validator(value))
                throw new ArgumentException(setting.Name + " can't be set to " + value);
            setting.Value = value;
        }

        public static bool ValidatePath(object value)
        {
            return Uri.TryCreate(value?.ToString(), UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
