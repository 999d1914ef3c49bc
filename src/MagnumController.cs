/*
 * Magnum with the same hold, reload and shortcut flow as the handgun but with its own sounds. It
 * differs in firing: its ray uses no layer mask and passes through objects, so every collider
 * within m_Ran, up to five, is handled. Each accepted shot still spends one round, ejects one
 * casing and refreshes the display, whether or not anything was hit.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class MagnumController : GunController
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
                // In the station scene the hold button is ignored, so the magnum can be neither
                // raised nor lowered there.
                return;
            }

            // インプット判定(武器を構えるボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame())
            {
                return;
            }

            // base.Hold toggles, so this sound plays when raising and when lowering.
            base.Hold();

            SoundManager.instance.PlaySE(SE.マグナムを構える); // 武器を構えたときのSE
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
                // An empty magazine only produces this sound. No animation, ray or casing follows.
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
                    // The animator checks above drop presses during a transition or while the
                    // attack state plays, so fire rate follows the animation speed m_Spd.
                    m_Anim.SetTrigger(m_AttackAnimHash); // トリガー引く

                    SoundManager.instance.PlaySE(SE.マグナムを撃つ); // 銃を撃つSE

                    // 敵の耳探知の更新
                    PlayerWeaponManager.instance.CheckEnemyEar();

                    // Rayを飛ばす
                    Ray ray = PlayerManager.m_Camera.ScreenPointToRay(InputManager.instance.m_MousePos);
                    // A new five-slot buffer is created for each shot, and it caps the hits at
                    // five. Any further colliders along the ray are dropped.
                    RaycastHit[] hitInfoArray = new RaycastHit[5];
                    // No layer mask is passed, so all layers the default raycast tests are hit,
                    // and the results come back in no guaranteed order.
                    int num = Physics.RaycastNonAlloc(ray, hitInfoArray, m_Ran);
                    // Each returned hit is handled, so one shot can damage several enemies. An
                    // enemy whose colliders are hit more than once receives GunDamage once per
                    // hit.
                    for (int i = 0; i < num; i++) // ヒットした全オブジェクト取得
                    {
                        // 敵に当たっている
                        if (hitInfoArray[i].transform.root.CompareTag("Enemy"))
                        {
                            // Blood is shown for every enemy hit, not just the first.
                            DamageAndBloodProjection(hitInfoArray[i], true);
                        }
                        // 爆発物に当たっている
                        else if (hitInfoArray[i].transform.root.CompareTag("ExplosionObject"))
                        {
                            // 爆発物の処理実行
                            ExplosionObjectContainer.instance.Execute(hitInfoArray[i]);
                        }
                        // 商人に当たっている
                        else if (hitInfoArray[i].transform.root.CompareTag("Merchant"))
                        {
                            // Each merchant collider hit starts one more reaction coroutine.
                            MerchantShotReaction.instance.StartCoroutine(MerchantShotReaction.instance.Execute());
                        }
                        // それ以外
                        else
                        {
                            // Untagged or other roots get a bullet decal at every one of their hit
                            // points.
                            BulletProjection(ray, hitInfoArray[i]);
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
                    // This plays once per matching ammo slot, and it also plays with a full
                    // magazine, since capacity is not checked first.
                    SoundManager.instance.PlaySE(SE.リロード); // リロードのSE(持ち物に今使用している弾薬があれば)
                }
            }

            // The base refill and display update run even if no slot matched.
            base.Reload();
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void ShortcutHold()
        {
            // The shortcut path skips Hold's scene and input checks, and it plays the sound before
            // toggling.
            SoundManager.instance.PlaySE(SE.マグナムを構える); // 武器を構えたときのSE

            base.ShortcutHold();
        }

        #endregion
    }
}
