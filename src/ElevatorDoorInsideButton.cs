/*
 * Button inside the elevator. Start waits until PlayerManager and SoundManager both exist, then
 * plays the elevator sound once if the player is within 5 units. Execute plays the sound, calls
 * ElevatorDoorHandler on each door, and starts loading m_SceneName at initial position number
 * m_InitPosNum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class ElevatorDoorInsideButton : FurnitureController
{
    [Header("ドア配列(一つならL/二つならLRの順)")]
    [SerializeField] private SlideDoorController[] m_Doors;

    [Header("遷移先シーン")]
    [SerializeField] private SceneName m_SceneName;

    [Header("遷移先シーン初期位置番号")]
    [SerializeField] private int m_InitPosNum;

    private void Start()
    {
        StartCoroutine(InitOpen());
    }

    private IEnumerator InitOpen()
    {
        // 初めだけドアが開く音を出し続けないために
        while (PlayerManager.instance == null || SoundManager.instance == null)
        {
            yield return null;
        }

        // Comparing the squared distance with 25 means within 5 units.
        if(Vector3.SqrMagnitude(PlayerManager.instance.transform.position - this.transform.position) < 25f)
        {
            SoundManager.instance.PlaySE(SE.エレベーター開閉);
        }
    }

    public override void Execute()
    {
        SoundManager.instance.PlaySE(SE.エレベーター開閉);

        for (int i = 0; i < m_Doors.Length; ++i)
        {
            m_Doors[i].ElevatorDoorHandler();
        }

        // The screen blacks out at once; the elevator sound already played above.
        StartCoroutine(SceneManager.instance.LoadScene(m_SceneName, m_InitPosNum, fadeOutDisabled: true, noWait: false));
    }
}

}
