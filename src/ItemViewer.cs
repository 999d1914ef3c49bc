/*
 * Shows a rotatable 3D model of an inventory item through its own camera and light. The item
 * models are children of the camera's first child, one model per item, ordered by item-name enum
 * value. Init turns the camera and light on and gives the render texture to the UI image. SetModel
 * shows one model, MyUpdate rotates it each frame and handles cancel, ModelReset hides it and
 * restores the pivot rotation, and Exit undoes Init.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class ItemViewer : MonoBehaviour
    {
        public static ItemViewer instance = null;

        [Header("アイテムビューアー用カメラ")]
        [SerializeField] Camera m_Camera;

        [Header("ライト")]
        [SerializeField] Light m_Light;

        /// <summary>
        /// m_Parent is the pivot: rotating it turns whichever child model is active.
        /// </summary>
        Transform m_Parent = null;
        Quaternion m_OriginRot = Quaternion.identity;
        GameObject m_Target = null;

        void Awake()
        {
            instance = this;

            //カメラとライトを無効化
            m_Camera.enabled = false;
            m_Light.enabled = false;

            //親を取る
            m_Parent = m_Camera.transform.GetChild(0);

            //親の角度情報は後で使う
            m_OriginRot = m_Parent.rotation;

            //アイテムモデルは非アクティブにしておく(重いから)
            for (int i = 0; i < m_Parent.childCount; i++)
            {
                GameObject item = m_Parent.GetChild(i).gameObject;
                if (item.activeSelf)
                {
                    item.SetActive(false);
                }
            }
        }

        public void Init()
        {
            //カメラとライトを有効化
            m_Camera.enabled = true;
            m_Light.enabled = true;

            //シーン上のイメージに対し、指定のレンダーテクスチャを貼り付ける処理
            ItemViewerRawImage.instance.Init();

            //リセット
            ModelReset();
        }

        public void MyUpdate()
        {
            //移動
            ModelRotation();

            //キャンセル
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {             
                // Resetting before returning control means the next SetModel starts from the
                // original pivot rotation.
                ModelReset();
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
            }
        }

        public void Exit()
        {
            //リセット 
            ModelReset();

            //カスタムレンダーテクスチャの無効化
            m_Camera.enabled = false;
            m_Light.enabled = false;

            //シーン上のイメージからレンダーテクスチャを外す処理
            ItemViewerRawImage.instance.Exit();
        }

        public void ModelReset()
        {
            //対象が存在するなら
            if (m_Target != null)
            {
                //もとに戻して
                m_Parent.rotation = m_OriginRot;

                //モデルを取り下げる
                m_Target.SetActive(false);

                //空参照にする
                m_Target = null;
            }
        }

        void ModelRotation()
        {
            if (m_Target != null)
            {
                // Horizontal input turns the pivot about the y axis and vertical input about the x
                // axis, at up to 100 degrees per second. For example, full right input over 0.02 s
                // turns it 2 degrees. The rotation accumulates on the pivot.
                float yAxis = InputManager.instance.m_UiMove.x * Time.unscaledDeltaTime * 100;
                float xAxis = InputManager.instance.m_UiMove.y * Time.unscaledDeltaTime * 100;
                m_Parent.rotation *= Quaternion.Euler(xAxis, yAxis, 0);
            }
        }

        public void SetModel(int itemSlotIndex)
        {
            // The item name's enum value doubles as the child index, so the model children must be
            // ordered to match the enum.
            int num = (int)GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex].m_ItemName;

            m_Target = m_Parent.GetChild(num).gameObject;
            m_Target.SetActive(true);
        }
    }
}
