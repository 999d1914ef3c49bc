/*
 * Tracks which WeaponController is equipped and routes player input to it. m_Weapons is a fixed
 * slot table: index 0 is used when there is no current weapon or the item is not listed, and 1–10
 * map to specific item names. InitialEquip and ShortcutEquipSub translate GManager's m_CurWeapon
 * into a slot and refresh that controller's stats. Action first handles shortcut keys, then calls
 * Hold, Zoom, Attack, Reload and Guard on the equipped controller in that order. The static
 * instance lets weapons call Unequip and CheckEnemyEar.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Serializable, so it can live as a plain field inside a Unity component with its arrays set
    /// in the Inspector.
    /// </summary>
    [Serializable]
    public class PlayerWeaponManager
    {
        // インスタンス
        public static PlayerWeaponManager instance;

        // 装備
        public WeaponController m_Weapon;
        // 所有
        public WeaponController[] m_Weapons;

        // 敵の銃声検知スクリプト
        public EnemyEarSearchBase[] m_EnemyEarArray;

        /// <summary>
        /// instance points at whichever object was constructed most recently.
        /// </summary>
        public PlayerWeaponManager()
        {
            // Weapon controllers reach this object only through this static, for example for
            // CheckEnemyEar and Unequip.
            instance = this;
        }

        /// <summary>
        /// With no current weapon, this selects slot 0 and returns without releasing the previously
        /// held weapon. Otherwise it releases the old controller first, then picks the slot.
        /// m_Weapons needs at least 11 entries for the listed items.
        /// </summary>
        public void InitialEquip()
        {
            // 装備しているものがあるか
            if (GManager.instance.m_GameData.m_CurWeapon == null)
            {
                // This path skips ForcedReleaseHold, unlike the path below.
                m_Weapon = m_Weapons[0];

                return;
            }

            // 武器が選択されていたら装備解除処理を呼ぶ
            if (m_Weapon != null) m_Weapon.ForcedReleaseHold();

            // For example, a current weapon named ショットガン selects m_Weapons[2] and reloads its
            // stats through PropsUpdate.
            switch (GManager.instance.m_GameData.m_CurWeapon.m_ItemName)
            {
                case ItemName.ハンドガン:
                    m_Weapon = m_Weapons[1];
                    // PropsUpdate must follow the slot change so the new controller reads this
                    // item's parameters.
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.ショットガン:
                    m_Weapon = m_Weapons[2];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.サブマシンガン:
                    m_Weapon = m_Weapons[3];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.ライフル:
                    m_Weapon = m_Weapons[4];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.マグナム:
                    m_Weapon = m_Weapons[5];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.傘:
                    m_Weapon = m_Weapons[6];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.サバイバルナイフ:
                    m_Weapon = m_Weapons[7];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.鉄パイプ:
                    m_Weapon = m_Weapons[8];
                    m_Weapon.PropsUpdate();

                    break;

                case ItemName.刀剣:
                    m_Weapon = m_Weapons[9];
                    m_Weapon.PropsUpdate();

                    break;

                // The grenade slot skips PropsUpdate. ThrowingController does not override it, so
                // the call would do nothing.
                case ItemName.手榴弾:
                    m_Weapon = m_Weapons[10];

                    break;

                // An item name not listed here falls back to slot 0 without a stats refresh.
                default:
                    m_Weapon = m_Weapons[0];

                    break;
            }
        }

        /// <summary>
        /// Shortcut keys are handled first, so a weapon equipped by a shortcut receives the
        /// remaining calls in the same pass. Hooks a weapon does not override, such as Zoom on
        /// MeleeController, fall through to WeaponController's empty methods.
        /// </summary>
        public void Action()
        {
            // （装備するかしないかの）ショートカット装備処理
            ShortcutEquip();

            // 武器を持ってない時は、ここまで処理が進まないように抜ける
            if (m_Weapon == null) return;

            // 持ち運ぶ
            m_Weapon.Hold();
            // ズームする
            m_Weapon.Zoom();
            // 攻撃
            m_Weapon.Attack();
            // リロードする
            m_Weapon.Reload();
            // 防御
            m_Weapon.Guard();
        }

        // 武器から手を離す
        public void Unequip()
        {
            // 武器所持情報更新
            GManager.instance.m_GameData.m_CurWeapon = null;
            // 武器無しを装備
            m_Weapon = m_Weapons[0];
        }

        // 敵の銃声検知チェック
        public void CheckEnemyEar()
        {
            // Nullなら、戻る
            if (m_EnemyEarArray == null) return;

            // 配列のすべて要素に対し、銃声検知方法を呼ぶ
            for (int i = 0; i < m_EnemyEarArray.Length; i++)
            {
                // Each listener is passed its own transform. A null array is skipped, but a null
                // element inside it is not checked.
                m_EnemyEarArray[i].GunShootEvent(m_EnemyEarArray[i].transform);
            }
        }

        // 武器を強制的に持ち上げた状態から戻す
        public void ForcedReleaseHold()
        {
            // 武器を持ってない時は、ここまで処理が進まないように抜ける
            if (m_Weapon == null) return;

            // Lets the current weapon hide its model and the HUD panel, for example before a scene
            // change or a shortcut swap.
            m_Weapon.ForcedReleaseHold();
        }

        // （装備するかしないかの）ショートカット装備処理
        public void ShortcutEquip()
        {
            // Does nothing in SceneName.駅_通常世界. Only the first shortcut pressed this frame,
            // checked in order 1 to 4, is handled. An empty shortcut entry leaves the current
            // weapon unchanged.
            if (GManager.instance.m_GameData.m_CurScene == SceneName.駅_通常世界) return;

            if (InputManager.instance.m_InputAction.Game.Shortcut1.WasPressedThisFrame())
            {
                // m_ShortcutKey needs at least four entries, because each branch indexes it
                // directly.
                if (GManager.instance.m_GameData.m_ShortcutKey[0] != null)
                {
                    // The stored shortcut entry becomes the current weapon before the slot switch
                    // reads its item name.
                    GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ShortcutKey[0];
                    ShortcutEquipSub();
                }
            }
            else if (InputManager.instance.m_InputAction.Game.Shortcut2.WasPressedThisFrame())
            {
                if (GManager.instance.m_GameData.m_ShortcutKey[1] != null)
                {
                    GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ShortcutKey[1];
                    ShortcutEquipSub();
                }
            }
            else if (InputManager.instance.m_InputAction.Game.Shortcut3.WasPressedThisFrame())
            {
                if (GManager.instance.m_GameData.m_ShortcutKey[2] != null)
                {
                    GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ShortcutKey[2];
                    ShortcutEquipSub();
                }
            }
            else if (InputManager.instance.m_InputAction.Game.Shortcut4.WasPressedThisFrame())
            {
                if (GManager.instance.m_GameData.m_ShortcutKey[3] != null)
                {
                    GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ShortcutKey[3];
                    ShortcutEquipSub();
                }
            }
        }

        // ショートカット装備のサブメソッド
        private void ShortcutEquipSub()
        {
            // 武器解除
            ForcedReleaseHold();

            // The old weapon is always released first, so even re-pressing the shortcut for the
            // weapon already held goes through release and ShortcutHold, and ends with it raised.
            switch (GManager.instance.m_GameData.m_CurWeapon.m_ItemName)
            {
                case ItemName.ハンドガン:
                    m_Weapon = m_Weapons[1];
                    m_Weapon.PropsUpdate();
                    // ShortcutHold comes after PropsUpdate, so the HUD panel it refreshes shows
                    // the new weapon.
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.ショットガン:
                    m_Weapon = m_Weapons[2];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.サブマシンガン:
                    m_Weapon = m_Weapons[3];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.ライフル:
                    m_Weapon = m_Weapons[4];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.マグナム:
                    m_Weapon = m_Weapons[5];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.傘:
                    m_Weapon = m_Weapons[6];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.サバイバルナイフ:
                    m_Weapon = m_Weapons[7];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.鉄パイプ:
                    m_Weapon = m_Weapons[8];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.刀剣:
                    m_Weapon = m_Weapons[9];
                    m_Weapon.PropsUpdate();
                    m_Weapon.ShortcutHold();

                    break;

                case ItemName.手榴弾:
                    // No PropsUpdate here, for the same reason as in InitialEquip.
                    m_Weapon = m_Weapons[10];
                    m_Weapon.ShortcutHold();

                    break;

                default:
                    m_Weapon = m_Weapons[0];
                    m_Weapon.ShortcutHold();

                    break;
            }
        }
    }
}
