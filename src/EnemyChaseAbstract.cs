/*
 * Base for an enemy chase routine that keeps a chase state for subclasses to advance in Execute,
 * with Start and Exit moving that state between phases.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    public abstract class EnemyChaseAbstract
    {
        public enum State
        {
            追跡開始,
            中継点移動開始,
            中継点移動中,
            中継点更新,
            プレイヤー追跡開始,
            プレイヤー追跡中,
            イベント中,
        }
        public State m_CurState;
        public EnemyChaseAbstract() { Init(); }
        public void Init()
        {
            m_CurState = State.追跡開始;
        }
        // 敵の名前に応じて格納する数値を変えたりする
        public virtual void Init(EnemyName enemyName) { }
        // forcedTermination = 強制的に終了させる
        // 各敵はこれをオーバーライド
        public virtual bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
        {
            miss = false;
            return false;
        }
        public virtual void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
        {
            if (agent.isStopped) { agent.isStopped = false; }
            // While layer 0 is mid-transition, Start returns without setting the next state, so
            // the caller must call it again on a later frame.
            if (anim.IsInTransition(0)) { return; }
            // Cross-fades only when the hashed state isn't already playing, so repeated calls
            // don't restart it.
            if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash)
            {
                anim.CrossFade(hash, 0.1f);
            }
            m_CurState = nextState;
        }
        // プレイヤーの地面位置までの移動
        public virtual bool ApproachToPlayer(NavMeshAgent agent)
        {
            // Only sets the destination and returns false.
            agent.SetDestination(PlayerManager.m_GroundPos);
            return false;
        }
        public bool Exit(Animator anim)
        {
            // Restores normal animator speed before returning to the start state.
            if (anim.speed != 1f) { anim.speed = 1; }
            m_CurState = State.追跡開始;
            // 処理完了を知らせる
            return true;
        }
        public void SetState(State state) { m_CurState = state; }
    }
}
