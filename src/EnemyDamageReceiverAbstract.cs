/*
 * Turns weapon hits into HP changes on an enemy's controller. Derived receivers implement
 * GunDamage, MeleeDamage and ThrowDamage, and most route them through the shared helpers here.
 * CalcGunDamage scales attack by distance and a critical roll. DamageByGun or DamageByMelee then
 * finds the body part the ray struck and applies that part's multiplier, instant-kill,
 * parts-destruction and escape flags to m_Controller. Initialize must run before either helper,
 * because it fills the body-part array they loop over. HitArmor and Armored are static checks over
 * an EnemyArmor array, for receivers that have armor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public abstract class EnemyDamageReceiverAbstract : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the Inspector. Initialize and every damage path read its enemy name, HP and
        /// state setters, so it must be set before any of them run.
        /// </summary>
        public EnemyControllerAbstract m_Controller; // 対になる敵コントローラー
        /// <summary>
        /// Null until Initialize runs. Its element order is also the blend shape index that
        /// DamageByGun and DamageByMelee pass to PartsDestruction.
        /// </summary>
        private EnemyBodyData[] m_EnemyBodyDataArray; // 対になる敵の部位データ配列

        /// <summary>
        /// 銃ダメージ判定を行う関数(純粋仮想関数)(派生先で内容を書く)
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        public abstract void GunDamage(RaycastHit hit, float atk, float ran, int cri);

        /// <summary>
        /// 近接武器ダメージ判定を行う関数(純粋仮想関数)(派生先で内容を書く)
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <returns>近接武器が生きている敵に命中したらtrueを返す</returns>
        public abstract bool MeleeDamage(RaycastHit hit, float atk);

        /// <summary>
        /// 投擲武器ダメージ判定を行う関数(純粋仮想関数)(派生先で内容を書く)
        /// </summary>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        public abstract void ThrowDamage(float atk);

        /// <summary>
        /// 初期化関数
        /// </summary>
        public virtual void Initialize()
        {
            // 部位データの設定
            m_EnemyBodyDataArray = EnemyBaseData.GetEnemyBodyDataArray(m_Controller.GetEnemyName());
        }

        /// <summary>
        /// 銃ダメージの計算(Static関数)
        /// </summary>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="dist">銃弾の飛距離</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        /// <returns>計算したダメージ数値</returns>
        public static int CalcGunDamage(float atk, float ran, float dist, int cri)
        {
            int criMultiplier;

            // The roll happens once per call, and each success plays the critical sound, so one
            // shot should call this method only once.
            if (Critical(cri))
            {
                criMultiplier = 2;
            }
            else
            {
                criMultiplier = 1;
            }

            // This is the fraction of range left at the hit distance. With atk 50, ran 100 and
            // dist 30, final is 0.7, giving 35 damage, or 70 on a critical.
            float final = 1.0f - (dist / ran);

            // Damage never drops below a tenth of atk, even past full range where final goes
            // negative. With dist 95 and ran 100, final is 0.05, so 0.1 is used and atk 50 yields
            // 5.
            if (final < 0.1f)
            {
                return (int)(atk * criMultiplier * 0.1f);
            }
            else
            {
                // The int cast truncates, so 12.9 becomes 12.
                return (int)(atk * criMultiplier * final);
            }
        }

        /// <summary>
        /// 銃ダメージを与える
        /// </summary>
        /// <param name="hit">Raycastの判定情報</param>
        /// <param name="damage">ダメージ数値</param>
        public void DamageByGun(RaycastHit hit, int damage)
        {
            // Only the first body part whose Damage reports a hit is processed; every branch
            // leaves the loop after it.
            for (int i = 0; i < m_EnemyBodyDataArray.Length; i++)
            {
                // 対象の部位
                if (m_EnemyBodyDataArray[i].Damage(hit, damage,
                                                  m_Controller.GetEnemyName(),
                                                  out float mul,
                                                  out bool op,
                                                  out bool parts,
                                                  out bool normalEscape,
                                                  out bool crawlingEscape))
                {
                    // 即死させるかどうか
                    if (op)
                    {
                        // An instant kill passes the controller's current HP as the damage amount,
                        // whatever the weapon damage was.
                        m_Controller.DamageEvent(m_Controller.GetCurrentHP());
                    }
                    else
                    {
                        // The part multiplier is applied and the result truncated: 35 × 1.5 = 52.5
                        // becomes 52.
                        m_Controller.DamageEvent((int)(damage * mul));
                    }

                    // パーツが破壊可能かどうか
                    if (parts)
                    {
                        // i is the body-part index, and PartsDestruction uses it as a blend shape
                        // index.
                        PartsDestruction(i, hit);
                    }

                    // A dead enemy skips both escape states.
                    if (m_Controller.GetCurrentHP() <= 0)
                    {
                        break;
                    }

                    // 通常の逃走を行うかどうか
                    if (normalEscape)
                    {
                        m_Controller.SetNormalEscapeState();
                    }

                    // 匍匐逃走を行うかどうか
                    if (crawlingEscape)
                    {
                        // When both flags are set, the crawling escape is applied after the normal
                        // one.
                        m_Controller.SetCrawlingEscapeState();
                        break;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 近接武器ダメージを与える
        /// </summary>
        /// <param name="hit">Raycastの判定情報</param>
        /// <param name="damage">ダメージ数値</param>
        /// <returns>いずれかの部位にヒットしたらtrueを返す</returns>
        public bool DamageByMelee(RaycastHit hit, int damage)
        {
            // Part handling matches DamageByGun, with two differences: escape states are set only
            // while HP stays above zero, and the return value tells the caller whether any part
            // matched.
            for (int i = 0; i < m_EnemyBodyDataArray.Length; i++)
            {
                // 対象の部位
                if (m_EnemyBodyDataArray[i].Damage(hit, damage,
                                                  m_Controller.GetEnemyName(),
                                                  out float mul,
                                                  out bool op,
                                                  out bool parts,
                                                  out bool normalEscape,
                                                  out bool crawlingEscape))
                {
                    // 即死させるかどうか
                    if (op)
                    {
                        m_Controller.DamageEvent(m_Controller.GetCurrentHP());
                    }
                    else
                    {
                        m_Controller.DamageEvent((int)(damage * mul));
                    }

                    // パーツが破壊可能かどうか
                    if (parts)
                    {
                        PartsDestruction(i, hit);
                    }

                    // 見つかった敵が生存中だった
                    if (m_Controller.GetCurrentHP() > 0)
                    {
                        // 通常の逃走を行うかどうか
                        if (normalEscape)
                        {
                            m_Controller.SetNormalEscapeState();
                        }

                        // 匍匐逃走を行うかどうか
                        if (crawlingEscape)
                        {
                            m_Controller.SetCrawlingEscapeState();
                        }
                    }

                    return true; // ダメージを与えた
                }
            }

            // No body part claimed the hit, which includes the case of an empty body-part array.
            return false; // ダメージを与えず
        }

        /// <summary>
        /// クリティカル判定(Static関数)
        /// </summary>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        /// <returns>クリティカルが発生した場合は true を返す</returns>
        public static bool Critical(int cri)
        {
            // クリティカル判定
            if (UnityEngine.Random.Range(0, 100) < cri)
            {
                // Random.Range(0, 100) on ints yields 0 to 99. So cri 25 succeeds on 25 values in
                // 100, cri 0 never succeeds, and cri 100 or more always does.
                SoundManager.instance.PlaySE(SE.クリティカルヒット);
                return true;
            }

            return false;
        }

        /// <summary>
        /// パーツを破壊する
        /// </summary>
        /// <param name="index">ブレンドシェープのインデックス番号</param>
        /// <param name="hit">Rayの判定情報</param>
        private void PartsDestruction(int index, RaycastHit hit)
        {
            // シェイプの数がindex番号以下のとき
            if (m_Controller.m_Skin.sharedMesh.blendShapeCount <= index)
            {
                // A mesh with no more blend shapes than the part index is left alone. For example,
                // with 4 shapes, index 4 returns here with no bleed or sound.
                return;
            }

            // パーツを破壊
            m_Controller.m_Skin.SetBlendShapeWeight(index, 100.0f);

            // パーティクル再生
            ParticleSystemContainer.instance.HeavyBleed(hit.point);

            // 効果音再生
            SoundManager.instance.PlaySE(SE.クリティカルヒット);
        }

        /// <summary>
        /// 通常のダメージを与える
        /// </summary>
        /// <param name="damage">ダメージ数値</param>
        public void Damage(int damage)
        {
            // The raw amount goes straight to the controller, with no body-part lookup, multiplier
            // or parts destruction. The ThrowDamage overrides use this path.
            m_Controller.DamageEvent(damage);
        }

        /// <summary>
        /// 装甲からのレイヒットチェック(主に近接武器, 投擲武器用)
        /// </summary>
        /// <param name="hit">Rayの判定情報</param>
        /// <param name="armorArray">敵の装甲配列</param>
        /// <param name="armor">装甲を記憶する</param>
        /// <returns>敵の装甲とレイが接触していたらtrueを返す</returns>
        public static bool HitArmor(RaycastHit hit, EnemyArmor[] armorArray, out EnemyArmor armor)
        {
            // The first armor whose m_ArmorObj is the hit GameObject wins; armor is null when none
            // match.
            for (int i = 0; i < armorArray.Length; i++)
            {
                // ヒットしたものがArmorと同じ
                if (hit.transform.gameObject == armorArray[i].m_ArmorObj)
                {
                    armor = armorArray[i];
                    return true;
                }
            }

            armor = null;
            return false;
        }

        /// <summary>
        /// 敵の装甲状態をチェックする
        /// </summary>
        /// <param name="armorArray">敵の装甲配列</param>
        /// <returns>一つでも装甲HPが0より大きいものがあったらtrueを返す</returns>
        public static bool Armored(EnemyArmor[] armorArray)
        {
            // Returns true as soon as any armor has ArmorHP above zero; an empty array gives
            // false.
            for (int i = 0; i < armorArray.Length; i++)
            {
                if (armorArray[i].ArmorHP > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ダメージ無効化のスイッチを切り替える
        /// </summary>
        /// <param name="b">切り替え変数</param>
        public virtual void SwitchDamageNullification(bool b)
        {
            // 無し
        }
    }
}
