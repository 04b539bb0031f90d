using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using MycopunkShared;

namespace MycopunkWeaponCycle
{
    // Weapon cycle: pulls the holstered heavy weapon into the cycle, and makes the weapon-switch
    // wheel skip weapons with nothing left to fire. Switching itself is stock Mycopunk.
    [BepInPlugin(Guid, Name, Version)]
    [BepInDependency("doku_macaron.mycopunk.macaroncore", BepInDependency.DependencyFlags.HardDependency)]
    [MycoMod(flags: ModFlags.LocalizedContent)]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "solnerio.mycopunk.weaponcycle";
        public const string Name = "Mycopunk Weapon Cycle";
        public const string Version = "0.2.2";

        internal static ManualLogSource Log;
        internal static ConfigEntry<bool> Enabled;
        internal static ConfigEntry<bool> SkipEmpty;

        private void Awake()
        {
            Log = Logger;
            Enabled = Config.Bind("General", "Enabled", true,
                new ConfigDescription(
                    "Put the stored heavy weapon into the weapon cycle: the scroll wheel goes " +
                    "weapon 1 → weapon 2 → heavy, and each press of the weapon 1 key does the " +
                    "same. Weapon 2 key unchanged. Takes effect at once.",
                    null, MenuText.Label("cycle.heavy")));
            SkipEmpty = Config.Bind("General", "SkipEmptyOnWheel", true,
                new ConfigDescription(
                    "The scroll wheel skips a weapon whose magazine and reserve are both empty " +
                    "(not one that fires without ammo). When every other weapon is empty it " +
                    "stays on the current weapon. The weapon keys are unchanged. Takes effect " +
                    "at once.",
                    null, MenuText.Label("cycle.skip_empty")));

            var harmony = new Harmony(Guid);
            Try("weapon cycle", () => SlotPatches.Install(harmony));
            Try("MODS tab", () => ModsMenu.Install(harmony, this));   // the `ModFlags`-marked tab
            Try("hotkey report", () => Hotkeys.ReportConflicts(this));
            Log.LogInfo(Name + " " + Version + " loaded (enabled=" + Enabled.Value + ").");
        }

        private static void Try(string what, System.Action action)
        {
            try { action(); }
            catch (System.Exception e) { Log.LogError("Could not set up " + what + "; it is off: " + e); }
        }
    }
}
