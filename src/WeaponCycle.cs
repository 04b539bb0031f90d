using System;

namespace MycopunkWeaponCycle
{
    // The reshuffled weapon-switch order, separated from Unity so it can be tested in isolation.
    internal static class WeaponCycle
    {
        // Gear slot id of a weapon (`Player.Gear` index + 1) and of the stored slot.
        public const int Weapon1 = 1;
        public const int Weapon2 = 2;
        public const int Stored = 6;

        // The mod's scroll wheel. `current` is where the hand is now; `hasStored` says whether the
        // stored slot holds a weapon, so the cycle only includes it when there is one.
        public static int Wheel(int current, bool forward, bool hasStored)
        {
            int last = hasStored ? Stored : Weapon2;
            switch (current)
            {
                case Weapon1: return forward ? Weapon2 : last;
                case Weapon2: return forward ? hasStored ? Stored : Weapon1
                                             : Weapon1;
                case Stored:
                    if (hasStored) return forward ? Weapon1 : Weapon2;
                    break;   // nothing stored: fall through to the default below
            }

            // Anywhere else: forward goes to weapon 1, back to the stored slot if there is one,
            // else weapon 2.
            return forward ? Weapon1 : last;
        }

        // `Wheel`, but passing over slots that `skip` rejects, going on in the same direction.
        public static int Wheel(int current, bool forward, bool hasStored,
                                Func<int, bool> skip)
        {
            int plain = Wheel(current, forward, hasStored);

            int step = plain;
            for (int tries = 0; tries < 3; tries++)
            {
                // `current` itself is never a target.
                if (step != current && !skip(step)) return step;
                step = Wheel(step, forward, hasStored);
            }

            // Every other slot is rejected: stay where the hand is if that is a slot in the cycle,
            // else take the plain target.
            return current == Weapon1 || current == Weapon2 || (current == Stored && hasStored)
                ? current : plain;
        }

        // The weapon 1 key: weapon 1 -> weapon 2 -> stored slot (if it holds a weapon) -> weapon 1.
        public static int Weapon1Key(int current, bool hasStored)
        {
            switch (current)
            {
                case Weapon2: return hasStored ? Stored : Weapon1;
                case Weapon1: return Weapon2;
                default: return Weapon1;
            }
        }
    }
}
