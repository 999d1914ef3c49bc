/*
 * Runs a switch puzzle in which each entry shows one of two marks, comma or hyphen, by enabling
 * one of its two renderers. Init resets every entry to the comma, and each Execute call handles
 * one pass of input: with mouse and keyboard the entry under the cursor is highlighted and a click
 * toggles it, while with a gamepad left and right move the selection and the decision button
 * toggles it. Each toggle checks whether every entry shows its correct mark, and a full match sets
 * the flag and runs the success events.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class SwitchGimmick : Gimmick
    {
        public enum Mark { コンマ, ハイフン }

        [System.Serializable]
        public class Data
        {
            [Header("正解のマーク")]
            [SerializeField] private Mark m_CorrectMark = default;

            [Header("メッシュレンダラー配列(0:コンマ,1:ハイフン)")]
            public MeshRenderer[] m_Renderers = new MeshRenderer[2];

            //初期化する
            public void Init()
            {
                m_Renderers[0].enabled = true;
                m_Renderers[1].enabled = false;
            }
            //スイッチを切り替える
            public void Switch()
            {
                // Toggles by looking only at renderer 0: if it is hidden the comma is shown,
                // otherwise the hyphen, so a state with both hidden also lands on the comma.
                if (!m_Renderers[0].enabled)
                {
                    m_Renderers[0].enabled = true;
                    m_Renderers[1].enabled = false;
                    return;
                }
                m_Renderers[0].enabled = false;
                m_Renderers[1].enabled = true;
            }
            //正解の状態にする
            public void SetCorrect()
            {
                if (m_CorrectMark == Mark.コンマ)
                {
                    m_Renderers[0].enabled = true;
                    m_Renderers[1].enabled = false;
                    return;
                }
                m_Renderers[0].enabled = false;
                m_Renderers[1].enabled = true;
            }
            //対象と一致するか
            public bool CheckTarget(Transform t)
            {
                for (int i = 0; i < m_Renderers.Length; i++)
                {
                    // Compares the hit collider's transform with each renderer's, so a collider
                    // only picks this entry when it sits on the same object as one of the
                    // renderers.
                    if (t == m_Renderers[i].transform)
                    {
                        return true;
                    }
                }
                return false;
            }
            //正解のマークを返す
            public bool CheckCorrect()
            {
                // True only when the renderer for m_CorrectMark is enabled; the other renderer is
                // not looked at.
                if (m_CorrectMark == Mark.コンマ)
                {
                    if (m_Renderers[0].enabled)
                    {
                        return true;
                    }
                }
                else
                {
                    if (m_Renderers[1].enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
            //マテリアルとセットする
            public void SetMaterial(bool selected, Material defaultMat, Material selectedMat)
            {
                // Gives both renderers the same material, so a highlighted entry keeps its
                // highlight whichever mark is showing.
                for (int i = 0; i < m_Renderers.Length; i++)
                {
                    if (selected)
                    {
                        m_Renderers[i].material = selectedMat;
                    }
                    else
                    {
                        m_Renderers[i].material = defaultMat;
                    }
                }
            }
        }

        const Flag m_Flag = Flag.弁護士会館7Fモールス装置を解いた;

        [Header("データ配列")]
        public Data[] m_DataArray = new Data[10];

        [Header("カメラ")]
        [SerializeField] private Camera m_Camera = default;
        [Header("レイヤーマスク")]
        [SerializeField] private LayerMask m_LayerMask = default;
        [Header("正解時イベント配列")]
        [SerializeField] private FlagEventBase[] m_Events = default;
        [Header("オーディオクリップ(スイッチ)")]
        [SerializeField] private AudioClip m_AudioClip = default;
        [Header("デフォルトマテリアル")]
        [SerializeField] private Material m_DefaultMaterial = default;
        [Header("選択マテリアル")]
        [SerializeField] private Material m_SelectedMaterial = default;

        /// <summary>
        /// Index of the selected entry, shared by both input modes; the wrap-around in SelectByG
        /// keeps it inside m_DataArray.
        /// </summary>
        private int m_Index;

        private void Start()
        {
            // Shows the solved marks when the flag was set earlier; a later Init call still resets
            // every entry to the comma.
            if (BitCalculator.FlagCheck(m_Flag))
            {
                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    m_DataArray[i].SetCorrect();
                }
            }
        }

        public override void Init()
        {
            m_Index = 0;
            for (int i = 0; i < m_DataArray.Length; i++)
            {
                m_DataArray[i].Init();
            }

            // Only the gamepad path highlights entry 0 here; in mouse mode nothing is highlighted
            // until the cursor rests on a switch.
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
            {
                m_DataArray[m_Index].SetMaterial(true, m_DefaultMaterial, m_SelectedMaterial);
            }
        }
        /// <summary>
        /// Returns true when this pass solved the puzzle or the cancel button was pressed, and
        /// false otherwise.
        /// </summary>
        public override bool Execute()
        {
            if(InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                // The highlight is updated before the click is handled, so a click lands on the
                // switch under the cursor even if it was not selected on the previous pass.
                SetHighlightByMK();
                if (SwitchByMK()) return true;
                else if (Exit()) return true;   //脱出判定
            }
            else
            {
                SelectByG();
                if (SwitchByG()) return true;
                else if(Exit()) return true;    //脱出判定
            }
            return false;
        }
        //ハイライトを設定する(マウスキーボード版)
        private void SetHighlightByMK()
        {
            Vector2 mousePos = InputManager.instance.m_InputAction.SwitchGimmick.MousePos.ReadValue<Vector2>();
            //レイキャストする
            if (Physics.Raycast(m_Camera.ScreenPointToRay(mousePos), out RaycastHit hit, 5f, m_LayerMask))
            {
                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    //確認して進む
                    if (m_DataArray[i].CheckTarget(hit.collider.transform))
                    {
                        //カーソルが当たっているので何もしない
                        if (i == m_Index) return;
                        //違った場合は
                        m_DataArray[m_Index].SetMaterial(false, m_DefaultMaterial, m_SelectedMaterial);
                        //更新する
                        m_Index = i;
                        m_DataArray[m_Index].SetMaterial(true, m_DefaultMaterial, m_SelectedMaterial);
                        return;
                    }
                }
            }
        }
        //スイッチを切り替える(マウスキーボード版)
        private bool SwitchByMK()
        {
            if (InputManager.instance.m_InputAction.SwitchGimmick.Decision.WasPressedThisFrame())
            {
                Vector2 mousePos = InputManager.instance.m_InputAction.SwitchGimmick.MousePos.ReadValue<Vector2>();
                //レイキャストする
                if (Physics.Raycast(m_Camera.ScreenPointToRay(mousePos), out RaycastHit hit, 5f, m_LayerMask))
                {
                    // Toggles only when the clicked object belongs to the selected entry, which
                    // SetHighlightByMK has just made the one under the cursor.
                    if (m_DataArray[m_Index].CheckTarget(hit.collider.transform))
                    {
                        return Switch();
                    }
                }
            }
            return false;
        }
        //選択判定(ゲームパッド版)
        private void SelectByG()
        {
            //次
            if (InputManager.instance.m_InputAction.SwitchGimmick.Gamepad_Right.WasPressedThisFrame())
            {
                m_DataArray[m_Index].SetMaterial(false, m_DefaultMaterial, m_SelectedMaterial);
                // Wraps around: with 10 entries, Right from 9 goes to 0 and Left from 0 goes to 9;
                // if both buttons are pressed in one frame the two moves cancel out.
                if (m_Index != m_DataArray.Length - 1) m_Index += 1;
                else m_Index = 0;
                m_DataArray[m_Index].SetMaterial(true, m_DefaultMaterial, m_SelectedMaterial);
            }
            //前
            if (InputManager.instance.m_InputAction.SwitchGimmick.Gamepad_Left.WasPressedThisFrame())
            {
                m_DataArray[m_Index].SetMaterial(false, m_DefaultMaterial, m_SelectedMaterial);
                if (m_Index != 0) m_Index -= 1;
                else m_Index = m_DataArray.Length - 1;
                m_DataArray[m_Index].SetMaterial(true, m_DefaultMaterial, m_SelectedMaterial);
            }
        }
        //スイッチを切り替える(ゲームパッド版)
        private bool SwitchByG()
        {
            if (InputManager.instance.m_InputAction.SwitchGimmick.Decision.WasPressedThisFrame())
            {
                // No raycast here: the decision button toggles whichever entry is selected.
                return Switch();
            }
            return false;
        }
        //スイッチを切り替える(共通)
        private bool Switch()
        {
            //SEを鳴らす
            SoundManager.instance.PlaySE(m_AudioClip);
            //データを切り替える
            m_DataArray[m_Index].Switch();
            //正解確認
            if (Check() == false)
            {
                // The sound plays and the mark flips whether or not the result is correct, and
                // returning false keeps the puzzle running.
                return false;
            }
            //フラグを立てる
            BitCalculator.FlagChange(Flag.弁護士会館7Fモールス装置を解いた);
            // Success events run only after the flag is set, and the true result also ends Execute
            // for this pass.
            for (int i = 0; i < m_Events.Length; i++)
            {
                m_Events[i].Execute();
            }

            return true;
        }
        //正解かどうか確認する
        private bool Check()
        {
            for (int i = 0; i < m_DataArray.Length; i++)
            {
                if (m_DataArray[i].CheckCorrect() == false)
                {
                    return false;
                }
            }
            return true;
        }
        //脱出判定
        private bool Exit()
        {
            // Cancel clears the highlight from every entry but leaves the marks as they are.
            if (InputManager.instance.m_InputAction.SwitchGimmick.Cancel.WasPressedThisFrame())
            {
                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    m_DataArray[i].SetMaterial(false, m_DefaultMaterial, m_SelectedMaterial);
                }
                return true;
            }
            return false;
        }
    }
}
