// Stand-in for MacaronCore (doku_macaron.mycopunk.macaroncore), the shared library the plugin needs:
// the MODS tab, its English/日本語 labels and the hotkey report.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;

namespace MycopunkShared
{
    // A setting's label for the MODS tab, from a table of language -> key -> text.
    public class ModsMenuTag
    {
        private readonly string _key;
        private readonly Dictionary<string, Dictionary<string, string>> _names;
        private readonly Dictionary<string, Dictionary<string, string>> _descriptions;

        private ModsMenuTag(string key, Dictionary<string, Dictionary<string, string>> names,
                            Dictionary<string, Dictionary<string, string>> descriptions)
        {
            _key = key;
            _names = names;
            _descriptions = descriptions;
        }

        public static object[] Label(string key, Dictionary<string, Dictionary<string, string>> names,
                                     Dictionary<string, Dictionary<string, string>> descriptions) =>
            new object[] { new ModsMenuTag(key, names, descriptions) };

        // The name in `language`, else the English one.
        public string Name(string language) => Text(_names, language) ?? Text(_names, "en");

        // The description in `language`; null where the table has none.
        public string Description(string language) => Text(_descriptions, language);

        private string Text(Dictionary<string, Dictionary<string, string>> table, string language) =>
            table.TryGetValue(language, out var texts) && texts.TryGetValue(_key, out var text) ? text : null;
    }

    public static class ModsMenu
    {
        private static readonly List<BaseUnityPlugin> Installed = new List<BaseUnityPlugin>();

        public static void Install(Harmony harmony, BaseUnityPlugin plugin)
        {
            if (!Installed.Contains(plugin)) Installed.Add(plugin);
        }

        // What the tab shows in `language`: a row per setting of each installed plugin, in bind order.
        public static List<(string Label, string Description, ConfigEntryBase Setting)> Rows(string language)
        {
            var rows = new List<(string, string, ConfigEntryBase)>();
            foreach (var plugin in Installed)
            {
                var mod = plugin.GetType().GetCustomAttribute<MycoModAttribute>();
                bool localized = mod != null && mod.Flags.HasFlag(ModFlags.LocalizedContent);
                foreach (var entry in plugin.Config.Entries)
                {
                    var tag = localized ? entry.Description.Tags.OfType<ModsMenuTag>().FirstOrDefault() : null;
                    rows.Add((tag?.Name(language) ?? entry.Key,
                              tag?.Description(language) ?? entry.Description.Description, entry));
                }
            }
            return rows;
        }
    }

    public static class Hotkeys
    {
        private static readonly ManualLogSource Log = new ManualLogSource("MacaronCore");

        // Warns of each method that the plugin patches and another Harmony owner patches too:
        // both then act on the same key.
        public static void ReportConflicts(BaseUnityPlugin plugin)
        {
            string id = plugin.GetType().GetCustomAttribute<BepInPlugin>().GUID;
            foreach (var method in Harmony.GetAllPatchedMethods())
            {
                var owners = Harmony.GetPatchInfo(method).Owners;
                if (owners.Contains(id) && owners.Count > 1)
                    Log.LogWarning($"{method.DeclaringType.Name}.{method.Name} is patched by " +
                                   $"{string.Join(", ", owners)}; both act on the same key.");
            }
        }
    }
}
