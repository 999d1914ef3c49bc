/*
 * Acts on what the player is looking at, on the frame the interact action is pressed. It casts a
 * ray forward from the camera for up to 5 units and takes the first collider hit. That object is
 * checked in a fixed order: event tag, item, furniture, then scene loader. Only the first match is
 * handled, so an object with several of these components only triggers the earliest one.
 */
using UnityEngine;

namespace ZaldaLia
{
    // 視線の先にあるもの(アイテム・家具・イベント等)に干渉する
    [System.Serializable]
    public class PlayerInterference
    {
        // 干渉できる距離(ガイドマークが表示される範囲と同じ5m)
        const float m_MaxDistance = 5;

        // カメラ
        Transform m_CameraObj;

        // 初期化
        public void Initialize(Transform cameraObj)
        {
            m_CameraObj = cameraObj;
        }

        // 干渉
        public void Interference()
        {
            // 入力がなければ何もしない
            if (!InputManager.instance.m_InputAction.Game.Interact.WasPressedThisFrame())
            {
                return;
            }

            // カメラの正面にレイを飛ばす(開閉中の家具はIgnore Raycastレイヤーなので当たらない)
            Ray ray = new Ray(m_CameraObj.position, m_CameraObj.forward);
            if (!Physics.Raycast(ray, out RaycastHit hit, m_MaxDistance))
            {
                return;
            }

            GameObject target = hit.collider.gameObject;

            // イベント
            if (target.CompareTag("GameEvent"))
            {
                // An object tagged GameEvent that has no controller still ends the checks here and
                // does nothing. The coroutine runs on the controller itself, not on the player.
                if (target.TryGetComponent(out GameEventController controller))
                {
                    controller.StartCoroutine(controller.Execute());
                }
                return;
            }

            // アイテム
            if (target.TryGetComponent(out ItemObjectBase item))
            {
                item.Get();
                return;
            }

            // 家具(ドア・引出・カーテン・ロッカー・蓋・エレベーターのボタン)
            if (target.TryGetComponent(out FurnitureController furniture))
            {
                furniture.Execute();
                return;
            }

            // シーン遷移
            if (target.TryGetComponent(out LoadSceneByInterference loadScene))
            {
                loadScene.LoadScene();
            }
        }
    }
}
