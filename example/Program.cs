// The host's part: loads the plugin as BepInEx and Unity do, then hands a player's input, typed one
// command a line, to the game stand-in.
using System;
using System.Reflection;
using MycopunkShared;
using MycopunkWeaponCycle;
using Pigeon.Movement;
using UnityEngine.InputSystem;

namespace Example
{
    internal static class Program
    {
        private const string Help =
            "commands: wheel X (1 forwards, -1 back, 0 none) | key1 | empty N | heavy | tab LANG | toggle N";

        private static void Main()
        {
            var plugin = new Plugin();
            // Awake is non-public, so reflection runs it once on this instance before any input is
            // read, just as the loader would before the game's first frame.
            typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

            var player = new Player();
            // Indices 0, 1 and 5 are slots 1, 2 and 6 as printed below; index 5 holds the stored
            // heavy that the wheel can reach.
            player.Gear[0] = new Gun();
            player.Gear[1] = new Gun();
            player.Gear[5] = new Gun();

            string line;
            // Reads until end of input; every line, even a bad one, ends with the current slot
            // printed.
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string command = words.Length > 0 ? words[0] : "";
                string arg = words.Length > 1 ? words[1] : "";
                // A missing or non-numeric argument leaves n at 0, which every range check below
                // rejects.
                int.TryParse(arg, out int n);

                // A wheel whose amount does not parse falls through every later branch to the help
                // text.
                if (command == "wheel" && float.TryParse(arg, out float scroll))
                    player.OnSwitchSlot(new InputAction.CallbackContext(scroll));
                else if (command == "key1")
                    player.OnSlot1Pressed();
                else if (command == "empty" && n >= 1 && n <= player.Gear.Length && player.Gear[n - 1] is Gun gun)
                    gun.Magazine = gun.Reserve = 0;
                else if (command == "empty")
                    Console.WriteLine("slot " + arg + " holds no gun");
                else if (command == "heavy")
                    player.Gear[5] = player.Gear[5] == null ? new Gun() : null;
                else if (command == "tab" && arg != "")
                {
                    var rows = ModsMenu.Rows(arg);
                    for (int i = 0; i < rows.Count; i++)
                        Console.WriteLine($"{i + 1}. [{rows[i].Setting.BoxedValue}] {rows[i].Label}: {rows[i].Description}");
                }
                else if (command == "toggle")
                {
                    // Row numbers are one-based, matching the tab listing; the setting's boxed
                    // bool is read, negated and written back.
                    var rows = ModsMenu.Rows("en");
                    if (n >= 1 && n <= rows.Count)
                        rows[n - 1].Setting.BoxedValue = !(bool)rows[n - 1].Setting.BoxedValue;
                    else
                        Console.WriteLine("no row " + arg);
                }
                else
                    Console.WriteLine(Help);
                Console.WriteLine("slot " + player.SelectedGearSlot);
            }
        }
    }
}
