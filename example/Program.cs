/*
 * Drives plugins through a console session: it registers them, calls their Awake and Start hooks,
 * turns each input line into a scene load, and sends OnApplicationQuit once input ends.
 */
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            BaseUnityPlugin[] plugins = Boot(new ShareItemsWithMoreFun.ShareItemsWithMoreFun(), new BazaarShareToggle.BazaarShareToggle());
            string sceneName;
            // ReadLine gives null at end of input, which ends the loop and leads to the quit
            // message.
            while ((sceneName = Console.ReadLine()) != null)
            {
                SceneManager.LoadScene(sceneName);
            }

            Send(plugins, "OnApplicationQuit");
        }

        public static BaseUnityPlugin[] Boot(params BaseUnityPlugin[] plugins)
        {
            foreach (BaseUnityPlugin plugin in plugins)
            {
                // The key is the GUID from the plugin's BepInPlugin attribute, so a later Boot
                // with the same GUID replaces the earlier entry.
                Chainloader.PluginInfos[plugin.GetType().GetCustomAttribute<BepInPlugin>().GUID] = new PluginInfo { Instance = plugin };
            }

            // Every plugin's Awake runs before any plugin's Start.
            Send(plugins, "Awake");
            Send(plugins, "Start");
            return plugins;
        }

        public static void Send(BaseUnityPlugin[] plugins, string message)
        {
            foreach (BaseUnityPlugin plugin in plugins)
            {
                // Only non-public instance methods are looked up, and a plugin without the named
                // method is skipped.
                plugin.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(plugin, null);
            }
        }
    }
}
