/*
 * Shared base for every gun. It reads the equipped weapon's levelled stats into static fields and
 * toggles the gun's parent object and the stat display when holding. It also refills the magazine
 * from matching ammo slots and turns raycast hits into damage, blood and bullet decals. Subclasses
 * gate these calls on scene and input, then add their own sounds and firing. Because the stats are
 * static, every gun instance reads whatever the last PropsUpdate wrote, so PropsUpdate must run
 * for the equipped weapon before Hold, Attack or Reload use m_MaxCap or the others.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class GunController : WeaponController
    {
        #region 変数定義

        [Header("銃器名")]
        public ItemName m_GunName;

        /// <summary>
        /// Ammo item name that Reload and the subclasses' reload sounds look for in the inventory
        /// slots.
        /// </summary>
        [Header("弾薬名")]
        public ItemName m_BulletName;

        /// <summary>
        /// Damage passed to the enemy receiver together with m_Ran and m_Cri.
        /// </summary>
        public static int   m_Atk;
        /// <summary>
        /// Attack animation speed, already divided by 10 in PropsUpdate.
        /// </summary>
        public static float m_Spd;
        /// <summary>
        /// Used by subclasses as the raycast distance and also passed to the damage receiver.
        /// </summary>
        public static int   m_Ran;
        public static int   m_Cri;
        /// <summary>
        /// Magazine size. Reload fills up to it, and the stat display receives it on every refresh.
        /// </summary>
        public static int   m_MaxCap;

        /// <summary>
        /// アニメーター
        /// </summary>
        [Header("アニメーター")]
        public Animator m_Anim;

        /// <summary>
        /// 空薬莢排出位置
        /// </summary>
        [Header("空薬莢排出位置")]
        public Transform m_EmptyCartridgeDischargePos;

        /// <summary>
        /// レイヤーマスク
        /// </summary>
        [Header("レイヤーマスク(ここに登録したものに衝突する)")]
        public LayerMask m_LayerMask;

        #endregion

        #region プロパティ定義

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 装備品性能の更新処理
        /// </summary>
        public override void PropsUpdate()
        {
            // 現在の装備している銃器の名前を取得
            ItemName gun = GManager.instance.m_GameData.m_CurWeapon.m_ItemName;

            // 銃器パラメータ取得
            m_Atk    = ItemInformation.GetGunParameter(gun, ItemInformation.GunParameterName.攻撃力,     GManager.instance.m_GameData.m_CurWeapon.GetAtkLevel());
            // The table value is scaled down by ten for the animator. For example, a stored 15
            // gives a playback speed of 1.5.
            m_Spd    = ItemInformation.GetGunParameter(gun, ItemInformation.GunParameterName.連射速度,     GManager.instance.m_GameData.m_CurWeapon.GetSpdLevel()) / 10f;
            m_Ran    = ItemInformation.GetGunParameter(gun, ItemInformation.GunParameterName.射程距離,     GManager.instance.m_GameData.m_CurWeapon.GetRanLevel());
            m_Cri    = ItemInformation.GetGunParameter(gun, ItemInformation.GunParameterName.クリティカル率, GManager.instance.m_GameData.m_CurWeapon.GetCriLevel());
            m_MaxCap = ItemInformation.GetGunParameter(gun, ItemInformation.GunParameterName.最大装弾数,     GManager.instance.m_GameData.m_CurWeapon.GetCapLevel());
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void Hold()
        {
            // 武器を構えていない場合
            if (!m_Hold)
            {
                // 武器を構える
                transform.parent.gameObject.SetActive(true); // 銃器を表示
                // The display shows the current static m_MaxCap, so the value comes from the last
                // PropsUpdate.
                WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap); // 銃器性能表示
                m_Hold = true;
            }
            // 武器を構えている場合
            else
            {
                // 武器をしまう
                transform.parent.gameObject.SetActive(false); // 銃器を非表示
                WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
                m_Hold = false;
            }
        }

        /// <summary>
        /// リロード
        /// </summary>
        public override void Reload()
        {
            // 持ち物スロット最大数回繰り返す
            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                // 今Rキーで更新できる持ち物の名前と一致したら
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == m_BulletName)
                {
                    // 現在の装弾数を取得
                    int nowCap = GManager.instance.m_GameData.m_CurWeapon.GetCurrentCapacity();

                    // 更新できる弾の個数を計算
                    int nowCanUpdateNum = m_MaxCap - nowCap;

                    // 弾が余ってるかどうかチェック
                    if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_Number > nowCanUpdateNum) // 余っていたら
                    {
                        // 更新できる弾の分だけ補充
                        GManager.instance.m_GameData.m_CurWeapon.Replenishment(nowCanUpdateNum);

                        // 使用した分の弾の個数分だけ弾の所持数を消費
                        if (!GManager.instance.m_GameData.m_ItemsInPossession[i].Consume(nowCanUpdateNum))
                        {
                            // 万が一消費に失敗したら
                            break;
                        }

                        // 今Rキーで更新する持ち物の所持数を0にする
                        GManager.instance.m_GameData.m_ItemsInPossession[i].Init();
                        // The loop ends here once a slot held more rounds than the magazine
                        // lacked. For example, with max 10, loaded 3 and a slot of 12,
                        // Replenishment(7) and Consume(7) run. A slot holding 7 or fewer takes the
                        // else path instead: it hands over its whole count and the loop continues
                        // to later slots with the same ammo name.
                        break;
                    }
                    else // 余っていない場合
                    {
                        // 残りの弾を全部補充する
                        GManager.instance.m_GameData.m_CurWeapon.Replenishment(GManager.instance.m_GameData.m_ItemsInPossession[i].m_Number);
                    }

                    // 今Rキーで更新する持ち物の所持数を0にする
                    GManager.instance.m_GameData.m_ItemsInPossession[i].Init();
                }
            }

            // リロード後に銃器性能表示を行う
            WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap);
        }

        /// <summary>
        /// ダメージ・血の投影
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="effect">当たったときに血のパーティクルを出現させるかどうか(散弾銃など空中にダメージを与えられる武器の場合は一回だけパーティクルを出現させるようにしなければいけないから)</param>
        public void DamageAndBloodProjection(RaycastHit hit, bool effect)
        {
            // 敵のダメージメソッド持っていたら
            if (EnemyDamageReceiverContainer.instance.GetEnemyDamageReceiver(hit.transform.root, out EnemyDamageReceiverAbstract receiver))
            {
                // ダメージを与える
                // 話がそれるがこの処理が重いとかそんな噂を聞かないのはRaycastHitは構造体だから
                receiver.GunDamage(hit, m_Atk, m_Ran, m_Cri);
            }

            // 当たったときに血のパーティクルを出現させるかどうか
            if (effect)
            {
                // 被弾した位置に血の投影
                ProjectorContainer.instance.Blood(hit.point, -hit.normal, hit.transform);

                // 血しぶきパーティクル発射
                ParticleSystemContainer.instance.BloodSplatter(hit.transform, hit.point, hit.normal);
            }
        }

        /// <summary>
        /// 弾の投影
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="hit"></param>
        public void BulletProjection(Ray ray, RaycastHit hit)
        {
            // 被弾した位置に弾の投影
            ProjectorContainer.instance.Bullet(hit.point, ray.direction, hit.transform);
        }

        /// <summary>
        /// 武器を構えるときの処理
        /// </summary>
        public override void ShortcutHold()
        {
            // 武器を構えていない場合
            if (!m_Hold)
            {
                // 武器を構える
                transform.parent.gameObject.SetActive(true); // 銃器を表示
                // This is the same toggle as Hold. The subclasses put scene and input checks in
                // front of Hold, but ShortcutHold reaches the toggle without them.
                WeaponPropertyDisplay.instance.GunPropDisp(m_MaxCap); // 銃器性能表示
                m_Hold = true;
            }
            // 武器を構えている場合
            else
            {
                // 武器をしまう
                transform.parent.gameObject.SetActive(false); // 銃器を非表示
                WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
                m_Hold = false;
            }
        }

        /// <summary>
        /// 強制的に構えを解除するときの処理
        /// </summary>
        public override void ForcedReleaseHold()
        {
            // 武器をしまう
            transform.parent.gameObject.SetActive(false); // 銃器を非表示
            // Unlike the two toggles, this always ends with the gun hidden and m_Hold false,
            // whatever the current state.
            WeaponPropertyDisplay.instance.Erase(); // 銃器性能非表示
            m_Hold = false;
        }

        #endregion
    }
}
