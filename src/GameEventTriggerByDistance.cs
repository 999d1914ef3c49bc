/*
 * Each frame compares the squared distance between the character and this object with m_SqrDist,
 * so 9 means 3 units. The first time the character is within range, it starts Execute on the
 * controller and disables itself so it fires only once.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 一定の距離内に入った際に、実行
    /// </summary>
    public class GameEventTriggerByDistance : MonoBehaviour
    {
        [Header("ゲームイベントコントローラー")]
        [SerializeField]private GameEventController m_Controller;
        [Header("キャラクター")]
        [SerializeField]private Transform m_Character;
        [Header("距離の2乗")]
        [SerializeField]private int m_SqrDist=1;
        private void Update()//<-フレーム繰り返し
        {
            if (Vector3.SqrMagnitude(m_Character.position - transform.position) <= m_SqrDist)
            {
                m_Controller.StartCoroutine(m_Controller.Execute());
                enabled = false;
            }
        }
    }
}
