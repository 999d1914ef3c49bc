/*
 * Plays the damage flash: each hit picks a random overlay sprite different from the one last
 * shown, displays it at half opacity and fades it out. The fade runs as a coroutine hosted on
 * PlayerManager's instance. The stored enumerator lets a new hit stop the running fade and restart
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// プレイヤーがダメージを受けた際の演出を管理するクラス
    /// </summary>
    public class PlayerDamageEffect : MonoBehaviour
    {
        #region 変数

        /// <summary>
        /// 自身のインスタンスを格納
        /// </summary>
        public static PlayerDamageEffect instance;

        /// <summary>
        /// ダメージエフェクト用スプライト配列
        /// </summary>
        [Header("ダメージエフェクト用スプライト配列")]
        [SerializeField] private Sprite[] m_Sprites = new Sprite[3];

        /// <summary>
        /// ダメージエフェクト表示用イメージ
        /// </summary>
        [Header("ダメージエフェクト表示用イメージ")]
        [SerializeField] private Image m_Image;

        /// <summary>
        /// ダメージエフェクト表示コルーチン格納用
        /// </summary>
        private IEnumerator m_DamageIEnumerator;

        #endregion

        #region 標準メソッド

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        #endregion

        #region 自作メソッド

        /// <summary>
        /// ダメージコルーチンを開始するメソッド
        /// </summary>
        public void StartDamageCoroutine()
        {
            //すでにコルーチンが存在する場合
            if (m_DamageIEnumerator != null)
            {
                //停止
                PlayerManager.instance.StopCoroutine(m_DamageIEnumerator);
                // The stop goes through PlayerManager because that component is the one running
                // the coroutine.
                m_DamageIEnumerator = null;
            }

            //新たにコルーチンを開始
            m_DamageIEnumerator = DamageEffect();
            PlayerManager.instance.StartCoroutine(m_DamageIEnumerator);
        }

        /// <summary>
        /// ダメージエフェクトのコルーチンメソッド
        /// </summary>
        private IEnumerator DamageEffect()
        {
            m_Image.enabled = true;

            SetSprite();

            float alpha = 0.5f;

            while (alpha > 0)
            {
                // Alpha drops by scaled frame time, so from 0.5 the fade lasts about half a second
                // and halts while Time.timeScale is 0.
                alpha -= Time.deltaTime;
                m_Image.color = new Color(1, 1, 1, alpha);

                yield return null;
            }

            m_Image.enabled = false;
        }

        /// <summary>
        /// スプライトを設定するメソッド(前回使用したものは選択されないように)
        /// </summary>
        private void SetSprite()
        {
            int index = Random.Range(0, m_Sprites.Length);

            // Random.Range with ints excludes the upper bound; the loop re-rolls until the sprite
            // differs from the current one, so the array needs at least two different sprites.
            while (m_Sprites[index] == m_Image.sprite)
            {
                index = Random.Range(0, m_Sprites.Length);
            }

            m_Image.sprite = m_Sprites[index];
            m_Image.color = new Color(1, 1, 1, 0.5f);
        }

        #endregion
    }
}
