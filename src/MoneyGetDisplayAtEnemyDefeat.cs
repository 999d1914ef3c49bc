/*
 * Scene singleton that animates the money text when an enemy is defeated. It hides the text at
 * startup and lets MoneyDisplay.Change count the value up and hide it again.
 */
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    public class MoneyGetDisplayAtEnemyDefeat : MonoBehaviour
    {
        /*
         * 敵を倒した際の所持金取得の表示クラス
         * 表示の変更は2Dシーンのメインカメラから
         */

        public static MoneyGetDisplayAtEnemyDefeat instance;

        [Header("テキスト")] [SerializeField] private TextMeshProUGUI m_Text;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            m_Text.enabled = false;
        }

        /// <summary>
        /// 表示処理
        /// </summary>
        /// <param name="before"> 変化前 </param>
        /// <param name="after"> 変化後 </param>
        public void Display(int before, int after)
        {
            // A speed of 1 makes the count take about one second of unscaled time before the fixed
            // three-second wait.
            StartCoroutine(MoneyDisplay.Change(m_Text, before, after, 1.0f, true));
        }
    }
}
