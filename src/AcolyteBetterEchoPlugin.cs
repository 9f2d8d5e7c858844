/*
 * Registers the mod with BepInEx, reads its settings from the General config section, and installs
 * the Echo gameplay hooks and the description patches during Awake. Nothing is installed unless
 * Enabled is true at that moment. The Sacrifice amount entry stays live and is read by the hooks
 * whenever they run.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace AcolyteBetterEcho
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class AcolyteBetterEchoPlugin : BaseUnityPlugin
    {
        public const string PluginAuthor = "ExampleModder";
        public const string PluginName = "AcolyteBetterEcho";
        /// <summary>
        /// Joins the constants with dots after a "com." prefix, so the ID changes whenever the
        /// author or plugin name does.
        /// </summary>
        public const string PluginGUID = "com." + PluginAuthor + "." + PluginName;
        public const string PluginVersion = BuildInfo.Version;

        /// <summary>
        /// Static so the hook classes can log through the plugin's logger once Awake has assigned
        /// it.
        /// </summary>
        internal static ManualLogSource Log;

        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<int> EchoSacrificeConvictions;

        private void Awake()
        {
            Log = Logger;

            Enabled = Config.Bind(
                "General",
                "Enabled",
                true,
                "Enable the Echo changes. Requires a restart.");

            // AcceptableValueRange keeps the value between 1 and 7, so the Russian noun choice in
            // EchoDescriptions only ever sees counts in that span.
            EchoSacrificeConvictions = Config.Bind(
                "General",
                "EchoSacrificeConvictions",
                3,
                new ConfigDescription(
                    "Convictions granted by a Sacrifice hit when Anima Echo is selected (vanilla: 2). "
                        + "Kills still grant 1 extra. Gameplay uses the new value immediately; skill "
                        + "descriptions update after a restart.",
                    new AcceptableValueRange<int>(1, 7)));

            // Enabled is checked only here, so turning it off later cannot remove hooks that are
            // already installed, and turning it on needs a restart.
            if (Enabled.Value)
            {
                EchoChanges.Init();
                EchoDescriptions.Init();
            }

            Log.LogInfo(PluginName + " " + PluginVersion + " loaded.");
        }
    }
}
