// Stand-in for the BepInEx mod loader: the plug-in attribute, the base class that gives a plug-in
// its logger and config file, and a config file read from BepInEx/config under the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// Only the plugin's GUID and Name are used. The config file name is built from the GUID and
    /// the logger name from Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// This stub ignores the version argument and keeps it nowhere, unlike BepInEx, whose
        /// attribute stores it and exposes it as a Version property.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string name;

        public ManualLogSource(string name)
        {
            this.name = name;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine("[Info   :" + name + "] " + data);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        // Values from the file by "Section.Key"; a missing file or key keeps the default.
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// In this stub a missing file stays missing and nothing is ever written, unlike BepInEx,
        /// which creates the config file and saves each bound entry with its default value.
        /// </summary>
        public ConfigFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            var section = "";
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                var equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    values[section + "." + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            var entry = new ConfigEntry<T>(configDescription) { Value = defaultValue };
            if (values.TryGetValue(section + "." + key, out var text))
            {
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            return entry;
        }
    }

    public class ConfigEntry<T>
    {
        private readonly ConfigDescription description;
        private T value;

        internal ConfigEntry(ConfigDescription description)
        {
            this.description = description;
        }

        // Every value set, from the file or at run time, is kept within the acceptable values.
        public T Value
        {
            get { return value; }
            set { this.value = description.AcceptableValues == null ? value : (T)description.AcceptableValues.Clamp(value); }
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            AcceptableValues = acceptableValues;
        }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T minValue;
        private readonly T maxValue;

        /// <summary>
        /// This stub accepts any pair of bounds, unlike BepInEx, which throws an ArgumentException
        /// when minValue is not lower than maxValue.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public override object Clamp(object value)
        {
            if (minValue.CompareTo(value) > 0)
            {
                return minValue;
            }
            return maxValue.CompareTo(value) < 0 ? maxValue : value;
        }
    }
}
