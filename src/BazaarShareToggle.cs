/*
 * Turns another plugin's "Enabled" config entry off while the active scene is named "bazaar", and
 * back on after leaving if this plugin was the one that turned it off. Unity's SceneManager events
 * drive Apply, which looks up the other plugin through the BepInEx chainloader on first need and
 * binds its config entry. A persisted RestorePending flag records the switch-off, so Start and
 * OnApplicationQuit can turn the entry back on when a session ended inside the bazaar.
 */
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine.SceneManagement;

namespace BazaarShareToggle
{
    [BepInPlugin(Guid, Name, Version)]
    [BepInDependency(SiwmfGuid, BepInDependency.DependencyFlags.SoftDependency)]
    public class BazaarShareToggle : BaseUnityPlugin
    {
        private const string Guid = "eltalia.bazaarsharetoggle";
        private const string Name = "BazaarShareToggle";
        private const string Version = "1.0.0";
        private const string SiwmfGuid = "com.shareitemswithmorefun";
        private const string BazaarScene = "bazaar";

        /// <summary>
        /// Bound to the other plugin's config by FindSiwmf and null until that plugin is found, so
        /// a non-null value also marks it as found.
        /// </summary>
        private ConfigEntry<bool> siwmfEnabled;
        /// <summary>
        /// Saved in this plugin's own config so a true value survives a forced close; it is true
        /// only between switching the entry off and switching it back on.
        /// </summary>
        private ConfigEntry<bool> restorePending;
        private ConfigEntry<bool> modActive;

        private void Awake()
        {
            modActive = Config.Bind(
                "General",
                "Active",
                true,
                "Matikan ShareItemsWithMoreFun otomatis selama di Bazaar.");

            restorePending = Config.Bind(
                "Internal",
                "RestorePending",
                false,
                "Dipakai otomatis oleh mod. Jangan diubah.");

            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        private void Start()
        {
            // Without the other plugin nothing can be restored, so a leftover true RestorePending
            // stays as it is.
            if (!FindSiwmf())
            {
                return;
            }

            // Handle crash / ditutup paksa sewaktu masih di Bazaar: balikin
            // kondisi terakhir yang kesimpen di RestorePending.
            if (restorePending.Value)
            {
                siwmfEnabled.Value = true;
                restorePending.Value = false;
                Logger.LogInfo("ShareItemsWithMoreFun dinyalakan lagi (sisa sesi sebelumnya).");
            }
        }

        private bool FindSiwmf()
        {
            if (siwmfEnabled != null)
            {
                return true;
            }

            PluginInfo info;
            // A missing GUID and a missing live instance both count as absent; nothing is cached
            // on failure, so every later call retries and logs the warning again.
            if (!Chainloader.PluginInfos.TryGetValue(SiwmfGuid, out info) || info.Instance == null)
            {
                Logger.LogWarning("ShareItemsWithMoreFun tidak ditemukan, mod ini tidak melakukan apa-apa.");
                return false;
            }

            // Binding the same section and key returns the entry already registered in that
            // plugin's config; the default true is used only if the key does not exist yet.
            siwmfEnabled = info.Instance.Config.Bind<bool>(
                "General",
                "Enabled",
                true,
                "Master switch. When off, chests behave exactly like vanilla. Host setting.");
            return true;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // An additive load leaves the active scene as it is.
            if (mode == LoadSceneMode.Single)
            {
                Apply(scene.name);
            }
        }

        private void OnActiveSceneChanged(Scene from, Scene to)
        {
            Apply(to.name);
        }

        private void Apply(string sceneName)
        {
            // With Active off, nothing changes, including a pending restore, which then waits for
            // Start or quit.
            if (!modActive.Value || !FindSiwmf())
            {
                return;
            }

            // Case-insensitive, so "Bazaar" also matches.
            bool inBazaar = string.Equals(sceneName, BazaarScene, System.StringComparison.OrdinalIgnoreCase);

            if (inBazaar)
            {
                // Baru masuk Bazaar. Simpan dulu BUKTI kalau SIWMF memang nyala,
                // baru dimatiin — jadi kalau game ketutup paksa nanti, pas dibuka
                // lagi bisa dinyalakan ulang sesuai yang terakhir.
                if (siwmfEnabled.Value)
                {
                    // Only an entry that was on is switched off, so a user who turned it off
                    // themselves never has it turned back on when leaving.
                    restorePending.Value = true;
                    siwmfEnabled.Value = false;
                    Logger.LogInfo("Masuk Bazaar: ShareItemsWithMoreFun dimatikan sementara.");
                }

                return;
            }

            // Keluar Bazaar ke menu / lobby / run berikutnya. Nyalain lagi kalau
            // tadi kita yang matiin (lihat restorePending di atas).
            if (restorePending.Value)
            {
                siwmfEnabled.Value = true;
                restorePending.Value = false;
                Logger.LogInfo("Keluar Bazaar (" + sceneName + "): ShareItemsWithMoreFun dinyalakan lagi.");
            }
        }

        // Normal, dikasih kesempatan jalan sebelum game beneran ditutup.
        private void OnApplicationQuit()
        {
            // The null check skips the restore when the other plugin was never found.
            if (siwmfEnabled != null && restorePending.Value)
            {
                siwmfEnabled.Value = true;
                restorePending.Value = false;
            }
        }
    }
}
