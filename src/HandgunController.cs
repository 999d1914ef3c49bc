/*
 * Handgun that fires one layer-masked ray per press. Hold toggles through the base only when the
 * hold button was pressed this frame outside the station scene. Attack proceeds only if the gun is
 * held, the button was pressed this frame, ammo is above zero, and animator layer 0 is neither in
 * a transition nor in the attack state. Each accepted shot spends one round, ejects a casing and
 * refreshes the display, whether or not the ray hit. Reload plays its sound for each matching ammo
 * slot and then calls the base refill.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class HandgunController : GunController
    {
        #region 変数定義

        #endregion

        #region プロパティ定義

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void Hold()
        {
            // 駅では行動的にしまえない
            if (GManager.instance.m_GameData.m_CurScene == SceneName.駅_通常世界)
            {
                // In the station scene the hold button is ignored entirely, so the gun can be
                // neither raised nor put away there.
                return;
            }

            // インプット判定(武器を構えるボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame())
            {
                return;
            }

            // base.Hold toggles, so the same button raises and lowers the gun, and the sound below
            // plays in both directions.
            base.Hold();

            SoundManager.instance.PlaySE(SE.ハンドガンを構える); // 武器を構えたときのSE
        }

        /// <summary>
        /// 攻撃
        /// </summary>
        public override void Attack()
        {
            // 武器を構えていなければ処理をしない
            if (!m_Hold)
            {
                return;
            }

            // インプット判定(攻撃ボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.Attack.WasPressedThisFrame())
            {
                return;
            }
            
            // 現在の弾数が0以下の場合
            if (GManager.instance.m_GameData.m_CurWeapon.GetCurrentCapacity() <= 0)
            {
                // Firing with an empty magazine only plays this sound. No animation, ray, casing
                // or consumption follows.
                SoundManager.instance.PlaySE(SE.弾切れ); // 弾切れSE
                return;
            }

            // トランジション中ではない場合
            if (!m_Anim.IsInTransition(0))
            {
                // 同じアニメーションが再生されていなければ
                if (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash != m_AttackAnimHash)
                {
                    // 攻撃アニメーション
                    m_Anim.SetFloat(m_SpeedParamHash, m_Spd); // アニメーション速度
                    // The two animator checks above drop presses made during a transition or while
                    // the attack state plays, so fire rate is bound to the attack animation length
                    // scaled by m_Spd.
                    m_Anim.SetTrigger(m_AttackAnimHash); // トリガー引く

                    SoundManager.instance.PlaySE(SE.ハンドガンを撃つ); // 銃を撃つSE

                    // 敵の耳探知の更新
                    PlayerWeaponManager.instance.CheckEnemyEar();

                    // Rayを飛ばす
                    Ray         ray = PlayerManager.m_Camera.ScreenPointToRay(InputManager.instance.m_MousePos);
                    // Only layers in m_LayerMask are tested, and only the nearest hit within m_Ran
                    // counts, so a shot affects at most one object.
                    if (Physics.Raycast(ray, out RaycastHit hit, m_Ran, m_LayerMask)) // ヒットしたら
                    {
                        // 敵に当たっている
                        if (hit.transform.root.CompareTag("Enemy"))
                        {
                            // Tags are read from the root, so a hit on any child collider counts
                            // for the whole character. Handgun enemy hits always show blood.
                            DamageAndBloodProjection(hit, true);
                        }
                        // 爆発物に当たっている
                        else if (hit.transform.root.CompareTag("ExplosionObject"))
                        {
                            // 爆発物の処理実行
                            ExplosionObjectContainer.instance.Execute(hit);
                        }
                        // 商人に当たっている
                        else if (hit.transform.root.CompareTag("Merchant"))
                        {
                            // The coroutine is started on the merchant reaction component, so it
                            // runs on that object and not on the gun.
                            MerchantShotReaction.instance.StartCoroutine(MerchantShotReaction.instance.Execute());
                        }
                        // それ以外
                        else
                        {
                            // Any other root tag gets a bullet decal aligned with the ray
                            // direction at the hit point.
                            BulletProjection(ray, hit);
                        }
                    }

                    // 空薬莢排出
                    EmptyCartridgeContainer.instance.Discharge(m_EmptyCartridgeDischargePos);

                    // 使った分の弾を減らす
                    GManager.instance.m_GameData.m_CurWeapon.BulletConsume();

                    // 攻撃後に銃器性能表示を行う
                    WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap);
                }
            }
        }

        /// <summary>
        /// リロード
        /// </summary>
        public override void Reload()
        {
            // 武器を構えていなければ処理をしない
            if (!m_Hold)
            {
                return;
            }

            // インプット判定(リロードボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.Reload.WasPressedThisFrame())
            {
                return;
            }

            // 持ち物スロット最大数回繰り返す
            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                // 今Rキーで更新できる持ち物の名前と一致したら
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == m_BulletName)
                {
                    // This plays once per matching slot, so two slots of this ammo give two
                    // sounds. No capacity check precedes it, so it also plays with a full
                    // magazine.
                    SoundManager.instance.PlaySE(SE.リロード); // リロードのSE(持ち物に今使用している弾薬があれば)
                }
            }

            // The refill runs even when no slot matched. The base loop then adds nothing and only
            // redraws the display.
            base.Reload();
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void ShortcutHold()
        {
            // The shortcut path skips Hold's scene and input checks, and it plays the sound before
            // toggling.
            SoundManager.instance.PlaySE(SE.ハンドガンを構える); // 武器を構えたときのSE

            base.ShortcutHold();
        }

        #endregion
    }
}
