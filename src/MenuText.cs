using System.Collections.Generic;
using MycopunkShared;

namespace MycopunkWeaponCycle
{
    // The MODS-tab strings, in the shared English/日本語 table format.
    internal static class MenuText
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Names =
            new Dictionary<string, Dictionary<string, string>>
            {
                ["en"] = new Dictionary<string, string>
                {
                    ["cycle.heavy"]      = "Heavy weapon in the weapon cycle",
                    ["cycle.skip_empty"] = "Wheel skips weapons out of ammo",
                },
                ["ja"] = new Dictionary<string, string>
                {
                    ["cycle.heavy"]      = "武器の切り替えにヘビー武器を含める",
                    ["cycle.skip_empty"] = "ホイールで弾切れの武器を飛ばす",
                },
            };

        private static readonly Dictionary<string, Dictionary<string, string>> Descriptions =
            new Dictionary<string, Dictionary<string, string>>
            {
                ["ja"] = new Dictionary<string, string>
                {
                    ["cycle.heavy"] =
                        "しまってあるヘビー武器を武器の切り替えに入れます。ホイールは"
                        + " 武器 1 → 武器 2 → ヘビー の順に回り、武器 1 キーも同じ順に切り替えます。"
                        + "武器 2 キーはそのままです。変更はすぐに反映されます。",
                    ["cycle.skip_empty"] =
                        "ホイールで切り替えるとき、弾倉と予備の弾がどちらも 0 の武器を飛ばします。"
                        + "弾が無くても撃てる武器は飛ばしません。"
                        + "ほかの武器が全部弾切れのときは、切り替えずに今の武器のままにします。"
                        + "武器のキーはそのままです。変更はすぐに反映されます。",
                },
            };

        public static object[] Label(string key) =>
            ModsMenuTag.Label(key, Names, Descriptions);
    }
}
