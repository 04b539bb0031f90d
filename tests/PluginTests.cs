/*
 * Drives the loaded plugin end to end under xUnit. A static constructor runs Awake once and keeps
 * what its log wrote. Each test then builds a new Player with guns in slots 1, 2 and optionally 6,
 * feeds it wheel scrolls or Weapon 1 presses, and checks the selected slot after each. The
 * settings live on the one shared Plugin, so With changes one only for a single action and puts it
 * back in a finally block. Capture swaps Console.Out to read log lines, and the Harmony test
 * unpatches its own owner when it is done.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using MycopunkShared;
using MycopunkWeaponCycle;
using Pigeon.Movement;
using UnityEngine.InputSystem;
using Xunit;

// Harmony patches and the settings are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The plugin as the host joins it: loaded once, then driven through the stand-in `Player`.
    public class PluginTests
    {
        /// <summary>
        /// One instance for the whole class, so every test reads and changes the same bound
        /// settings.
        /// </summary>
        private static readonly Plugin Plugin = new Plugin();
        private static readonly string LoadOutput;

        // Loads the plugin once for the whole run, before any test, as BepInEx and Unity do.
        static PluginTests()
        {
            // The output goes into a string instead of the console, so the load message can be
            // checked later.
            LoadOutput = Capture(() =>
                typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Plugin, null));
        }

        private static string Capture(Action action)
        {
            var old = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // The finally puts the old writer back even if the action throws, so later output is
            // not swallowed.
            try { action(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        /// <summary>
        /// With heavy false, slot 6 stays empty, which tests the cycle when no heavy is stored.
        /// </summary>
        private static Player NewPlayer(bool heavy = true)
        {
            var player = new Player();
            player.Gear[0] = new Gun();
            player.Gear[1] = new Gun();
            if (heavy) player.Gear[5] = new Gun();
            return player;
        }

        /// <summary>
        /// Clears both magazine and reserve, leaving the gun with no ammo at all.
        /// </summary>
        private static void Empty(IGear gun) => ((Gun)gun).Magazine = ((Gun)gun).Reserve = 0;

        private static void Wheel(Player player, float scroll) =>
            player.OnSwitchSlot(new InputAction.CallbackContext(scroll));

        // The selected slot after each of `count` inputs.
        private static int[] Steps(Player player, int count, Action<Player> input) =>
            Enumerable.Range(0, count).Select(_ => { input(player); return player.SelectedGearSlot; }).ToArray();

        /// <summary>
        /// Sets a shared setting for the action only and restores its old boxed value even on
        /// failure, so other tests still see the defaults.
        /// </summary>
        private static void With(ConfigEntryBase setting, bool value, Action action)
        {
            object old = setting.BoxedValue;
            setting.BoxedValue = value;
            try { action(); }
            finally { setting.BoxedValue = old; }
        }

        [Fact]
        public void LoadsAndBindsBothSettings()
        {
            Assert.Contains("[Info   :Mycopunk Weapon Cycle] Mycopunk Weapon Cycle 0.2.2 loaded (enabled=True).", LoadOutput);
            Assert.DoesNotContain("Could not set up", LoadOutput);
            // Entries keep bind order, so this also checks the order in which Awake binds them.
            Assert.Equal(new[] { "Enabled", "SkipEmptyOnWheel" }, Plugin.Config.Entries.Select(e => e.Key));
        }

        [Fact]
        public void WheelCyclesThroughTheStoredHeavy()
        {
            var player = NewPlayer();
            // Forwards from slot 1 gives 2, the heavy in 6, then 1 again; backwards reverses that;
            // without a heavy, forwards just alternates 2 and 1.
            Assert.Equal(new[] { 2, 6, 1 }, Steps(player, 3, p => Wheel(p, 1f)));
            Assert.Equal(new[] { 6, 2, 1 }, Steps(player, 3, p => Wheel(p, -1f)));
            Assert.Equal(new[] { 2, 1 }, Steps(NewPlayer(heavy: false), 2, p => Wheel(p, 1f)));
        }

        [Fact]
        public void Weapon1KeyCyclesForwards()
        {
            Assert.Equal(new[] { 2, 6, 1 }, Steps(NewPlayer(), 3, p => p.OnSlot1Pressed()));
        }

        [Fact]
        public void WheelSkipsWeaponsOutOfAmmo()
        {
            var player = NewPlayer();
            var gun2 = (Gun)player.Gear[1];
            Empty(gun2);
            // With weapon 2 empty, forwards from 1 skips straight to 6 and then returns to 1.
            Assert.Equal(new[] { 6, 1 }, Steps(player, 2, p => Wheel(p, 1f)));

            // Being able to fire without ammo makes the empty weapon 2 selectable again.
            gun2.CanFireWithoutAmmo = true;
            Assert.Equal(new[] { 2 }, Steps(player, 1, p => Wheel(p, 1f)));

            // Now on weapon 2, with weapon 1 and the heavy empty: the hand stays.
            Empty(player.Gear[0]);
            Empty(player.Gear[5]);
            Assert.Equal(new[] { 2 }, Steps(player, 1, p => Wheel(p, 1f)));
        }

        [Fact]
        public void SettingsTurnedOffGiveTheStockOrPlainBehaviour()
        {
            With(Plugin.Enabled, false, () =>
            {
                // With the plugin off, the wheel ignores the heavy and Weapon 1 stays on slot 1.
                Assert.Equal(new[] { 2, 1 }, Steps(NewPlayer(), 2, p => Wheel(p, 1f)));
                Assert.Equal(new[] { 1 }, Steps(NewPlayer(), 1, p => p.OnSlot1Pressed()));
            });
            With(Plugin.SkipEmpty, false, () =>
            {
                var player = NewPlayer();
                Empty(player.Gear[1]);
                // With skipping off, the wheel lands on the empty weapon 2.
                Assert.Equal(new[] { 2 }, Steps(player, 1, p => Wheel(p, 1f)));
            });
        }

        [Fact]
        public void LocksARunningSwitchAndNoScrollLeaveTheSlot()
        {
            var player = NewPlayer();
            // A zero scroll leaves the selection on slot 1.
            Wheel(player, 0f);
            Assert.Equal(1, player.SelectedGearSlot);

            // Putting any enumerator into the private switchSlotCoroutine field makes a switch
            // look in progress, and the wheel then leaves slot 1 alone.
            AccessTools.FieldRefAccess<Player, System.Collections.IEnumerator>("switchSlotCoroutine")(player) =
                Enumerable.Empty<int>().GetEnumerator();
            Wheel(player, 1f);
            Assert.Equal(1, player.SelectedGearSlot);

            player = NewPlayer();
            // A nonzero lock count blocks both the wheel and the Weapon 1 key.
            AccessTools.FieldRefAccess<Player, int>("_switchGearSlotLocks")(player) = 1;
            Wheel(player, 1f);
            player.OnSlot1Pressed();
            Assert.Equal(1, player.SelectedGearSlot);
        }

        [Fact]
        public void ModsTabShowsBothSettingsInEnglishAndJapaneseAndChangesThem()
        {
            var en = ModsMenu.Rows("en");
            Assert.Equal(new[] { "Heavy weapon in the weapon cycle", "Wheel skips weapons out of ammo" },
                         en.Select(r => r.Label));
            Assert.StartsWith("Put the stored heavy weapon into the weapon cycle", en[0].Description);
            var ja = ModsMenu.Rows("ja");
            Assert.Equal("ホイールで弾切れの武器を飛ばす", ja[1].Label);
            Assert.StartsWith("ホイールで切り替えるとき", ja[1].Description);

            // Turning off the first row's setting makes Weapon 1 stay on slot 1.
            With(en[0].Setting, false, () =>
                Assert.Equal(new[] { 1 }, Steps(NewPlayer(), 1, p => p.OnSlot1Pressed())));
        }

        [Fact]
        public void HotkeyReportNamesAMethodAnotherOwnerPatchesToo()
        {
            var other = new Harmony("tests.other");
            // A second Harmony owner puts a postfix on OnSlot1Pressed, so the report has a shared
            // method to name; OnSwitchSlot has no other owner and must not appear.
            other.Patch(AccessTools.Method(typeof(Player), "OnSlot1Pressed"),
                        postfix: new HarmonyMethod(typeof(PluginTests), nameof(NoOp)));
            try
            {
                string report = Capture(() => Hotkeys.ReportConflicts(Plugin));
                // The warning is logged under the MacaronCore source rather than the plugin's own
                // name.
                Assert.Contains("[Warning:MacaronCore] Player.OnSlot1Pressed is patched by", report);
                Assert.DoesNotContain("OnSwitchSlot", report);
            }
            finally { other.UnpatchAll("tests.other"); }
        }

        /// <summary>
        /// The body does nothing, since only the patch's presence on the method matters.
        /// </summary>
        private static void NoOp() { }
    }
}
