/*
 * A singleton holding the FurnitureController array that EnemyDoorOpener searches; enemies can
 * only open doors listed here.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyTargetDoorContainer : MonoBehaviour
    {
        public static EnemyTargetDoorContainer instance; // シングルトン化

        [Header("敵による開閉対象ドア配列")]

        public FurnitureController[] m_Controllers; // ドアコントローラー配列

        /// <summary>
        /// シングルトンの準備と初期化処理
        /// </summary>
        private void Awake()
        {
            instance = this;
        }
    }
}
