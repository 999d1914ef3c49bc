/*
 * An automatic-fire GunController. While the weapon is held and Attack is held down, a new shot
 * starts each time the animator is not in the attack clip. So the fire rate is set by the attack
 * clip's length and the Speed parameter, which is given m_Spd. Each shot fires a hitscan ray from
 * the mouse position through the player camera, reacts according to the root tag of what it hit,
 * ejects a cartridge, consumes one round and refreshes the HUD panel. Hold, Reload and
 * ShortcutHold wrap the base versions with sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    public class SubmachineGunController : GunController
    {
        /// <summary>
        /// The hold sound plays after base.Hold whenever the button was pressed outside
        /// SceneName.駅_通常世界.
        /// </summary>
        public override void Hold()
        {
            if (GManager.instance.m_GameData.m_CurScene == SceneName.駅_通常世界) return;
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame()) return;

            base.Hold();

            SoundManager.instance.PlaySE(SE.サブマシンガンを構える);
        }

        /// <summary>
        /// Uses IsPressed rather than a per-frame press, so holding the button keeps firing. With
        /// an empty magazine, the first frame switches to the empty clip and plays the out-of-ammo
        /// sound. After that, the clip and sound are restarted only when normalizedTime reaches 1,
        /// so the click repeats once per empty-clip length while the button stays down.
        /// </summary>
        public override void Attack()
        {
            if (!m_Hold) return;
            // 攻撃できない時は抜ける
            if (!InputManager.instance.m_InputAction.Game.Attack.IsPressed()) return;

            // 現在のアニメーションを取得
            var animInfo = m_Anim.GetCurrentAnimatorStateInfo(0);
            // 現在の残弾取得
            var currentCapacity = GManager.instance.m_GameData.m_CurWeapon.GetCurrentCapacity();

            // 残弾がないとき
            if (currentCapacity <= 0)
            {
                // 現在のクリップ名が、空クリップではないとき
                if (animInfo.shortNameHash != m_EmptyAnimHash)
                {
                    // 空クリップを再生
                    m_Anim.Play(m_EmptyAnimHash);
                    // 音を再生
                    SoundManager.instance.PlaySE(SE.弾切れ);
                    // Returning here means the out-of-ammo sound plays once on the switch, not
                    // twice in one frame.
                    return;
                }
                // 再生が最後まで行ったとき
                if (animInfo.normalizedTime >= 1.0f)
                {
                    // 空クリップを再生
                    m_Anim.Play(m_EmptyAnimHash);
                    // 音を再生
                    SoundManager.instance.PlaySE(SE.弾切れ);
                }
                // With no rounds left, execution never reaches the firing code below.
                return;
            }

            // 現在のクリップ名が、攻撃クリップではないとき
            if (animInfo.shortNameHash != m_AttackAnimHash)
            {
                // 発射速度の調整
                m_Anim.SetFloat(m_SpeedParamHash, m_Spd);
                // 攻撃クリップを再生
                m_Anim.Play(m_AttackAnimHash);
                // 音を再生
                SoundManager.instance.PlaySE(SE.サブマシンガンを撃つ);
                // 敵の銃声検知チェック
                PlayerWeaponManager.instance.CheckEnemyEar();

                // マウス座標からRay作成
                var ray = PlayerManager.m_Camera.ScreenPointToRay(InputManager.instance.m_MousePos);
                // レイが当たってたら
                if (Physics.Raycast(ray, out RaycastHit hit, m_Ran))
                {
                    // 敵に当たった時
                    if (hit.transform.root.CompareTag("Enemy"))
                    {
                        // Damage and blood go through the GunController helper with this hit.
                        DamageAndBloodProjection(hit,true);
                    }
                    // 爆発物に当たったら
                    else if (hit.transform.root.CompareTag("ExplosionObject"))
                    {
                        // The explosive object handles its own reaction from the hit data.
                        ExplosionObjectContainer.instance.Execute(hit);
                    }
                    // 商人
                    else if (hit.transform.root.CompareTag("Merchant"))
                    {
                        // The coroutine runs on the merchant reaction's own object, not on this
                        // weapon.
                        MerchantShotReaction.instance.StartCoroutine(MerchantShotReaction.instance.Execute());
                    }
                    // 壁に当たった時
                    else
                    {
                        // 弾痕を投影
                        BulletProjection(ray,hit);
                    }
                }

                // 薬莢を排出
                EmptyCartridgeContainer.instance.Discharge(m_EmptyCartridgeDischargePos);
                // 弾薬消費
                GManager.instance.m_GameData.m_CurWeapon.BulletConsume();
                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap);
            }
        }

        /// <summary>
        /// The reload sound plays once for every slot among the first m_AvailableItemSlotNum that
        /// holds m_BulletName. Two ammo stacks give it twice, and none gives silence. base.Reload
        /// runs in every case.
        /// </summary>
        public override void Reload()
        {
            if (!m_Hold) return;
            if (!InputManager.instance.m_InputAction.Game.Reload.WasPressedThisFrame()) return;

            // Only the first m_AvailableItemSlotNum inventory slots are scanned.
            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == m_BulletName)
                {
                    // リロード中の音を再生
                    SoundManager.instance.PlaySE(SE.リロード);
                }
            }

            base.Reload();
        }

        /// <summary>
        /// The sound plays before base.ShortcutHold, whether the weapon is being raised or lowered.
        /// </summary>
        public override void ShortcutHold()
        {
            SoundManager.instance.PlaySE(SE.サブマシンガンを構える);

            base.ShortcutHold();
        }
    }


}
