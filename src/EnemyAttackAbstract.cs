/*
 * Runs one enemy's attack cycle as a per-frame state machine that derived classes step through
 * from their Execute overrides. Init groups the supplied weapons by the attacks they offer in the
 * given phase, using the EnemyAttackData tables. It then picks one attack at random and caches its
 * animator hash and squared start range. Start cross-fades to that hash, Attack waits for the clip
 * to finish, WaitForExitTime adds a 0.2 second pause, and Exit stops the weapons and picks the
 * next attack. m_CurState and m_Index are the shared state each step reads, and SetState can force
 * any state from outside.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZaldaLia
{
    /// <summary>
    /// Init must run before any other member, because the steps index m_AttackDataArray by m_Index.
    /// Start(Animator) starts the weapons itself. Start(NavMeshAgent, Animator) only halts the
    /// agent, turns it toward the player and plays the clip; it does not start weapons, and
    /// EnemyAttackDerive_Normal does that before calling it. Both return and stay in State.開始 while
    /// layer 0 is in a transition, so the caller simply retries on the next frame.
    /// </summary>
    public abstract class EnemyAttackAbstract
    {
        #region 変数

        /// <summary>
        /// Current step of the cycle. Derived Execute methods switch on it, and it returns to
        /// State.開始 after Exit.
        /// </summary>
        public State m_CurState;

        /// <summary>
        /// Holds one entry per distinct attack valid in the phase, each listing every weapon that
        /// can perform it. Init builds it once.
        /// </summary>
        public AttackData[] m_AttackDataArray;

        /// <summary>
        /// Position of the current attack in m_AttackDataArray, from 0 to Length - 1. Exit relies
        /// on it still pointing at the weapons that were started.
        /// </summary>
        public int m_Index;

        // ハッシュ値
        public int m_Hash;

        // 最大距離(二乗値)
        public int m_SqrAttackStartMaxRange;

        // 時間カウンター
        private float m_TimeCounter;

        // 待ち時間
        private const float m_WaitTime = 0.2f;

        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Init(EnemyName enemyName, int targetPhase, params EnemyWeaponObjectBase[] weaponArray)
        {
            // 武器
            InitWeapons(enemyName, weaponArray);

            // 有効な攻撃先データを格納
            m_AttackDataArray = GetAttackDataArray(targetPhase, weaponArray);

            // 攻撃を選択
            SelectNextAttack();

            // 時間カウンターを初期化
            m_TimeCounter = 0f;

            // 現在の状態を初期化
            m_CurState = State.開始;
        }

        /// <summary>
        /// 使用する武器の初期化
        /// </summary>
        private void InitWeapons(EnemyName enemyName, params EnemyWeaponObjectBase[] weaponArray)
        {
            // Each weapon is bound to the enemy and put in its not-attacking state before any
            // attack can start it.
            for (int i = 0; i < weaponArray.Length; i++)
            {
                weaponArray[i].ApplyCharacter(enemyName);
                weaponArray[i].ExitAttack();
            }
        }

        /// <summary>
        /// 有効な攻撃データを格納して取得する
        /// </summary>
        private AttackData[] GetAttackDataArray(int targetPhase, params EnemyWeaponObjectBase[] weaponArray)
        {
            // Weapons that share an attack are merged into one entry. If weapon A offers 殴る and 振る
            // and weapon B offers 振る, the result is 殴る with [A] and 振る with [A, B], so starting 振る
            // drives both weapons.
            List<AttackData> attackList = new List<AttackData>();

            for (int i = 0; i < weaponArray.Length; i++)
            {
                // The attacks each weapon supports come from the static weapon table, keyed by the
                // weapon's m_WeaponName.
                EnemyAttackName[] attackArray = EnemyWeaponData.GetAttackArray(weaponArray[i].m_WeaponName);

                for (int j = 0; j < attackArray.Length; j++)
                {
                    // 指定フェーズでなければ処理をスキップ
                    if (!PhaseCheck(attackArray[j], targetPhase)) continue;

                    // 既に登録済み(攻撃の種類)であるならば、武器を登録する。
                    if (AttackContain(attackList, attackArray[j], out int index))
                    {
                        // An attack already listed by an earlier weapon gains this weapon instead
                        // of a duplicate entry.
                        attackList[index].Add(weaponArray[i]);
                        continue;
                    }

                    // まだ登録されていないので、新しいリストを生成する。
                    attackList.Add(new AttackData(attackArray[j], weaponArray[i]));
                }
            }

            // The result is empty if no weapon offers an attack for targetPhase. Init needs at
            // least one entry, because SelectNextAttack indexes the array right away.
            return attackList.ToArray();
        }

        /// <summary>
        /// 指定フェーズかチェックする
        /// </summary>
        private bool PhaseCheck(EnemyAttackName attackName, int targetPhase)
        {
            // Linear scan of the phase list. For example, 回転斬り lists 0, 1 and 2, so it passes for
            // targetPhase 2 but not for 3.
            foreach (int phase in EnemyAttackData.GetPhase(attackName))
            {
                if (phase == targetPhase) return true;
            }

            return false;
        }

        /// <summary>
        /// 現在選ばれている攻撃を格納しているかチェックする
        /// </summary>
        private bool AttackContain(List<AttackData> list, EnemyAttackName attackName, out int index)
        {
            // Returns the first entry with the same attack name. Entries are never duplicated, so
            // at most one can match.
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].Contain(attackName)) continue;

                index = i;
                return true;
            }

            // index is set to 0 only to satisfy the out parameter; the caller ignores it when the
            // result is false.
            index = 0;
            return false;
        }

        /// <summary>
        /// 攻撃をランダムに選択してプロパティに設定する
        /// </summary>
        public virtual void SelectNextAttack()
        {
            // ランダムな配列を取得
            m_Index = Random.Range(0, m_AttackDataArray.Length);

            // プロパティに設定
            SetAttackProps(m_AttackDataArray[m_Index]);

            // 武器に対して、専門の攻撃である場合、ダメージを乗算させる
            m_AttackDataArray[m_Index].WeaponsApplyTechnicalMultiplier();
        }

        /// <summary>
        /// 攻撃からプロパティを設定する
        /// </summary>
        private void SetAttackProps(AttackData attackData)
        {
            m_Hash = EnemyAttackData.GetHash(attackData.m_AttackName);
            m_SqrAttackStartMaxRange = EnemyAttackData.GetSqrAttackStartMaxRange(attackData.m_AttackName);
        }

        /// <summary>
        /// 指定距離内であるかチェックする
        /// </summary>
        public bool CheckSqrDist(Transform enemy) => Vector3.SqrMagnitude(PlayerManager.m_GroundPos - enemy.position) <= m_SqrAttackStartMaxRange;


        // 実行
        public virtual bool Execute(Animator anim) => false;
        /// <summary>
        /// Both Execute overloads return false by default, and each derived class overrides the one
        /// it is driven by. A true result means Exit has run and the next attack is already
        /// selected.
        /// </summary>
        public virtual bool Execute(UnityEngine.AI.NavMeshAgent agent, Animator anim) => false;


        // 開始
        public void Start(Animator anim)
        {
            // アニメーションがトランジション中であるならば処理をスキップ
            if (anim.IsInTransition(0)) return;


            // 攻撃開始
            m_AttackDataArray[m_Index].WeaponsStartAttack();


            // アニメーション開始
            anim.CrossFade(m_Hash, 0.1f);


            // 状態を更新
            m_CurState = State.実行中;
        }
        /// <summary>
        /// 開始
        /// </summary>
        public virtual void Start(UnityEngine.AI.NavMeshAgent agent, Animator anim)
        {
            // アニメーションがトランジション中であるならば処理をスキップ
            if (anim.IsInTransition(0)) return;


            // ナビメッシュエージェントが運動していたら停止させる
            if (!agent.isStopped) agent.isStopped = true;


            // 経路情報をリセット
            agent.ResetPath();


            // アニメーション開始
            anim.CrossFade(m_Hash, 0.1f);


            // プレイヤーの方向を向かせる
            agent.transform.LookAt(PlayerManager.m_GroundPos);


            // アニメーターにパラメーター送信(攻撃モーション時)
            EnemyAttackBlendTreeController.SetParameter(anim);


            // 状態を更新
            m_CurState = State.実行中;
        }


        // 攻撃
        /// <summary>
        /// 攻撃中処理
        /// </summary>
        public virtual void Attack(Animator anim)
        {
            // 現在のアニメーション情報を取得
            var animInfo = anim.GetCurrentAnimatorStateInfo(0);


            // ハッシュ値が同じであり、規定値以上であるならば、状態を終了待機へ更新
            if (animInfo.shortNameHash == m_Hash && animInfo.normalizedTime >= 1f) m_CurState = State.終了待機;
        }

        // 終了待機
        /// <summary>
        /// 終了待機処理
        /// </summary>
        public virtual void WaitForExitTime()
        {
            // 時間を加算
            m_TimeCounter += Time.deltaTime;


            // 待ち時間が規定値に達したならば、終了状態に更新
            if (m_TimeCounter >= m_WaitTime)
            {
                // Reset before leaving so the next pause starts from zero. At 60 frames per
                // second, about 12 calls of roughly 0.0167 s reach the 0.2 s wait.
                m_TimeCounter = 0f;
                m_CurState = State.終了;
            }
        }


        // 終了
        /// <summary>
        /// 終了
        /// </summary>
        public virtual bool Exit()
        {
            // 攻撃終了
            m_AttackDataArray[m_Index].WeaponsExitAttack();


            // 次の攻撃を選択
            SelectNextAttack();


            // 値を初期化
            m_TimeCounter = 0f;


            // 状態を更新
            m_CurState = State.開始;


            // The current weapons are exited before SelectNextAttack replaces m_Index. In the
            // other order, the newly chosen attack's weapons would be stopped and the old ones
            // left attacking. Returning true tells the Execute caller the attack is complete.
            return true;
        }

        /// <summary>
        /// 死亡処理
        /// </summary>
        public void Dead()
        {
            // 使用されている武器を終了状態にする
            for (int i = 0; i < m_AttackDataArray.Length; i++) m_AttackDataArray[i].WeaponsExitAttack();
        }

        /// <summary>
        /// パワーアップ
        /// </summary>
        public void PowerUp(float multiplier, params EnemyWeaponObjectBase[] weapons)
        {
            // Only the weapons passed in are powered up, whether or not they appear in
            // m_AttackDataArray.
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].PowerUp(multiplier);
            }
        }

        // 状態を強制的に変更する
        public void SetState(State state) => m_CurState = state;

        // 状態
        public enum State
        {
            /// <summary>
            /// The base cycle uses 開始, 実行中, 終了待機 and 終了. The throw path in EnemyAttackDerive_Normal
            /// adds 発射 through 補充完了待機, and イベント中 idles until SetState moves it on.
            /// </summary>
            開始,
            実行中,
            発射,
            補充待機,
            補充,
            補充完了待機,
            終了待機,
            終了,
            イベント中,
        }

        /// <summary>
        /// Groups the weapons that perform one attack so they are started, stopped and given the
        /// multiplier together.
        /// </summary>
        public class AttackData
        {
            // 攻撃の種類
            public EnemyAttackName m_AttackName;

            // 武器
            public List<EnemyWeaponObjectBase> m_Weapons;


            public AttackData(EnemyAttackName attackName, EnemyWeaponObjectBase weapon)
            {
                m_AttackName = attackName;

                // Created with its first weapon; later weapons that share the attack are appended
                // through Add.
                m_Weapons = new List<EnemyWeaponObjectBase> { weapon };
            }

            /// <summary>
            /// 指定のパターンを格納しているかチェックする
            /// </summary>
            public bool Contain(EnemyAttackName attackName) => m_AttackName == attackName;

            /// <summary>
            /// 武器を使用する攻撃リストに追加する
            /// </summary>
            public void Add(EnemyWeaponObjectBase weapon) => m_Weapons.Add(weapon);

            // リストに格納されている武器に対して使用されている攻撃が専門であるならば、ダメージを乗算させる
            public void WeaponsApplyTechnicalMultiplier()
            {
                for (int i = 0; i < m_Weapons.Count; i++)
                {
                    m_Weapons[i].ApplyTechnicalMultiplier(m_AttackName);
                }
            }

            // 全ての武器を使用状態にする
            public void WeaponsStartAttack()
            {
                for (int i = 0; i < m_Weapons.Count; i++)
                {
                    m_Weapons[i].StartAttack();
                }
            }

            // 全ての武器を未使用状態にする
            public void WeaponsExitAttack()
            {
                for (int i = 0; i < m_Weapons.Count; i++)
                {
                    m_Weapons[i].ExitAttack();
                }
            }
        }
    }
}
