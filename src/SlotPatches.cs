using System;
using System.Collections;
using HarmonyLib;
using Pigeon.Movement;
using UnityEngine;
using UnityEngine.InputSystem;

namespace MycopunkWeaponCycle
{
    // Changes what the weapon-1 key and the weapon-switch wheel do.
    //
    // With the mod: the wheel goes weapon 1 -> weapon 2 -> heavy forwards, heavy -> weapon 2 ->
    // weapon 1 back; each weapon-1 key press does the same forwards. Weapon 2 key is unchanged.
    //
    // The reshuffled wheel can also skip weapons with an empty magazine and reserve (see below).
    //
    // The mod places the chosen weapon into a slot by calling the stock slot-switch
    // (`Player.SwapToSlot`) with the destination.
    internal static class SlotPatches
    {
        // Stow duration handed to `SwapToSlot`.
        private const float StowDuration = 0.102f;

        public static void Install(Harmony harmony)
        {
            var swap = AccessTools.Method(typeof(Player), "SwapToSlot",
                new[] { typeof(int), typeof(IGear), typeof(bool), typeof(float) });
            var wheel = AccessTools.Method(typeof(Player), "OnSwitchSlot");
            var key = AccessTools.Method(typeof(Player), "OnSlot1Pressed");
            if (swap == null || wheel == null || key == null)
            {
                Plugin.Log.LogWarning("Player.SwapToSlot / OnSwitchSlot / OnSlot1Pressed not found;" +
                    " weapon cycle is off.");
                return;
            }
            _swap = AccessTools.MethodDelegate<SwapToSlotFn>(swap);

            // Whether the wheel may land on a weapon (see `SkipEmpty`). `CanFireWithoutAmmo` weapons
            // are never skipped.
            var empty = AccessTools.PropertyGetter(typeof(Gun), "IsMagazineAndReserveEmpty");
            var fires = AccessTools.PropertyGetter(typeof(Gun), "CanFireWithoutAmmo");
            if (empty != null && fires != null)
            {
                _isEmpty = AccessTools.MethodDelegate<Func<Gun, bool>>(empty);
                _canFireWithoutAmmo = AccessTools.MethodDelegate<Func<Gun, bool>>(fires);
            }
            else
            {
                Plugin.Log.LogWarning("Gun.IsMagazineAndReserveEmpty / CanFireWithoutAmmo not" +
                    " found; the wheel does not skip empty weapons.");
            }

            harmony.Patch(wheel, prefix: new HarmonyMethod(typeof(SlotPatches), nameof(Wheel_Prefix)));
            // `OnSwitchSlot` is the wheel only, so the weapon-1 key gets its own patch.
            harmony.Patch(key, prefix: new HarmonyMethod(typeof(SlotPatches), nameof(Weapon1_Prefix)));
        }

        // `OnSwitchSlot` (scroll wheel): get the new slot from `WeaponCycle` and place the
        // destination with `SwapToSlot`, as the stock slot switch does. If the slot switch cannot
        // complete (locks, or one already running) this does nothing, like the stock slot switch.
        // On any error the stock method runs instead.
        private static bool Wheel_Prefix(Player __instance, InputAction.CallbackContext context)
        {
            if (!Plugin.Enabled.Value) return true;
            try
            {
                if (Locks(__instance) > 0 || Switching(__instance) != null) return false;
                float raw = context.ReadValue<float>();
                if (raw == 0f) return false;   // no direction, and so no weapon to move to
                int target = Plugin.SkipEmpty.Value
                    ? WeaponCycle.Wheel(__instance.SelectedGearSlot, raw > 0f, __instance.IsGearStored(),
                                        s => IsOutOfAmmo(__instance, s))
                    : WeaponCycle.Wheel(__instance.SelectedGearSlot, raw > 0f, __instance.IsGearStored());
                if (target != __instance.SelectedGearSlot)
                    _swap(__instance, target, null, false, StowDuration);
                return false;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Weapon cycle (wheel) failed; using the game's: " + e);
                return true;
            }
        }

        // A weapon the wheel should skip: nothing left in the magazine or the reserve on a weapon
        // that cannot fire without ammo. Weapons that fire without ammo, and other gear, are never
        // skipped. Looks the weapon up from the `Gear` array, which is still the pre-swap layout in
        // this prefix.
        private static bool IsOutOfAmmo(Player player, int slot)
        {
            var gear = player.Gear;
            var gun = (gear != null && slot >= 1 && slot <= gear.Length) ? gear[slot - 1] as Gun : null;
            return gun != null && !CanFireWithoutAmmo(gun) && IsEmpty(gun);
        }

        private static bool IsEmpty(Gun gun) => _isEmpty != null && _isEmpty(gun);
        private static bool CanFireWithoutAmmo(Gun gun) => _canFireWithoutAmmo != null && _canFireWithoutAmmo(gun);

        // `OnSlot1Pressed`: weapon 1 -> weapon 2 -> stored heavy (if any) -> weapon 1, the same
        // order as the wheel forwards.
        private static bool Weapon1_Prefix(Player __instance)
        {
            if (!Plugin.Enabled.Value) return true;
            try
            {
                if (Locks(__instance) > 0) return false;
                int target = WeaponCycle.Weapon1Key(__instance.SelectedGearSlot, __instance.IsGearStored());
                _swap(__instance, target, null, false, StowDuration);
                return false;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Weapon cycle (weapon 1 key) failed; using the game's: " + e);
                return true;
            }
        }

        // Read for the gating checks, which the mod keeps.
        private static readonly AccessTools.FieldRef<Player, int> Locks =
            AccessTools.FieldRefAccess<Player, int>("_switchGearSlotLocks");
        private static readonly AccessTools.FieldRef<Player, IEnumerator> Switching =
            AccessTools.FieldRefAccess<Player, IEnumerator>("switchSlotCoroutine");
        private delegate void SwapToSlotFn(Player player, int slot, IGear gearToHold,
                                           bool unequipNow, float stowDuration);

        // `Player.SwapToSlot`, bypassing visibility (it is private).
        private static SwapToSlotFn _swap;

        // The gun-side checks for the wheel's empty-weapon skip; null if the game's members are not
        // found, which means no skip, not a failed patch.
        private static Func<Gun, bool> _isEmpty;
        private static Func<Gun, bool> _canFireWithoutAmmo;
    }
}
