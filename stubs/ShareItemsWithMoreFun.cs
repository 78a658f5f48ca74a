// Stand-in for the ShareItemsWithMoreFun plugin: its switch alone.
using BepInEx;

namespace ShareItemsWithMoreFun
{
    [BepInPlugin("com.shareitemswithmorefun", "ShareItemsWithMoreFun", "1.0.0")]
    public class ShareItemsWithMoreFun : BaseUnityPlugin
    {
        private void Awake()
        {
            Config.Bind("General", "Enabled", true, "Master switch.");
        }
    }
}
