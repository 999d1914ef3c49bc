/*
 * Removes a key item from the inventory once every flag that marks its use has been set. Consume
 * asks GetConsumeFlagArray for the item's flag list and tests each flag with
 * BitCalculator.FlagCheck. Only when all of them pass does it walk the possession slots in
 * GManager.instance.m_GameData and reset each slot holding that item. Callers therefore set the
 * use flag first and call Consume afterwards; calling it earlier leaves the item in place.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// キーアイテム消滅イベント
	/// </summary>
	public static class ConsumeKeyItem
	{
        /// <summary>
        /// アイテム消耗
        /// </summary>
        /// <param name="itemName">アイテム名</param>
		public static void Consume(ItemName itemName)
        {
            //該当アイテムの消費条件が全て成立していたら該当所持品を消滅させる
            foreach (Flag itemFlag in GetConsumeFlagArray(itemName))
            {
                // A single unset flag ends the whole call, so the check is an AND over the list.
                // For example, 警察署カードキー with its elevator flag set but its weapons-room flag not
                // yet set is kept. An item with no case gets null, and foreach over null throws a
                // NullReferenceException, so only listed items may be passed.
                if(!BitCalculator.FlagCheck(itemFlag))
                {
                    // Returning here leaves every slot untouched, so nothing is removed partially.
                    return;
                }
            }

            //該当アイテムを探索
            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                // The loop does not break after a match, so every slot below
                // m_AvailableItemSlotNum holding the item is reset, duplicates included. Slots at
                // or past that count are never examined.
                if(GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == itemName)
                {
                    //見つけたら初期化
                    GManager.instance.m_GameData.m_ItemsInPossession[i].Init();
                }
            }
        }

        /// <summary>
        /// アイテムの消費条件取得
        /// </summary>
        /// <param name="itemName">アイテム名</param>
        /// <returns>消費条件のフラグ配列</returns>
		static Flag[] GetConsumeFlagArray(ItemName itemName)
        {
            // Each call builds a fresh array. Most items map to one flag. 検察庁取調室の鍵, 警察署カードキー and
            // 刑務所管理棟備品保管室の鍵 map to two, and both must be set before they disappear.
            switch (itemName)
            {
                /*交番1F*/
                case ItemName.交番1F備品保管室の鍵: return new Flag[] { Flag.交番1F備品保管室の鍵を開けた };


                /*法律事務所1F*/
                case ItemName.法律事務所1のブルーカードキー: return new Flag[] { Flag.法律事務所1ブルーカードキーを使用し3F執務室の鍵を開けた };

                /*法律事務所3F*/
                case ItemName.ライター: return new Flag[] { Flag.法律事務所3のギミック扉を解錠した };

                /*法律事務所6F*/
                case ItemName.法律事務所1のレッドカードキー: return new Flag[] { Flag.法律事務所1レッドカードキーを使用し6F所長室の鍵を開けた };
                // The red card key and the clock hand are separate cases, so each leaves the
                // inventory on its own flag regardless of the other.
                case ItemName.法律事務所1の時計短針: return new Flag[] { Flag.法律事務所1時計短針を6F所長室の置時計に取り付けた };


                /*弁護士会館前広場*/
                case ItemName.太陽のエンブレム: return new Flag[] { Flag.弁護士会館前広場にて太陽のエンブレムを填めた };
                // Each of the three glasses has its own flag, so placing the gold one removes only
                // the gold glasses.
                case ItemName.法律事務所2の金眼鏡: return new Flag[] { Flag.法律事務所2の金彫像に金眼鏡を掛けた };
                case ItemName.法律事務所2の銀眼鏡: return new Flag[] { Flag.法律事務所2の銀彫像に銀眼鏡を掛けた };
                case ItemName.法律事務所2の銅眼鏡: return new Flag[] { Flag.法律事務所2の銅彫像に銅眼鏡を掛けた };

                /*法律事務所4F*/
                case ItemName.牛の頭部: return new Flag[] { Flag.法律事務所4の牛の剥製に牛の頭部を取り付けた };
                // Neither case order nor the block comments affect matching; only the ItemName
                // label decides which flag list is returned.
                case ItemName.犬のメダル: return new Flag[] { Flag.法律事務所1の台座に犬のメダルを填めた };

                /*法律事務所3F*/
                case ItemName.法律事務所3の蝋燭: return new Flag[] { Flag.法律事務所3のギミック扉に蝋燭を設置した };

                /*法律事務所4F*/
                case ItemName.羊の頭部: return new Flag[] { Flag.法律事務所2の羊の剥製に羊の頭部を取り付けた };

                /*法律事務所1F*/
                case ItemName.羊のメダル: return new Flag[] { Flag.法律事務所1の台座に羊のメダルを填めた };
                // This valve handle is a distinct ItemName from 刑務所入浴棟バルブハンドル further down, so
                // each is consumed by its own flag.
                case ItemName.書棚のバルブハンドル: return new Flag[] { Flag.法律事務所1図書室の書棚にバルブハンドルを取り付けた };

                /*法律事務所3F*/
                case ItemName.虎の頭部: return new Flag[] { Flag.法律事務所3の虎の剥製に虎の頭部を取り付けた };

                /*法律事務所1F*/
                case ItemName.馬のメダル: return new Flag[] { Flag.法律事務所1の台座に馬のメダルを填めた };


                /*検察庁前広場*/
                case ItemName.弁護士会館前広場ゲートキー: return new Flag[] { Flag.弁護士会館前広場の鍵を開けた };

                /*検察庁7F*/
                case ItemName.検察庁カードキー: return new Flag[] { Flag.検察庁カードキーを使用しエレベーターを使用可能にした };

                /*検察庁7F,検察庁取調室2*/
                case ItemName.検察庁取調室の鍵: return new Flag[] { Flag.検察庁7F取調室1の鍵を開けた, Flag.検察庁7F取調室2の鍵を開けた };

                /*検察庁3F,検察庁証拠品保管室*/
                case ItemName.検察庁証拠品保管室の鍵: return new Flag[] { Flag.検察庁3F証拠品保管室の鍵を開けた };


                /*警察署1F門前*/
                case ItemName.警察署カードキー: return new Flag[] { Flag.警察署カードキーにより警察署エレベーターを使用可能にした, Flag.警察署カードキーにより警察署1F武器保管室の鍵を開けた };

                /*警察署B1F,警察署B1Fオフィス*/
                case ItemName.警察署B1Fオフィスキー: return new Flag[] { Flag.警察署B1Fオフィスの鍵を開けた };

                /*警察署B1F,警察署B1F金庫室*/
                case ItemName.警察署B1F金庫用ダイヤル: return new Flag[] { Flag.警察署B1F金庫用ダイヤルを警察署B1F金庫に取り付けた };

                /*警察署B1F,警察署B1F地下連絡通路奥*/
                case ItemName.警察署地下連絡の鍵: return new Flag[] { Flag.警察署地下連絡通路の鍵を開けた };

                /*警察署B1F,警察署裏門前*/
                case ItemName.警察署裏門の鍵: return new Flag[] { Flag.警察署裏門の鍵を開けた };


                /*刑務所管理棟1F*/
                case ItemName.刑務所管理棟モニター室の鍵: return new Flag[] { Flag.刑務所管理棟1Fモニター室の鍵を開けた };

                /*刑務所管理棟2F,刑務所管理棟2F備品保管室*/
                case ItemName.刑務所管理棟備品保管室の鍵: return new Flag[] { Flag.刑務所管理棟2F備品保管室1の鍵を開けた, Flag.刑務所管理棟2F備品保管室2の鍵を開けた };

                /*刑務所管理棟1F*/
                case ItemName.刑務所管理棟ヒューズ: return new Flag[] { Flag.刑務所管理棟にてヒューズを使用して収監エリアへの扉の鍵を開けた };

                /*刑務所管理棟B1F刑務所管理棟2F武器保管室前扉*/
                case ItemName.刑務所管理棟2F武器保管室入室用ドングルキー: return new Flag[] { Flag.刑務所管理棟2F武器保管室の鍵をドングルキーを使用して開けた };

                /*刑務所管理棟2F,刑務所管理棟2F所長室前*/
                case ItemName.刑務所管理棟2F所長室の像L: return new Flag[] { Flag.刑務所管理棟2F所長室前の台座Lに像Lを置いた };
                // Statues L and R are separate items with separate flags, so placing one statue
                // leaves the other in the inventory.
                case ItemName.刑務所管理棟2F所長室の像R: return new Flag[] { Flag.刑務所管理棟2F所長室前の台座Rに像Rを置いた };

                /*刑務所刑場1F*/
                case ItemName.刑務所刑場1F執行ボタン室の鍵: return new Flag[] { Flag.刑務所刑場1F執行ボタン室の鍵を開けた };

                /*刑務所管理棟1F*/
                case ItemName.金の剣: return new Flag[] { Flag.刑務所管理棟1Fエントランスホールにてゴールドメイデンに金の剣を刺した };
                // Each of the four swords is checked against its own flag, so they are consumed
                // one by one as each is inserted rather than all at once.
                case ItemName.銀の剣: return new Flag[] { Flag.刑務所管理棟1Fエントランスホールにてシルバーメイデンに銀の剣を刺した };
                case ItemName.銅の剣: return new Flag[] { Flag.刑務所管理棟1Fエントランスホールにてコッパーメイデンに銅の剣を刺した };
                case ItemName.青銅の剣: return new Flag[] { Flag.刑務所管理棟1Fエントランスホールにてブロンズメイデンに青銅の剣を刺した };

                /*刑務所運動場*/
                case ItemName.刑務所運動場の鍵: return new Flag[] { Flag.刑務所運動場の鍵を開けた };

                /*刑務所炊事棟冷凍室*/
                case ItemName.ドライバー: return new Flag[] { Flag.刑務所炊事棟冷凍室の装置の蓋を取り外した };

                /*刑務所入浴棟*/
                case ItemName.刑務所入浴棟バルブハンドル: return new Flag[] { Flag.刑務所入浴棟浴場のバルブハンドルを設置した };

                /*刑務所作業場外*/
                case ItemName.刑務所作業場の鍵: return new Flag[] { Flag.刑務所作業場の鍵を開けた };

                /*刑務所収容棟*/
                case ItemName.刑務所収容棟の鍵: return new Flag[] { Flag.刑務所収容棟の鍵を開けた };

                /*刑務所監視塔*/
                case ItemName.バッテリー: return new Flag[] { Flag.刑務所監視塔のエレベーターにバッテリーを設置した };

                /*刑務所管理棟1Fエントランスホール*/
                case ItemName.剣のエンブレム: return new Flag[] { Flag.弁護士会館前広場にて剣のエンブレムを填めた };


                /*裁判所地下所*/
                case ItemName.裁判所B1F留置エリアの鍵: return new Flag[] { Flag.裁判所B1F留置エリアの鍵を開けた };
                case ItemName.裁判所B1Fエレベーターキー: return new Flag[] { Flag.裁判所B1Fエレベーターキーを使用した };


                /*裁判所1F*/
                case ItemName.青の杯: return new Flag[] { Flag.裁判所1F西側法廷前の青天秤に青の杯を掛けた };
                case ItemName.裁判所1F図書室の鍵: return new Flag[] { Flag.裁判所1F図書室の鍵を開けた };
                // This dial and 弁護士会館6F備品保管室ギミックボックス用ダイヤル are different ItemName values with their
                // own cases, so using one never removes the other.
                case ItemName.裁判所1F資料室のギミックボックス用ダイヤル: return new Flag[] { Flag.裁判所1F資料室ギミックボックスにダイヤルを取り付けた };
                case ItemName.黄の杯: return new Flag[] { Flag.裁判所1F東側法廷前の黄天秤に黄の杯を掛けた };
                // Mirror fragments 1 to 3 each map to their own flag on the 1F gimmick door, so
                // each fragment leaves the inventory when it is fitted.
                case ItemName.鏡の欠片1: return new Flag[] { Flag.裁判所1Fギミック扉に鏡の欠片1を填めた };

                /*裁判所2F*/
                case ItemName.裁判所2F書記官長室の鍵: return new Flag[] { Flag.裁判所2F書記官長室の鍵を開けた };
                // The six coloured cups on 1F to 3F each pair with one scale flag, and none
                // depends on another cup's flag.
                case ItemName.赤の杯: return new Flag[] { Flag.裁判所2F西側法廷前の赤天秤に赤の杯を掛けた };
                case ItemName.裁判所2F裁判官室ギミックボックス用のパズルのピース: return new Flag[] { Flag.裁判所2F裁判官室のギミックボックスにパズルのピースを使用した };
                case ItemName.緑の杯: return new Flag[] { Flag.裁判所2F東側法廷前の緑天秤に緑の杯を掛けた };
                case ItemName.鏡の欠片2: return new Flag[] { Flag.裁判所1Fギミック扉に鏡の欠片2を填めた };


                /*裁判所3F*/
                case ItemName.裁判所3Fオフィスキー: return new Flag[] { Flag.裁判所3Fオフィスの鍵を開けた };
                // The automatic-door key and the card key on 3F are both tied to use flags, so
                // each vanishes as soon as its single use is recorded.
                case ItemName.裁判所3F自動ドアの鍵: return new Flag[] { Flag.裁判所3F自動ドアの鍵を使用した };
                case ItemName.裁判所カードキー: return new Flag[] { Flag.裁判所3Fにてカードキーを使用した };
                case ItemName.白の杯: return new Flag[] { Flag.裁判所3F東側法廷前の白天秤に白の杯を掛けた };
                case ItemName.裁判所3Fギミックボックス用ヒューズ: return new Flag[] { Flag.裁判所3F所長室前のギミックボックスにヒューズを使用した };
                case ItemName.黒の杯: return new Flag[] { Flag.裁判所3F西側法廷前の黒天秤に黒の杯を掛けた };
                case ItemName.鏡の欠片3: return new Flag[] { Flag.裁判所1Fギミック扉に鏡の欠片3を填めた };

                /*弁護士会館前広場*/
                case ItemName.天秤のエンブレム: return new Flag[] { Flag.弁護士会館前広場にて天秤のエンブレムを填めた };


                /*弁護士会館1F*/
                case ItemName.向日葵の小クレスト1: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト1を填めた };
                case ItemName.弁護士会館1F東側通路の鍵: return new Flag[] { Flag.弁護士会館1F東側通路の鍵を開けた };
                // Small crests 1 to 8 each have a dedicated pedestal flag, so the crests are
                // removed one at a time as they are set, wherever their case sits in the list.
                case ItemName.向日葵の小クレスト2: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト2を填めた };
                case ItemName.向日葵の小クレスト3: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト3を填めた };

                /*弁護士会館2F大講堂*/
                case ItemName.弁護士会館2F大講堂の鍵: return new Flag[] { Flag.弁護士会館2F大講堂の鍵を開けた };

                /*弁護士会館1F*/
                case ItemName.向日葵の小クレスト4: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト4を填めた };
                case ItemName.向日葵の小クレスト5: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト5を填めた };

                /*弁護士会館6F*/
                case ItemName.弁護士会館6F理事長室の鍵: return new Flag[] { Flag.弁護士会館6F理事長室の鍵を開けた };

                /*弁護士会館1F*/

                case ItemName.向日葵の大クレスト: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の大クレストを填めた };

                /*弁護士会館6F備品保管室*/
                case ItemName.弁護士会館6F備品保管室ギミックボックス用ダイヤル: return new Flag[] { Flag.弁護士会館6F備品保管室のギミックボックスにダイヤルを取り付けた };
                case ItemName.向日葵の小クレスト6: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト6を填めた };
                case ItemName.向日葵の小クレスト7: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト7を填めた };
                
                /*弁護士会館7F*/
                case ItemName.向日葵の絵画: return new Flag[] { Flag.弁護士会館7F図書室の壁に絵画を掛けた };
                case ItemName.向日葵の小クレスト8: return new Flag[] { Flag.弁護士会館1Fの台座に太陽の小クレスト8を填めた };

                // Any ItemName without a case above gets null, which Consume cannot iterate.
                default:return null;
            }
        }
	}
}
