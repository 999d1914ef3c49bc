using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Shotgun with the same hold, reload and shortcut flow as the handgun but with its own sounds.
    /// Each accepted shot casts five layer-masked rays from the camera position, in directions from
    /// GetDirection. It still spends one round, ejects one casing and refreshes the display once
    /// per shot, whatever the pellets hit.
    /// </summary>
    public class ShotgunController : GunController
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
                // In the station scene the hold button is ignored, so the shotgun can be neither
                // raised nor lowered there.
                return;
            }

            // インプット判定(武器を構えるボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame())
            {
                return;
            }

            // base.Hold toggles, so this sound plays on both raise and lower.
            base.Hold();

            SoundManager.instance.PlaySE(SE.ショットガンを構える); // 武器を構えたときのSE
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
                // An empty magazine only produces this sound. No pellets are fired.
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

                    SoundManager.instance.PlaySE(SE.ショットガンを撃つ); // 銃を撃つSE

                    // 敵の耳探知の更新
                    PlayerWeaponManager.instance.CheckEnemyEar();

                    // Rayを飛ばす
                    // ランダム要素を含んだ弾の発射方向取得
                    Vector3[] directionArray = GetDirection();

                    // エフェクトを出すか
                    bool effect = true;

                    // 取得した分だけRayを飛ばす
                    foreach (Vector3 direction in directionArray)
                    {
                        // Rayを飛ばす
                        Ray ray = new Ray(PlayerManager.m_Camera.transform.position, direction);
                        // The five directions are: straight ahead; two pitched by 3±1 degrees
                        // about the camera's local X axis, giving 2 to 4 and -4 to -2 degrees; and
                        // two yawed by the same amounts about world Y. Each pellet takes only its
                        // nearest masked hit within m_Ran.
                        if (Physics.Raycast(ray, out RaycastHit hit, m_Ran, m_LayerMask)) // ヒットしたら
                        {
                            // 敵に当たっている
                            if (hit.transform.root.CompareTag("Enemy"))
                            {
                                // effect stays true until the first pellet that hits an enemy, so
                                // blood appears once per shot while every enemy pellet still deals
                                // damage. Non-enemy hits do not clear it.
                                DamageAndBloodProjection(hit , effect);
                                effect = false; // 空中に向けて発射しているエフェクトは最初の一回だけ出すようにする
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
                                // Each pellet that hits a merchant starts its own reaction
                                // coroutine, so one shot can start up to five.
                                MerchantShotReaction.instance.StartCoroutine(MerchantShotReaction.instance.Execute());
                            }
                            // それ以外
                            else
                            {
                                // Each pellet hitting another root leaves its own decal, aligned
                                // with that pellet's direction.
                                BulletProjection(ray, hit);
                            }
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
        /// ランダム要素を含んだ弾の発射方向取得
        /// </summary>
        /// <returns></returns>
        private Vector3[] GetDirection()
        {
            // RayのdirectionはVector3型だから、Vector3で作る
            return new Vector3[]
            {
                PlayerManager.m_Camera.transform.forward,
                PlayerManager.m_Camera.transform.rotation * Quaternion.Euler(3 + UnityEngine.Random.Range(-1f, 1f), 0, 0) * Vector3.forward,
                PlayerManager.m_Camera.transform.rotation * Quaternion.Euler(-3 + UnityEngine.Random.Range(-1f, 1f), 0, 0) * Vector3.forward,
                Quaternion.Euler(0, 3 + UnityEngine.Random.Range(-1f, 1f), 0) * PlayerManager.m_Camera.transform.forward,
                Quaternion.Euler(0, -3 + UnityEngine.Random.Range(-1f, 1f), 0) * PlayerManager.m_Camera.transform.forward
            };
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
                    // This plays once per matching slot, even with a full magazine.
                    SoundManager.instance.PlaySE(SE.リロード); // リロードのSE(持ち物に今使用している弾薬があれば)
                }
            }

            // The base refill runs even when no slot matched, so the display is still redrawn.
            base.Reload();
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void ShortcutHold()
        {
            // The shortcut path skips Hold's scene and input checks, and it plays the sound before
            // toggling.
            SoundManager.instance.PlaySE(SE.ショットガンを構える); // 武器を構えたときのSE

            base.ShortcutHold();
        }

        #endregion
    }
}
