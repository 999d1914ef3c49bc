/*
 * Found makes a 待機 staff enemy exit its wait and chase at once; in any other state the call does
 * nothing.
 */
namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_Staff : EnemyController_Citizen
    {
        // プレイヤー発見
        public override void Found()
        {
            // 待機中なら追跡へ
            if (m_CurState == State.待機)
            {
                m_Wait.Exit();

                SetState(State.追跡);
            } 
        }        
    }
}
