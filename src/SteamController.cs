/*
 * Unlocks Steam achievements through Steamworks.NET. SetAchievement is compiled into callers only
 * when STEAMVER is defined. It does nothing unless SteamManager reports Steam as initialized and
 * the current-stats request is accepted; it then sets the achievement by its API name and stores
 * the stats. GetApiName maps each value of the game's Achievement enum to the API name string used
 * on Steam.
 */
using System.Diagnostics;
using Steamworks;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Steamに対するアクションを管理するクラス
    /// </summary>
    public class SteamController : MonoBehaviour
    {
        /// <summary>
        /// 実績を解除するメソッド
        /// </summary>
        /// <param name="achievement"> 解除する実績名 </param>
        [Conditional("STEAMVER")]
        public static void SetAchievement(Achievement achievement)
        {
            // Without an initialized Steam client the call returns quietly and the achievement is
            // not recorded.
            if (SteamManager.Initialized)
            {
                // The unlock is attempted only when RequestCurrentStats returns true.
                if (SteamUserStats.RequestCurrentStats())
                {
                    // The string must equal the achievement's API name configured for the app on
                    // Steam, or nothing is unlocked.
                    SteamUserStats.SetAchievement(GetApiName(achievement));
                    // StoreStats sends the changed achievement state to Steam; setting alone only
                    // changes the local copy.
                    SteamUserStats.StoreStats();
                }
            }
        }

        /// <summary>
        /// API名を返すメソッド
        /// </summary>
        /// <param name="achievement"> 該当実績名 </param>
        private static string GetApiName(Achievement achievement)
        {
            // Enum values with no entry fall to the discard arm and yield null.
            string achievement_api = achievement switch
            {
                Achievement.ゲーム初起動 => "FirstStart",
                Achievement.総プレイ時間5時間 => "TotalPlayTimeOver5H",
                Achievement.総プレイ時間10時間 => "TotalPlayTimeOver10H",
                Achievement.異界に迷い込んだ => "HelloWorld",
                Achievement.番人達との邂逅 => "EncounterWith3Guardians",
                Achievement.収監 => "Repent",
                Achievement.正義の終わり => "DefeatExecutioner",
                Achievement.内なる真実 => "JudgmentTime",
                Achievement.此処は居場所ではなかっただけだ => "DefeatJudge",
                Achievement.偽りの夢が終わる場所 => "EndOfDream",
                Achievement.守るのは俺の役割じゃない => "DefeatGuardian",
                Achievement.偽りの夢は醒めた => "Awakening",
                Achievement.イージーモードクリア => "EasyModeClear",
                Achievement.ノーマルモードクリア => "NormalModeClear",
                Achievement.ハードモードクリア => "HardModeClear",
                Achievement.最高難易度クリア => "NightmareModeClear",
                Achievement.初クリア => "ClearOnce",
                Achievement.クリア3周 => "ClearThreeTimes",
                Achievement.クリア5周 => "ClearFiveTimes",
                Achievement.クリア5時間以内 => "ClearUnder5H",
                Achievement.クリア3時間以内 => "ClearUnder3H",
                Achievement.クリア1時間30分以内 => "ClearUnder1H",
                Achievement.セーブ回数10回以内 => "ClearUnder10Saves",
                Achievement.セーブ回数5回以内 => "ClearUnder5Saves",
                Achievement.ノーセーブクリア => "ClearNoSave",
                Achievement.ハンドガン最大強化 => "HandgunMaximumReinforcement",
                Achievement.ショットガン最大強化 => "ShotgunMaximumReinforcement",
                Achievement.サブマシンガン最大強化 => "SubmachineGunMaximumReinforcement",
                Achievement.ライフル最大強化 => "RifleMaximumReinforcement",
                Achievement.マグナム最大強化 => "MagnumMaximumReinforcement",
                Achievement.カルマ10万 => "KarmaOver100000",
                Achievement.カルマ100万 => "KarmaOver1000000",
                Achievement.最大HP強化完了 => "HpMaximumReinforcement",
                Achievement.アイテムスロット最大拡張 => "ItemSlotMaximumExpansion",
                Achievement.敵撃破数100 => "DefeatOver100Enemies",
                Achievement.敵撃破数500 => "DefeatOver500Enemies",
                _ => null,
            };

            return achievement_api;
        }
    }
}
