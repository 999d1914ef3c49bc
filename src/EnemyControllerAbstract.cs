/*
 * Serves as the base for enemy controllers. It holds the scene components and the behaviour
 * objects for waiting, patrolling, chasing, attacking and the rest; derived classes create these
 * in their Init methods and drive them from their own Update. Abstract members fix the contract
 * for HP, name, damage, culling and return, while the escape and Found hooks default to doing
 * nothing.
 */
using UnityEngine;
using UnityEngine.AI;         // ナビ

namespace ZaldaLia
{
    public abstract class EnemyControllerAbstract : MonoBehaviour     // エネミーコントローラー
    {
        [Header("ナビメッシュエージェント")]
        public NavMeshAgent m_Agent;          // ナビ

        [Header("アニメーター")]
        public Animator m_Anim;               // アニメーション
        
        [Header("スキンドメッシュレンダラー")]
        public SkinnedMeshRenderer m_Skin;        // スキン
        
        [Header("オーディオソース")]
        public AudioSource m_AudioSource;      // サウンド
        
       /// <summary>
       /// These stay null until a subclass's Init method assigns them. Derived code either checks
       /// for null or relies on its own initialisation having run.
       /// </summary>
       public EnemyWaitAbstract m_Wait;       // 待機行動
        public EnemyPatrolAbstract m_Patrol;       // 巡回行動
        public EnemyChaseAbstract m_Chase;      // 追跡行動
        public EnemyAttackAbstract m_Attack;     // 攻撃行動
        public EnemyFalterAbstract m_Falter;     // 怯み行動
        public EnemyFallDownAbstract m_FallDown;   // 転倒行動
        public EnemyReturnAbstract m_Return;     // 帰還行動
        public EnemyDeadAbstract m_Dead;       // 死亡行動

        [Header("ダメージレシーバー")]
        public EnemyDamageReceiverAbstract m_DamageReceiver;  // ダメージ判定
        public EnemyVoiceBase m_Voice;       // ボイス

        /// <summary>
        /// Stored squared, to compare with GetSqrMagnitudeToPlayer. It stays 0 until
        /// InitSqrVisbleRange or a subclass fills it from EnemyBaseData.
        /// </summary>
        [HideInInspector] public int m_SqrVisibleRange = 0;      // 視認範囲

        // ***メソッド***--------------------------------------------------------------------------------------------

        // プレイヤーとの距離を求める
        public float GetSqrMagnitudeToPlayer()
        {
            // Returns the squared distance, which avoids a square root. For example, offsets of 3
            // and 4 on two axes give 25, to be compared against squared ranges.
            return Vector3.SqrMagnitude(transform.position - PlayerManager.m_GroundPos);
        }

        // 共通部分初期化----------------------------------------------------------------------------------------------
        public abstract void DamageEvent(int damage);

        public abstract int GetCurrentHP();

        public abstract EnemyName GetEnemyName();

        public abstract void Culling();

        public abstract void Return();
        
        /// <summary>
        /// These are empty defaults, so only controllers that support escaping or a found reaction
        /// need to override them.
        /// </summary>
        public virtual void SetNormalEscapeState() { ; }

        public virtual void SetCrawlingEscapeState() { ; }

        public virtual void Found() { ; }

        public abstract bool GetChasingState();

        public void InitSqrVisbleRange()
        {
            m_SqrVisibleRange = EnemyBaseData.GetSqrVisibleRange(GetEnemyName());
        }

        public abstract void Initialize();

        public abstract void InitHP();
        public abstract void InitAgent();

        public abstract void InitWait();

        public abstract void InitPatrol();

        public abstract void InitChase();

        public abstract void InitAttack();

        public abstract void InitFalter();

        public abstract void InitFallDown();

        public abstract void InitDamageReceiver();

        public abstract void InitDead();
    }
}
