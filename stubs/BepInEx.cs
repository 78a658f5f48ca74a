// Stand-in for BepInEx 5: only what BazaarShareToggle calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is dropped here, while the BepInEx attribute keeps it as Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }

        public string GUID { get; }

        public string Name { get; }
    }

    public class BepInDependency : Attribute
    {
        /// <summary>
        /// Both arguments are ignored here, so no dependency is checked or ordered.
        /// </summary>
        public BepInDependency(string guid, DependencyFlags flags)
        {
        }

        public enum DependencyFlags
        {
            SoftDependency = 2
        }
    }

    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin plugin = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.GetFullPath("BepInEx/config/" + plugin.GUID + ".cfg"));
            Logger = new ManualLogSource(plugin.Name);
        }

        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }
    }

    public class PluginInfo
    {
        public BaseUnityPlugin Instance { get; set; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string path;
        private readonly List<string[]> settings = new List<string[]>();

        public ConfigFile(string path)
        {
            this.path = path;
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] parts = line.Split('=');
                section = line.StartsWith("[") ? line.Trim('[', ']') : section;
                if (parts.Length == 2)
                {
                    settings.Add(new[] { section, parts[0].Trim(), parts[1].Trim() });
                }
            }
        }

        /// <summary>
        /// The description is ignored and never written to the file, unlike BepInEx, which writes
        /// it as a comment above the setting.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            string[] setting = settings.Find(s => s[0] == section && s[1] == key);
            if (setting == null)
            {
                setting = new[] { section, key, defaultValue.ToString() };
                settings.Add(setting);
                Save();
            }

            return new ConfigEntry<T>(this, setting);
        }

        internal void Save()
        {
            string text = "";
            foreach (string[] setting in settings)
            {
                text += "[" + setting[0] + "]\n" + setting[1] + " = " + setting[2] + "\n\n";
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    public class ConfigEntry<T>
    {
        private readonly ConfigFile file;
        private readonly string[] setting;

        internal ConfigEntry(ConfigFile file, string[] setting)
        {
            this.file = file;
            this.setting = setting;
        }

        public T Value
        {
            get
            {
                // Values are stored with ToString, so a bool is written as True or False.
                return (T)Convert.ChangeType(setting[2], typeof(T));
            }

            set
            {
                setting[2] = value.ToString();
                file.Save();
            }
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info:{sourceName}] {data}");
        }

        public void LogWarning(object data)
        {
            Console.WriteLine($"[Warning:{sourceName}] {data}");
        }
    }
}
