/*
 * Toggles a curtain animation. Start caches the hashes of the Open and Close states; Execute plays
 * Close if layer 0 is in Open and plays Open otherwise.
 */
using UnityEngine;

namespace ZaldaLia
{

public class CurtainController : FurnitureController
{
    [Header("アニメーター")]
    [SerializeField] private Animator m_Anim;

    private int m_Hash_Close;
    private int m_Hash_Open;

    private void Start()
    {
        m_Hash_Close = Animator.StringToHash("Close");
        m_Hash_Open  = Animator.StringToHash("Open");
    }

    public override void Execute()
    {
        // Any state other than Open, including a Close still playing, leads to Open.
        if (m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash == m_Hash_Open)
        {
            m_Anim.Play(m_Hash_Close);
        }
        else
        {
            m_Anim.Play(m_Hash_Open);
        }
    }
}

}
