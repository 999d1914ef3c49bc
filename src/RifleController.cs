/*
 * Rifle that adds a scope to the shared gun flow. Raising switches to the scope camera and overlay
 * and sets the static m_RifleMode. Lowering, forced release and destruction undo these. Zoom
 * toggles the scope FOV while the rifle is held. Firing aims from Camera.main and passes through
 * up to five colliders with no layer mask. Hold and ShortcutHold carry their own full toggle with
 * scope handling instead of calling the base, and the rifle reuses the base only for Reload and
 * the hit helpers.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class RifleController : GunController
    {
        #region 変数定義

        /// <summary>
        /// Static, so it is readable without a rifle reference. It is true exactly while a rifle is
        /// raised through these methods. OnDestroy clears it so it does not stay true after the
        /// rifle object is gone.
        /// </summary>
        public static bool m_RifleMode;

        #endregion

        #region プロパティ定義

        #endregion

        #region Unity組込み関数

        /// <summary>
        /// 破棄時処理
        /// </summary>
        private void OnDestroy()
        {
            // RifeMode解除
            m_RifleMode = false;
        }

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
                // In the station scene the hold button is ignored, so the rifle and scope state
                // cannot change there.
                return;
            }

            // インプット判定(武器を構えるボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame())
            {
                return;
            }

            // 武器を構えていない場合
            if (!m_Hold)
            {
                // Scope camera and overlay are turned on before the gun is shown, and the order is
                // mirrored when lowering.
                RifleScopeCamera.instance.Switch(true); // ライフルスコープに切り替え
                RifleScopeImage.instance.Switch(true); // ライフル時のスコープ画像を表示

                // 武器を構える
                transform.parent.gameObject.SetActive(true); // 銃器を表示
                WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap); // 銃器性能表示
                m_Hold = true;
                // m_Hold and m_RifleMode are set together, and every branch in this class keeps
                // them equal.
                m_RifleMode = true;
            }
            // 武器を構えている場合
            else
            {
                // Switch(false) also resets the scope FOV to 60, so a zoomed view is not carried
                // into the next raise.
                RifleScopeCamera.instance.Switch(false); // 通常のカメラに切り替え
                RifleScopeImage.instance.Switch(false); // ライフル時のスコープ画像を非表示

                // 武器をしまう
                transform.parent.gameObject.SetActive(false); // 銃器を非表示
                WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
                m_Hold = false;
                m_RifleMode = false;
            }

            // The sound sits after both branches, so lowering the rifle also plays the raise
            // sound.
            SoundManager.instance.PlaySE(SE.ライフルを構える); // 武器を構えたときのSE
        }

        /// <summary>
        /// ズーム
        /// </summary>
        public override void Zoom()
        {
            // 武器を構えていなければ処理をしない
            if (!m_Hold)
            {
                return;
            }

            // インプット判定(ズームボタンを押していなければ)
            if (!InputManager.instance.m_InputAction.Game.Zoom.WasPressedThisFrame())
            {
                return;
            }

            // Each accepted press flips the scope FOV between 60 and 10, as implemented in
            // RifleScopeCamera.CameraHandler.
            RifleScopeCamera.instance.RifleScopeHandler();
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
                    m_Anim.SetTrigger(m_AttackAnimHash); // トリガー引く

                    SoundManager.instance.PlaySE(SE.ライフルを撃つ); // 銃を撃つSE

                    // 敵の耳探知の更新
                    PlayerWeaponManager.instance.CheckEnemyEar();

                    // Rayを飛ばす
                    Ray ray = Camera.main.ScreenPointToRay(InputManager.instance.m_MousePos);
                    // The ray above comes from Camera.main, not PlayerManager.m_Camera as in the
                    // other guns. The five-slot buffer limits a shot to five hits.
                    RaycastHit[] hitInfoArray = new RaycastHit[5];
                    // No layer mask is given, so all default-tested layers count, and the hit
                    // order is not guaranteed.
                    int num = Physics.RaycastNonAlloc(ray, hitInfoArray, m_Ran);
                    // Every hit is handled, so one bullet can pass through and damage several
                    // enemies.
                    for (int i = 0; i < num; i++) // ヒットした全オブジェクト取得
                    {
                        // 敵に当たっている
                        if (hitInfoArray[i].transform.root.CompareTag("Enemy"))
                        {
                            // Blood is shown for every enemy hit along the ray.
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
                            // Other roots get a bullet decal aligned with the ray.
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
                    // This plays once per matching slot, even with a full magazine.
                    SoundManager.instance.PlaySE(SE.リロード); // リロードのSE(持ち物に今使用している弾薬があれば)
                }
            }

            // The base refill runs even when no slot matched, so the display is still redrawn.
            base.Reload();
        }

        /// <summary>
        /// 強制的に構えを解除するときの処理
        /// </summary>
        public override void ForcedReleaseHold()
        {
            // This restores the normal camera, the listener and the 60 FOV, so a forced release
            // mid-zoom leaves no scope state behind.
            RifleScopeCamera.instance.Switch(false); // 通常のカメラに切り替え
            RifleScopeImage.instance.Switch(false); // ライフル時のスコープ画像を非表示

            // 武器をしまう
            transform.parent.gameObject.SetActive(false); // 銃器を非表示
            WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
            m_Hold = false;
            // Clearing m_RifleMode here keeps it equal to m_Hold after a forced release.
            m_RifleMode = false;
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void ShortcutHold()
        {
            // 武器を構えていない場合
            if (!m_Hold)
            {
                // This is the same scope toggle as Hold, without the station scene and input
                // checks.
                RifleScopeCamera.instance.Switch(true); // ライフルスコープに切り替え
                RifleScopeImage.instance.Switch(true); // ライフル時のスコープ画像を表示

                // 武器を構える
                transform.parent.gameObject.SetActive(true); // 銃器を表示
                WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap); // 銃器性能表示
                m_Hold = true;
                m_RifleMode = true;
            }
            // 武器を構えている場合
            else
            {
                RifleScopeCamera.instance.Switch(false); // 通常のカメラに切り替え
                RifleScopeImage.instance.Switch(false); // ライフル時のスコープ画像を非表示

                // 武器をしまう
                transform.parent.gameObject.SetActive(false); // 銃器を非表示
                WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
                m_Hold = false;
                m_RifleMode = false;
            }

            // The sound plays after either branch, so the shortcut also plays it when lowering.
            SoundManager.instance.PlaySE(SE.ライフルを構える); // 武器を構えたときのSE
        }

        #endregion
    }
}
