/*
 * Plays a one-off provocation animation on the merchant and then returns to the default state, as
 * a coroutine that the caller has to start.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class MerchantShotReaction : MonoBehaviour
    {
        public static MerchantShotReaction instance;

        [Header("アニメーター")]
        [SerializeField] private Animator m_Anim = null;

        private int m_DefaultHash = 0;
        private int m_ProvocationHash = 0;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // The hashes are cached in Start, so Execute needs Start to have run; before that both
            // are 0.
            m_DefaultHash = Animator.StringToHash("Default");
            m_ProvocationHash = Animator.StringToHash("Provocation");
        }

        /// <summary>
        /// 挑発を行う
        /// </summary>
        public IEnumerator Execute()
        {
            // アニメーション遷移中は遷移を完了させる
            while (m_Anim.IsInTransition(0))
            {
                yield return null;
            }

            // アニメーションを再生する
            m_Anim.CrossFade(m_ProvocationHash, 0.1f);

            // ステートに遷移するまで待つ
            while (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash != m_ProvocationHash)
            {
                // Right after CrossFade the current state is still the old one, so this wait keeps
                // the next loop from reading the old state's normalizedTime.
                yield return null;
            }

            // アニメーション完了を待つ
            while (m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }

            // アニメーターステートを元に戻す
            m_Anim.CrossFade(m_DefaultHash, 0.1f);
        }
    }
}
