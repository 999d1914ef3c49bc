/*
 * Plays or stops one ParticleSystem according to m_Type. Start acts only when CheckFlag passes.
 * Execute and SwitchExecute write out their own tests on the base m_Flag and m_RejectFlag, where
 * なし means that flag is not configured. Execute only ever applies the configured action.
 * SwitchExecute also applies the opposite action while m_Flag is configured but unset, so it can
 * undo the effect.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグがtrueの場合、パーティクルの再生/停止を切り替える
    /// </summary>
    public class FlagEvent_ParticleSystem : FlagEventBase
    {
        #region Head - Anim

        [Header("パーティクルシステム")]
        [SerializeField] private ParticleSystem m_ParticleSystem;

        #endregion

        /// <summary>
        /// フラグ反転時に行う処理のタイプ
        /// </summary>
        private enum Type
        {
            // 再生
            フラグを満たすとパーティクルを再生する,

            // 停止
            フラグを満たすとパーティクルを停止する,
        }

        [Header("タイプ")]
        [SerializeField] private Type m_Type;

        private void Start()
        {
            if (CheckFlag())
            {
                if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                {
                    m_ParticleSystem.Play();
                }
                else
                {
                    m_ParticleSystem.Stop();
                }
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            // Execute rule: with no m_Flag, act at once. With m_Flag set, act unless a configured
            // m_RejectFlag is also set; otherwise do nothing. Example: when both flags are set,
            // the system is left as it is.
            if (m_Flag != Flag.なし)
            {
                if (BitCalculator.FlagCheck(m_Flag))
                {
                    if (m_RejectFlag != Flag.なし)
                    {
                        if (!BitCalculator.FlagCheck(m_RejectFlag))
                        {
                            if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                            {
                                m_ParticleSystem.Play();
                            }
                            else
                            {
                                m_ParticleSystem.Stop();
                            }
                        }
                    }
                    else
                    {
                        if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                        {
                            m_ParticleSystem.Play();
                        }
                        else
                        {
                            m_ParticleSystem.Stop();
                        }
                    }
                }
            }
            else
            {
                if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                {
                    m_ParticleSystem.Play();
                }
                else
                {
                    m_ParticleSystem.Stop();
                }
            }
        }

        public override void SwitchExecute()
        {
            // SwitchExecute has three outcomes. When m_Flag is configured but unset, it applies
            // the reverse action. When m_Flag is set and a configured reject flag is also set, it
            // does nothing. In every other case it applies the normal action.
            if (m_Flag != Flag.なし)
            {
                if (!BitCalculator.FlagCheck(m_Flag))
                {
                    if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                    {
                        // Reversed here: a play-type event stops the system while its flag is off,
                        // and a stop-type event plays it.
                        m_ParticleSystem.Stop();
                    }
                    else
                    {
                        m_ParticleSystem.Play();
                    }
                }
                else
                {
                    if (m_RejectFlag != Flag.なし)
                    {
                        // A set reject flag leaves the system unchanged rather than reversing it.
                        if (!BitCalculator.FlagCheck(m_RejectFlag))
                        {
                            if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                            {
                                m_ParticleSystem.Play();
                            }
                            else
                            {
                                m_ParticleSystem.Stop();
                            }
                        }
                    }
                    else
                    {
                        if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                        {
                            m_ParticleSystem.Play();
                        }
                        else
                        {
                            m_ParticleSystem.Stop();
                        }
                    }
                }
            }
            else
            {
                if (m_Type == Type.フラグを満たすとパーティクルを再生する)
                {
                    m_ParticleSystem.Play();
                }
                else
                {
                    m_ParticleSystem.Stop();
                }
            }
        }
    }
}
