/*
 * Checks WeaponCycle's slot arithmetic without a player. Wheel maps the current slot, direction
 * and whether a heavy is stored to the next slot, optionally with a predicate that rejects slots.
 * Weapon1Key gives the Weapon 1 key's target.
 */
using MycopunkWeaponCycle;
using Xunit;

namespace Tests
{
    // `WeaponCycle`'s rules on their own.
    public class WeaponCycleTests
    {
        /// <summary>
        /// Slots 1, 2 and 6 form the cycle when a heavy is stored, otherwise only 1 and 2; from
        /// slot 3, outside it, forwards gives 1 and backwards 6.
        /// </summary>
        [Theory]
        [InlineData(1, true, true, 2)]
        [InlineData(1, false, true, 6)]
        [InlineData(2, true, true, 6)]
        [InlineData(2, false, true, 1)]
        [InlineData(6, true, true, 1)]
        [InlineData(6, false, true, 2)]
        [InlineData(1, false, false, 2)]
        [InlineData(2, true, false, 1)]
        [InlineData(6, true, false, 1)]
        [InlineData(6, false, false, 2)]
        [InlineData(3, true, true, 1)]
        [InlineData(3, false, true, 6)]
        public void Wheel(int current, bool forward, bool hasStored, int expected)
        {
            Assert.Equal(expected, WeaponCycle.Wheel(current, forward, hasStored));
        }

        [Theory]
        [InlineData(1, true, false, 6)]   // weapon 2 rejected: on to the heavy
        [InlineData(6, false, false, 1)]  // and back from it
        [InlineData(1, true, true, 1)]    // every other slot rejected: the hand stays
        [InlineData(3, false, true, 6)]   // from outside the cycle: the plain target
        public void WheelWithSkip(int current, bool forward, bool rejectAll, int expected)
        {
            // The predicate returns true for slots to skip: only slot 2 here, or every slot when
            // rejectAll is set.
            Assert.Equal(expected, WeaponCycle.Wheel(current, forward, true, s => rejectAll || s == 2));
        }

        /// <summary>
        /// From 2, the key goes on to 6 only when a heavy is stored, otherwise back to 1; from 6 it
        /// returns to 1.
        /// </summary>
        [Theory]
        [InlineData(1, true, 2)]
        [InlineData(2, true, 6)]
        [InlineData(2, false, 1)]
        [InlineData(6, true, 1)]
        public void Weapon1Key(int current, bool hasStored, int expected)
        {
            Assert.Equal(expected, WeaponCycle.Weapon1Key(current, hasStored));
        }
    }
}
