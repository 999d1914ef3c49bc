/*
 * Grenade weapon backed by a pool of ThrowingWeapon objects, with m_Index naming the grenade
 * currently in hand. The enabled flag doubles as a throw cooldown. Attack throws the grenade in
 * hand, consumes one from the inventory, and enables this component if more grenades remain.
 * OnEnable resets the timer, and Update brings out the next pooled grenade once the timer has run
 * out and a pooled grenade is free. Hold, ShortcutHold and ForcedReleaseHold show or hide the
 * grenade in hand, and leave a grenade that has already been thrown alone.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ThrowingController : WeaponController
    {
        /// <summary>
        /// ThrowingWeapon uses this object's transform as the hand position when activating a
        /// grenade.
        /// </summary>
        public static ThrowingController instance;

        [Header("投擲武器")]
        [SerializeField] private ThrowingWeapon[] m_Weapons;

        /// <summary>
        /// Pool index of the grenade in hand. It is set by Search and starts at 0.
        /// </summary>
        private int m_Index;
        /// <summary>
        /// Seconds left before the next grenade may appear. Positive only while this component is
        /// enabled.
        /// </summary>
        private float m_CoolTime;

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // Each throw enables this component, so each throw restarts a one-second cooldown.
            m_CoolTime = 1.0f;
        }

        /// <summary>
        /// For example, after a throw at t=0 the next grenade appears at about t=1 if another
        /// pooled grenade is inactive. With a pool of one, it waits until the thrown grenade
        /// deactivates itself, about 3 seconds after the throw. If the weapon was lowered
        /// meanwhile, the component just disables, and the next raise brings out a grenade.
        /// </summary>
        private void Update()
        {
            m_CoolTime -= Time.deltaTime;
            // While every pooled grenade is still out, it waits until one comes back.
            if (m_CoolTime <= 0.0f && Search(out int index))
            {
                // 手榴弾をActive trueにする(構えを解かれていたら出さない)
                if (m_Hold) m_Weapons[m_Index = index].Activate(true);

                // 無効にする
                enabled = false;
            }
        }

        /// <summary>
        /// Ignores input in SceneName.駅_通常世界 and when HoldWeapon was not pressed this frame. While
        /// the cooldown is running, raising does not bring out a grenade, because Update will do
        /// it, and lowering is refused.
        /// </summary>
        public override void Hold()
        {
            if (GManager.instance.m_GameData.m_CurScene == SceneName.駅_通常世界) return;

            // ボタンを押してない時は抜ける
            if (!InputManager.instance.m_InputAction.Game.HoldWeapon.WasPressedThisFrame()) return;

            // 構えていないとき
            if (!m_Hold)
            {
                // 手榴弾をActive trueにする(クールタイム中はUpdateが出す)
                if (!enabled && Search(out m_Index)) m_Weapons[m_Index].Activate(true);

                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.ThrowingPropDisp();

                // 構えている
                m_Hold = true;
            }
            // 構えているとき
            else
            {
                // 投擲後は非表示に出来ないように抜ける
                if (enabled) return;

                // 手榴弾をActive falseにする
                m_Weapons[m_Index].Activate(false);

                // 武器ステータスUIを非表示にする
                WeaponPropertyDisplay.instance.Erase();

                // 構えていない
                m_Hold = false;
            }
        }

        /// <summary>
        /// The throw happens before Consume and the inventory check, so the grenade in hand always
        /// leaves even if it was the last one.
        /// </summary>
        public override void Attack()
        {
            if (!m_Hold) return;
            // クールタイム中は抜ける
            if (enabled) return;
            // 攻撃できない時は抜ける
            if (!InputManager.instance.m_InputAction.Game.Attack.WasPressedThisFrame()) return;

            // 投擲する
            m_Weapons[m_Index].Throw();

            // 手榴弾消費
            Consume();

            // 敵の銃声検知チェック
            PlayerWeaponManager.instance.CheckEnemyEar();

            // アイテムインベントリに手榴弾があれば
            if (CheckPossession(out int index))
            {
                // Enabling starts the cooldown through OnEnable, and it also blocks further throws
                // until Update disables the component.
                enabled = true;

                // The current weapon is re-pointed at the first grenade stack found, because
                // Consume may have reset the entry it referred to.
                GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ItemsInPossession[index];
                // Keeps a shortcut entry for grenades pointing at the same inventory entry as the
                // current weapon.
                ShortcutUpdate(index);

                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.ThrowingPropDisp();
            }
            // 消費しきったら
            else
            {
                // 武器から手を離す
                PlayerWeaponManager.instance.Unequip();

                // 武器ステータスUIを非表示にする
                WeaponPropertyDisplay.instance.Erase();

                // 構えていない
                m_Hold = false;
            }
        }

        /// <summary>
        /// Replaces only the first shortcut entry with the same item name. Empty shortcut entries
        /// are skipped.
        /// </summary>
        private void ShortcutUpdate(int itemSlotIndex)
        {
            for (int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++)
            {
                if (GManager.instance.m_GameData.m_ShortcutKey[i] != null &&
                    GManager.instance.m_GameData.m_ShortcutKey[i].m_ItemName == GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex].m_ItemName)
                {
                    GManager.instance.m_GameData.m_ShortcutKey[i] = GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex];

                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first pooled grenade that is inactive; false if all are still out.
        /// </summary>
        private bool Search(out int index)
        {
            // Stays -1 when every pooled grenade is active.
            index = -1;

            for (int i = 0; i < m_Weapons.Length; i++)
            {
                if (!m_Weapons[i].gameObject.activeSelf)
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes one grenade from the smallest stack. Because of the &gt;= comparison, ties go to
        /// the stack found last, and stacks above 100 are never chosen. For example, stacks of 3 in
        /// slot 1 and 3 in slot 4 take from slot 4. The entry is reset when Consume returns true.
        /// </summary>
        private void Consume()
        {
            int j = -1;
            // Threshold for the smallest-stack search: only stacks of 100 or fewer are considered.
            int num = 100;

            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == ItemName.手榴弾 &&
                    num >= GManager.instance.m_GameData.m_ItemsInPossession[i].m_Number)
                {
                    num = GManager.instance.m_GameData.m_ItemsInPossession[i].m_Number;
                    j = i;
                }
            }

            // j is -1 when no grenade stack of 100 or fewer exists, and then nothing is consumed.
            if (j != -1)
            {
                // アイテム消費
                if (GManager.instance.m_GameData.m_ItemsInPossession[j].Consume(1))
                {
                    // この場合、アイテムを破棄する
                    GManager.instance.m_GameData.m_ItemsInPossession[j].Init();
                }
            }
        }

        // 手榴弾を持っているか
        private bool CheckPossession(out int index)
        {
            // Scans the whole inventory array and returns the first grenade slot.
            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == ItemName.手榴弾)
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// The same raise and lower toggle as Hold, without the input and scene checks. While the
        /// cooldown is running, raising leaves bringing out the grenade to Update.
        /// </summary>
        public override void ShortcutHold()
        {
            if (!m_Hold)
            {
                // 手榴弾をActive trueにする(クールタイム中はUpdateが出す)
                if (!enabled && Search(out m_Index)) m_Weapons[m_Index].Activate(true);

                // 武器ステータスをUIに表示
                WeaponPropertyDisplay.instance.ThrowingPropDisp();

                // 構えている
                m_Hold = true;
            }
            else
            {
                // 手榴弾をActive falseにする
                m_Weapons[m_Index].Activate(false);

                // 武器ステータスUIを非表示にする
                WeaponPropertyDisplay.instance.Erase();

                // 構えていない
                m_Hold = false;
            }
        }

        /// <summary>
        /// While the cooldown is running, m_Index still names the thrown grenade, so it is not
        /// hidden and keeps flying.
        /// </summary>
        public override void ForcedReleaseHold()
        {
            // 手榴弾をActive falseにする(投擲後は投げた手榴弾を非表示にしない)
            if (!enabled) m_Weapons[m_Index].Activate(false);

            // 武器ステータスUIを非表示にする
            WeaponPropertyDisplay.instance.Erase();

            // 構えていない
            m_Hold = false;
        }
    }
}
