/*
 * Call button outside the elevator. If m_RequiredFlag is Flag.なし or BitCalculator.FlagCheck
 * accepts it, Execute plays the elevator sound and calls ElevatorDoorHandler on each door in
 * m_Doors; otherwise it does nothing.
 */
using UnityEngine;

namespace ZaldaLia
{
public class ElevatorDoorOutsideButton : FurnitureController
{
    [Header("フラグ")]
    public Flag m_RequiredFlag;

    [Header("ドア配列(2つなら外側内側/4つなら外側LR内側LRの順)")]
    [SerializeField] private SlideDoorController[] m_Doors;

    public override void Execute()
    {
        // Flag.なし means no requirement.
        if (m_RequiredFlag != Flag.なし && !BitCalculator.FlagCheck(m_RequiredFlag))
        {
            return;
        }
        SoundManager.instance.PlaySE(SE.エレベーター開閉);

        for (int i = 0; i < m_Doors.Length; ++i)
        {
            m_Doors[i].ElevatorDoorHandler();
        }
    }
}

}
