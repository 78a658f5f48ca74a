/*
 * Runs the toggle plugin beside the switch plugin, drives scene loads and lifecycle hooks, and
 * checks the switch's Enabled value by reading it back through its config. The constructor resets
 * Chainloader and SceneManager's static event fields before each test, because they outlive each
 * test instance.
 */
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using Example;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BazaarShareToggleTests
    {
        private BaseUnityPlugin[] plugins;

        public BazaarShareToggleTests()
        {
            Chainloader.PluginInfos.Clear();
            SceneManager.sceneLoaded = null;
            SceneManager.activeSceneChanged = null;
            // Each test gets a new, empty temporary folder as its current directory, so the
            // relative config paths start with no files.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Directory.CreateDirectory("BepInEx/config");
        }

        [Fact]
        public void BazaarSwitchesOffAndLeavingSwitchesBackOn()
        {
            Boot();
            SceneManager.LoadScene("Bazaar");
            // Raises only sceneLoaded for an additive scene, so the active scene stays Bazaar and
            // the switch must stay off.
            SceneManager.sceneLoaded(new Scene { name = "ui" }, LoadSceneMode.Additive);
            Assert.False(Enabled());
            SceneManager.LoadScene("stage2");
            Assert.True(Enabled());
        }

        [Fact]
        public void StartUndoesSessionEndedInBazaar()
        {
            Boot();
            SceneManager.LoadScene("bazaar");
            // A second Boot stands for a restart after a session that ended in the bazaar without
            // a quit, and it reuses the config files left on disk.
            Boot();
            Assert.True(Enabled());
        }

        [Fact]
        public void QuitInBazaarSwitchesBackOn()
        {
            Boot();
            SceneManager.LoadScene("bazaar");
            Program.Send(plugins, "OnApplicationQuit");
            Assert.True(Enabled());
        }

        [Fact]
        public void ActiveOffLeavesItOn()
        {
            // Writes the toggle's own config before boot, so its Bind reads Active as false
            // instead of using the default.
            File.WriteAllText("BepInEx/config/eltalia.bazaarsharetoggle.cfg", "[General]\nActive = false");
            Boot();
            SceneManager.LoadScene("bazaar");
            Assert.True(Enabled());
        }

        [Fact]
        public void WithoutShareItemsWithMoreFunNothingIsPending()
        {
            plugins = Program.Boot(new BazaarShareToggle.BazaarShareToggle());
            SceneManager.LoadScene("bazaar");
            // Binding with a default of false gives the stored value, or false if no value was
            // stored.
            Assert.False(plugins[0].Config.Bind("Internal", "RestorePending", false, "").Value);
        }

        [Fact]
        public void SwitchAlreadyOffStaysOffAfterBazaar()
        {
            // The switch is already off before boot, so leaving the bazaar must not turn it on.
            File.WriteAllText("BepInEx/config/com.shareitemswithmorefun.cfg", "[General]\nEnabled = False");
            Boot();
            SceneManager.LoadScene("bazaar");
            SceneManager.LoadScene("lobby");
            Assert.False(Enabled());
        }

        private void Boot()
        {
            plugins = Program.Boot(new ShareItemsWithMoreFun.ShareItemsWithMoreFun(), new BazaarShareToggle.BazaarShareToggle());
        }

        private bool Enabled()
        {
            // Reads through the switch plugin's own ConfigFile, which Boot puts at plugins[0], so
            // the value includes changes made in memory through that same object.
            return plugins[0].Config.Bind("General", "Enabled", true, "").Value;
        }
    }
}
