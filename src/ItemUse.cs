/*
 * Applies the effect of using an inventory item: healing, raising max HP, clearing a status
 * ailment, or using a key on a nearby target. Each effect except the key spends one unit through
 * Consume, calls Init on the data when Consume returns true, and then refreshes the given slot.
 * Recovery and Augmentation are coroutines that animate HP values over one second of unscaled
 * time, so they keep running while the game's time scale is paused. Both write the shared HP
 * values on GManager and redraw the gauge every frame. UseKey finds the closest key target within
 * range and offers the item to each of that target's UseKeyItem entries.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class ItemUse
    {
        /// <summary>
        /// Heals by a per-item fraction of the current max HP, capped at that max. For example,
        /// with HP 40, max 100 and a ratio of 0.3, the goal is 70. The item is spent before the
        /// animation starts.
        /// </summary>
        public static IEnumerator Recovery(ItemVariableData itemData, ItemSlot itemSlot, HpGauge hpGauge)
        {
            //SEを鳴らす
            SoundManager.instance.PlaySE(SE.体力回復);

            //回復後のHP
            float start = (int)GManager.instance.m_GameData.m_CurHp;
            float goal = start + (int)(GManager.instance.m_GameData.m_CurMaxHp * ItemInformation.GetRecoveryRatio(itemData.m_ItemName));

            //実際に適用されるhpは、スクリプタブルオブジェクトMaxHpDataは変わらず、GManagerのほうのcurMaxHpを変動させることで実現する
            if (goal > GManager.instance.m_GameData.m_CurMaxHp)
            {
                goal = GManager.instance.m_GameData.m_CurMaxHp;
            }

            //数値を1減らして、0になってたら消し去る
            if (itemData.Consume(1))
            {
                itemData.Init();
            }

            //インベントリは更新がかかる
            itemSlot.Update(true, itemData);

            //HP表示
            float elapsedTime = 0;
            // Mathf.Lerp clamps t to the range 0 to 1, so when elapsedTime passes 1 on the last
            // frame it cannot overshoot goal. Halfway through, a heal from 40 to 70 shows 55.
            while (elapsedTime < 1)
            {
                elapsedTime += Time.unscaledDeltaTime;
                GManager.instance.m_GameData.m_CurHp = (int)Mathf.Lerp(start, goal, elapsedTime);
                hpGauge.Update();
                // The heartbeat sound is stopped on every frame of the heal.
                PlayerDamageReceiver.instance.StopHeartBeatsSE();
                yield return null;
            }

            // Setting goal exactly here covers any shortfall left by the int truncation inside the
            // loop.
            GManager.instance.m_GameData.m_CurHp = goal;
            hpGauge.Update();
        }

        /// <summary>
        /// Raises max HP by a per-item amount, capped at 1000; for example, 950 plus 100 gives
        /// 1000. Only the maximum changes here, and current HP is left as it is.
        /// </summary>
        public static IEnumerator Augmentation(ItemVariableData itemData, ItemSlot itemSlot, HpGauge hpGauge)
        {
            //SEを鳴らす
            SoundManager.instance.PlaySE(SE.体力増強);

            //増強後のMAXHP
            float start = GManager.instance.m_GameData.m_CurMaxHp;
            float goal = GManager.instance.m_GameData.m_CurMaxHp + ItemInformation.GetAugmentationAmount(itemData.m_ItemName);

            if(goal > 1000)
            {
                goal = 1000; //上限はここで規定
            }

            //数値を1減らして0になったらアイテムを削除
            if (itemData.Consume(1))
            {
                itemData.Init();
            }

            //インベントリ更新
            itemSlot.Update(true, itemData);

            //HP表示
            float elapsedTime = 0;
            while (elapsedTime < 1)
            {
                elapsedTime += Time.unscaledDeltaTime;
                GManager.instance.m_GameData.m_CurMaxHp = (int)Mathf.Lerp(start, goal, elapsedTime);
                hpGauge.Update();
                // This plays the heartbeat sound each frame, where Recovery stops it.
                PlayerDamageReceiver.instance.PlayHeartBeatsSE();
                yield return null;
            }

            GManager.instance.m_GameData.m_CurMaxHp = (int)goal;
            hpGauge.Update();

            //最大HPに関する実績解除処理
            AchievementManager.ReleaseHpAchievement();
        }

        /// <summary>
        /// The ailment type is read before the data is consumed. Each branch clears both the
        /// ailment flag in the game data and its screen effect.
        /// </summary>
        public static void UseHealthItem(ItemVariableData itemData, ItemSlot itemSlot)
        {
            //持ってるアイテムがどんな状態異常を治すか取得する
            ItemInformation.HealthItemType healthItemType = ItemInformation.GetHealthItemType(itemData.m_ItemName);

            //数値を1減らして0になったらアイテムを削除
            if (itemData.Consume(1))
            {
                itemData.Init();
            }

            //インベントリ更新
            itemSlot.Update(true, itemData);


            //状態異常フラグを変更する
            if (healthItemType == ItemInformation.HealthItemType.解毒)
            {
                GManager.instance.m_GameData.m_Poison = false;
                PostProcessManager.instance.Poison(false);
            }
            else if (healthItemType == ItemInformation.HealthItemType.止血)
            {
                GManager.instance.m_GameData.m_Bleed = false;
                PostProcessManager.instance.Bleed(false);
            }
            else if (healthItemType == ItemInformation.HealthItemType.治癒)
            {
                GManager.instance.m_GameData.m_Weaken = false;
                PostProcessManager.instance.Weaken(false);
            }
        }

        /// <summary>
        /// The slot is refreshed after each accepted use. The not-usable message shows when no
        /// target is in range or when no entry accepts the item. The item is not consumed in this
        /// method.
        /// </summary>
        public static IEnumerator UseKey(ItemVariableData itemData, ItemSlot itemSlot)
        {
            //近いUseKeyItemを実行する
            if (GetNearestItemUseTarget(out UseKeyItem[] targetArray))
            {
                //何も使用対象が見つからなかった場合を検知するためのフラグ
                bool useNoExecute = false; //使用対象が1つでもあった場合はtrueになる

                //使用
                for(int i = 0; i < targetArray.Length; ++i)
                {
                    if(targetArray[i].Use(itemData.m_ItemName)) //アイテム名が合致するかどうか
                    {
                        //1つでも合致したらflagをtrue
                        itemSlot.Update(true, itemData);
                        useNoExecute = true;
                    }
                }

                //使用需要がなかったとき
                if (!useNoExecute)
                {
                    GameMessageManager.instance.Display(GameMessage.使用不可, true);
                }

                yield return null;
            }
            else
            {
                GameMessageManager.instance.Display(GameMessage.使用不可, true);
            }
        }

        /// <summary>
        /// Compares squared distances, so the starting value of 100 admits only targets nearer than
        /// 10 units, and the final check narrows this to 5 units, or 25 squared. For example, a
        /// target 4 units away gives 16, which is under 25, so its UseKeyItem array is returned.
        /// With no targets, minDistance stays at 100 and the method returns false before the index
        /// -1 is ever used.
        /// </summary>
        static bool GetNearestItemUseTarget(out UseKeyItem[] targetArray)
        {
            //プレイヤーの座標
            Vector3 playerTraPos = PlayerManager.instance.transform.position;

            //配列の中から現在のプレイヤーの座標に最も近い対象がある配列の添字を取得するためのもの
            float minDistance = 100; //もし数値が入っていなかったら使用不可

            //最も近い対象がある配列の添字値
            int minIndex = -1; //もし数値が入っていなかったら使用不可

            //全オブジェクトでプレイヤーとの最短距離を探す
            for (int i = 0; i < KeyItemTargetContainer.instance.m_DataArray.Length; ++i)
            {
                //比較
                float distance = Vector3.SqrMagnitude(playerTraPos - KeyItemTargetContainer.instance.m_DataArray[i].m_Obj.transform.position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    minIndex = i;
                }
            }

            //一定以上離れていたら無視する
            const float USABLE_RANGE = 5f;
            const float USABLE_RANGE_SQR = USABLE_RANGE * USABLE_RANGE;
            if (minDistance < USABLE_RANGE_SQR)
            {
                targetArray = KeyItemTargetContainer.instance.m_DataArray[minIndex].m_UseKeyItemArray;
                return true;
            }
            else
            {
                targetArray = null;
                return false;
            }
        }
    }
}
