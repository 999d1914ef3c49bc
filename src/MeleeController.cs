/*
 * A melee weapon that hits with a short raycast, driven by the calls PlayerWeaponManager.Action
 * makes in sequence. Hold shows or hides the parent object and the HUD panel. Attack starts the
 * attack clip and enables this component. Update then checks for a hit each frame while the
 * animator stays in the attack state, and applies at most one hit per swing before disabling
 * itself. Guard switches between the guard and hold clips and sets PlayerManager.instance.Guard
 * depending on the weapon's durability. Damage and range are static fields that PropsUpdate fills
 * from the current weapon's item name.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class MeleeController : WeaponController
    {
        /// <summary>
        /// Static, so every MeleeController shares these values, and the last PropsUpdate call
        /// decides them. They stay 0 until PropsUpdate runs, so the raycast range is 0 before that.
        /// </summary>
        private static float m_Atk;             // 与ダメージ量
        private static float m_Ran;             // 射程距離

        [Header("アニメーター")]
        [SerializeField] private Animator m_Anim;

        [Header("構える音")]
        [SerializeField] private SE m_HoldSE;
        [Header("攻撃する音")]
        [SerializeField] private SE m_AttackSE;
        [Header("命中音")]
        [SerializeField] private SE m_HitSE;

        /// <summary>
        /// Deducted only after Damage reports a successful hit, so swings that miss cost no
        /// durability.
        /// </summary>
        private const int m_WastageAtAttack = 5;                  // 攻撃ごとの耐久値消費量


        /// <summary>
        /// Runs only while enabled, which Attack turns on. It stops as soon as the animator leaves
        /// the attack state, and also stops after the first successful hit, so one swing damages at
        /// most one enemy once. Rays that miss, or that hit something other than an enemy, are
        /// retried on later frames of the same swing.
        /// </summary>
        private void Update()
        {
            // 現在のアニメーションが、攻撃でないとき
            if (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash != m_AttackAnimHash)
            {
                // このスクリプトを無効にする
                enabled = false;

                // Disabling here also covers a swing that ended without hitting anything.
                return;
            }

            // レイを作成
            var origin = transform.position;
            // The ray follows this object's local up axis, so the weapon's orientation in its
            // prefab decides where the blade reaches.
            var direction = transform.up;
            // The ray length is the static m_Ran, so a range of 5 only finds colliders within 5
            // units of the origin.
            var ray = new Ray(origin, direction);

            // レイを調べる
            if (!Physics.Raycast(ray, out RaycastHit hit, m_Ran)) return;
            // Enemyレイヤーでないなら、戻る
            if (!hit.transform.root.CompareTag("Enemy")) return;
            // ダメージ処理
            if (!Damage(hit)) return;

            // 攻撃が当たった時の音
            SoundManager.instance.PlaySE(m_HitSE);

            // エフェクト
            Effect(hit);

            // 耐久値が残っいて、消費したら
            if (GManager.instance.m_GameData.m_CurWeapon.GetDurabilityValue() > 0 &&
                GManager.instance.m_GameData.m_CurWeapon.Wastage(m_WastageAtAttack))
            {
                // Reached only when durability was above 0 before this hit and Wastage returned
                // true for the deduction of m_WastageAtAttack.
                SoundManager.instance.PlaySE(SE.近接武器破壊);

                // 近接武器が壊れたメッセージを表示する
                GameMessageManager.instance.Display(GameMessage.近接武器破壊, true);
            }

            // 武器ステータスをUIに表示
            WeaponPropertyDisplay.instance.MeleePropDisp();

            // このスクリプトを無効にする
            enabled = false;
        }

        /// <summary>
        /// Both values are looked up by the current weapon's item name, so this must run after
        /// m_CurWeapon changes. PlayerWeaponManager does this when it equips a melee slot.
        /// </summary>
        public override void PropsUpdate()
        {
            // Attack power for the current melee item.
            m_Atk = ItemInformation.GetConsumableItemParameter(GManager.instance.m_GameData.m_CurWeapon.m_ItemName, 
                ItemInformation.MeleeParameterName.攻撃力);
            m_Ran = ItemInformation.GetConsumableItemParameter(GManager.instance.m_GameData.m_CurWeapon.m_ItemName,
                ItemInformation.MeleeParameterName.射程距離);
        }

        /// <summary>
        /// Toggles on a HoldWeapon press and does nothing in SceneName.駅_通常世界. Showing or hiding
        /// the parent object shows or hides the weapon model. The hold sound plays in both
        /// directions.
        /// </summary>
        public override void Hold()
        {
            if (GManager.instance.m_GameData.m_CurScene == SceneName.駅_通常世界) return;

            // ボタンを押してない時は抜ける
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame()) return;

            // Raising the weapon also refreshes the HUD panel with this weapon's icon and
            // durability slider.
            if (!m_Hold)
            {
                // 武器を表示
                transform.parent.gameObject.SetActive(true);

                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.MeleePropDisp();

                // 構えている
                m_Hold = true;
            }
            else
            {
                // 武器を非表示
                transform.parent.gameObject.SetActive(false);

                // 武器ステータスUIを非表示にする
                WeaponPropertyDisplay.instance.Erase();

                // 構えていない
                m_Hold = false;
            }

            // 構える音
            SoundManager.instance.PlaySE(m_HoldSE);
        }

        /// <summary>
        /// Attack is gated on four conditions: the weapon is held, the player is not guarding,
        /// Attack was pressed this frame, and the animator is not already in the attack clip. A
        /// press during a swing is therefore ignored, not queued.
        /// </summary>
        public override void Attack()
        {
            if (!m_Hold) return;
            // 防御中は抜ける
            if (PlayerManager.instance.Guard) return;
            // 攻撃できない時は抜ける
            if (!InputManager.instance.m_InputAction.Game.Attack.WasPressedThisFrame()) return;
            // 今、攻撃中であるとき抜ける
            if (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash != m_AttackAnimHash)
            {
                // 攻撃
                m_Anim.Play(m_AttackAnimHash);
                // 攻撃音を再生
                SoundManager.instance.PlaySE(m_AttackSE);
                // このスクリプトを有効にする
                enabled = true;
            }
        }

        /// <summary>
        /// While Guard is held and the player is not already guarding, the weapon enters guard if
        /// durability is above 0. Otherwise it falls back to the hold clip and shows the 防御不可
        /// message. Releasing Guard while guarding returns to the hold clip. The on-screen message
        /// is erased on every release frame, whichever branch ran.
        /// </summary>
        public override void Guard()
        {
            if (!m_Hold) return;

            // ガードボタンが押されてて、
            if (InputManager.instance.m_InputAction.Game.Guard.IsPressed())
            {
                // 防御状態でないとき
                if (!PlayerManager.instance.Guard)
                {
                    // 防御できるなら
                    if (GManager.instance.m_GameData.m_CurWeapon.GetDurabilityValue() > 0)
                    {
                        // 防御
                        m_Anim.Play(m_GuardAnimHash);
                        // 防御音を再生
                        SoundManager.instance.PlaySE(m_HoldSE);

                        // Attack reads this flag, so swings are blocked until Guard is released.
                        PlayerManager.instance.Guard = true;
                    }
                    else
                    {
                        // ホールドアニメーションに変更
                        if (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash == m_GuardAnimHash)
                        {
                            // Only a weapon that is currently in the guard clip is switched back,
                            // so other clips keep playing.
                            m_Anim.Play(m_HoldAnimHash);
                        }

                        // 画面中央に短時間表示するメッセージ
                        GameMessageManager.instance.DisplayOnPress(GameMessage.防御不可);
                    }
                }
            }
            // ガードボタンが離されていて、
            else if (PlayerManager.instance.Guard)
            {
                // ホールドに戻す
                m_Anim.Play(m_HoldAnimHash);
                // 防御終了音を再生
                SoundManager.instance.PlaySE(m_HoldSE);

                // Clearing the flag lets Attack accept input again.
                PlayerManager.instance.Guard = false;
            }

            // ガード話したとき
            if (InputManager.instance.m_InputAction.Game.Guard.WasReleasedThisFrame())
            {
                // メッセージ削除
                GameMessageManager.instance.Erase();
            }
        }

        /// <summary>
        /// Returns true only when a damage receiver is registered for the hit object's root and
        /// MeleeDamage accepts the hit. A false result makes Update skip the sound, effect and
        /// durability cost, and keep scanning.
        /// </summary>
        private bool Damage(RaycastHit hit)
        {
            // Hitしたコライダーを持つオブジェクトのダメージを受け取るスクリプトを取得する
            EnemyDamageReceiverAbstract result;
            // The lookup uses the root transform, so a hit on any child collider of an enemy
            // reaches the same receiver.
            if (EnemyDamageReceiverContainer.instance.GetEnemyDamageReceiver(hit.transform.root, out result))
            {
                // ダメージを受ける
                if (!result.MeleeDamage(hit, m_Atk)) return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Spawns the blood splatter at the hit point, facing along the surface normal, and plays
        /// the hit sound.
        /// </summary>
        private void Effect(RaycastHit hit)
        {
            // 血しぶきのエフェクト
            ParticleSystemContainer.instance.BloodSplatter(hit.transform, hit.point, hit.normal);
            // 命中音
            SoundManager.instance.PlaySE(m_HitSE);
        }

        /// <summary>
        /// The same toggle as Hold, without the input and scene checks.
        /// PlayerWeaponManager.ShortcutEquipSub calls it right after ForcedReleaseHold has cleared
        /// m_Hold, so a shortcut press always ends with the weapon raised.
        /// </summary>
        public override void ShortcutHold()
        {
            // 構える
            if (!m_Hold)
            {
                // 武器を表示
                transform.parent.gameObject.SetActive(true);

                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.MeleePropDisp();

                // 構えている
                m_Hold = true;
            }
            // 降ろす
            else
            {
                // 武器を非表示
                transform.parent.gameObject.SetActive(false);

                // 武器ステータスUIを非表示にする
                WeaponPropertyDisplay.instance.Erase();

                // 構えていない
                m_Hold = false;
            }

            // 構える音
            SoundManager.instance.PlaySE(m_HoldSE);
        }

        /// <summary>
        /// Lowers the weapon with no sound and no state check. It does not clear
        /// PlayerManager.instance.Guard.
        /// </summary>
        public override void ForcedReleaseHold()
        {
            // 武器を非表示
            transform.parent.gameObject.SetActive(false);

            // 武器ステータスUIを非表示にする
            WeaponPropertyDisplay.instance.Erase();

            // 構えていない
            m_Hold = false;
        }
    }
}
