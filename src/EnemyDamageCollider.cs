namespace ZaldaLia
{
    using UnityEngine;

    /// <summary>
    /// 敵のダメージコライダーを制御するクラス
    /// </summary>
    public class EnemyDamageCollider : MonoBehaviour
    {
        // ダメージ量
        [Header("ダメージ量")]
        [SerializeField]
        int m_Damage = 100;

        // 最初に実行される関数
        void Start()
        {
            // 難易度適用
            m_Damage = DifficultyApplicant.Apply(m_Damage);
        }

        // コライダーに何か入ったら呼び出される関数
        void OnTriggerEnter(Collider other)
        {
            // プレイヤーのタグが付いたものが入ったなら
            if (other.CompareTag("Player"))
            {
                // ダメージを受ける
                PlayerDamageReceiver.instance.Damage(m_Damage);
            }
        }
    }
}
