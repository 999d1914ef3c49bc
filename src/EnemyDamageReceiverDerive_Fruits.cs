/*
 * A receiver for an enemy whose HP lives in fruit objects instead of body parts. Initialize
 * spreads the enemy's initial HP evenly over up to three randomly chosen fruits and hides the rest
 * with zero HP. Gun, melee and thrown hits damage fruits directly and notify the controller with
 * zero damage. Once every fruit is at zero or below, the controller receives its current HP as
 * damage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyDamageReceiverDerive_Fruits : EnemyDamageReceiverAbstract
    {
        [Header("果実配列")]

        [SerializeField] private EnemyFruits[] m_Fruits;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // 即死出来るように初期体力を取得
            int initial = EnemyBaseData.GetInitialHP(m_Controller.GetEnemyName());

            // ランダムに要素を取得する
            GetFruitsList(out List<int> activeList, out List<int> inactiveList);

            // HPは弱点個所に均等に割る
            initial /= activeList.Count;

            // 弱点個所、HPを割り振る
            for(int i = 0; i < activeList.Count; i++)
            {
                int a = activeList[i];

                // Integer division decides each share: 300 HP over 3 fruits gives 100 each, while
                // 100 HP gives 33 each and drops 1.
                m_Fruits[a].Init(initial);
            }

            // 余りは0 (HPバーを減らしたい時があるのでそのために)
            for(int i = 0; i < inactiveList.Count; i++)
            {
                int a = inactiveList[i];

                // These fruits are hidden and unhittable, and CheckAllFruits already counts them
                // as zero.
                m_Fruits[a].Init(0);
            }
        }

        /// <summary>
        /// ランダムに要素を選別して返す
        /// </summary>
        /// <param name="activeList">弱点リスト</param>
        /// <param name="inactiveList">弱点以外リスト</param>
        private void GetFruitsList(out List<int> activeList, out List<int> inactiveList)
        {
            activeList = new List<int>();
            inactiveList = new List<int>();

            // full active
            for (int i = 0; i < m_Fruits.Length; i++)
            {
                // Every fruit index starts out active.
                activeList.Add(i);
            }

            // lock activeList == 3
            while (activeList.Count > 3)
            {
                // Random indices move to inactiveList until three remain. Five fruits end as 3
                // active and 2 inactive; three or fewer all stay active.
                int i = Random.Range(0, activeList.Count);

                inactiveList.Add(activeList[i]);

                // Remove deletes the first equal value, which is element i because every index is
                // unique.
                activeList.Remove(activeList[i]);
            }
        }

        /// <summary>
        /// 銃ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        public override void GunDamage(RaycastHit hit, float atk, float ran, int cri)
        {
            // ヒットチェック
            for(int i = 0; i < m_Fruits.Length; i++)
            {
                // ダメージを与える
                if (m_Fruits[i].HitCheck(hit))
                {
                    // Only the first fruit whose transform was hit takes damage. The controller is
                    // then sent 0 damage, so its HP only drops once all fruits are gone.
                    int damage = CalcGunDamage(atk, ran, hit.distance, cri);

                    // 果実ダメージ処理
                    m_Fruits[i].DamageEvent(damage);

                    // 敵ダメージ処理
                    m_Controller.DamageEvent(0);

                    break;
                }
            }

            // 全ての果実のHPがゼロに達しているか
            if (CheckAllFruits())
            {
                // This runs after every shot, even a miss, so the kill lands as soon as the last
                // fruit reaches zero.
                m_Controller.DamageEvent(m_Controller.GetCurrentHP());
            }
        }

        /// <summary>
        /// 近接武器ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        public override bool MeleeDamage(RaycastHit hit, float atk)
        {
            // ヒットチェック
            for (int i = 0; i < m_Fruits.Length; i++)
            {
                // ダメージを与える
                if (m_Fruits[i].HitCheck(hit))
                {
                    int damage = (int)atk;

                    // 果実ダメージ処理
                    m_Fruits[i].DamageEvent(damage);

                    // 敵ダメージ処理
                    m_Controller.DamageEvent(0);

                    break;
                }
            }

            // 全ての果実のHPがゼロに達しているか
            if (CheckAllFruits())
            {
                m_Controller.DamageEvent(m_Controller.GetCurrentHP());
            }

            // Returns true whether or not any fruit was hit.
            return true;
        }

        public override void ThrowDamage(float atk)
        {
            // A throw hits every fruit, including hidden zero-HP ones, and each one still emits
            // particles and plays its sound.
            for (int i = 0; i < m_Fruits.Length; i++)
            {
                // 果実ダメージ処理
                m_Fruits[i].DamageEvent((int)atk);
            }

            // 敵の体力の減少処理
            m_Controller.DamageEvent(0);

            if (CheckAllFruits())
            {
                m_Controller.DamageEvent(m_Controller.GetCurrentHP());
            }
        }

        /// <summary>
        /// 全ての果実のHpゼロチェックを行う
        /// </summary>
        /// <returns>見つかった果実のHPが0より大きい値ならfalseを返す</returns>
        private bool CheckAllFruits()
        {
            // An empty fruit array counts as all fruits at zero.
            for (int i = 0; i < m_Fruits.Length; i++)
            {
                if (!m_Fruits[i].HpZeroCheck())
                {
                    return false;
                }
            }

            return true;
        }
    }
}
