// Stand-in for the game Mycopunk: its mod marker and the player's gear slots, plain and immediate
// (the real game stows and draws weapons over time).
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;

[AttributeUsage(AttributeTargets.Class)]
public class MycoModAttribute : Attribute
{
    public MycoModAttribute(string name = null, ModFlags flags = ModFlags.None) => Flags = flags;

    public ModFlags Flags { get; }
}

[Flags]
public enum ModFlags { None = 0, LocalizedContent = 1 }

namespace Pigeon.Movement
{
    public interface IGear { }

    public class Gun : IGear
    {
        public int Magazine { get; set; } = 30;
        public int Reserve { get; set; } = 90;
        public bool CanFireWithoutAmmo { get; set; }
        public bool IsMagazineAndReserveEmpty => Magazine == 0 && Reserve == 0;
    }

    public class Player
    {
        // Slot id = index + 1; slot 6 holds the stored heavy weapon.
        public IGear[] Gear { get; } = new IGear[6];
        public int SelectedGearSlot { get; private set; } = 1;

#pragma warning disable CS0169, CS0649   // set by the game's stowing and drawing, which is not rebuilt
        private int _switchGearSlotLocks;
        private IEnumerator switchSlotCoroutine;
#pragma warning restore CS0169, CS0649

        public bool IsGearStored() => Gear[5] != null;

        private void SwapToSlot(int slot, IGear gearToHold, bool unequipNow, float stowDuration) =>
            SelectedGearSlot = slot;

        // The stock wheel: any scroll switches between weapon 1 and weapon 2.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSwitchSlot(InputAction.CallbackContext context)
        {
            if (_switchGearSlotLocks > 0 || context.ReadValue<float>() == 0f) return;
            SwapToSlot(SelectedGearSlot == 1 ? 2 : 1, null, false, 0.1f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSlot1Pressed()
        {
            if (_switchGearSlotLocks > 0) return;
            SwapToSlot(1, null, false, 0.1f);
        }
    }
}
