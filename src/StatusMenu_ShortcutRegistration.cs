/*
 * Runs the status-menu sub-screen that binds the item selected in the main status menu to a
 * shortcut key. The class is not a MonoBehaviour, so its Awake, OnEnable, Update and OnDisable run
 * only when something calls them. Initialize puts the status controller into the
 * shortcut-registration state and starts the panel's open animation. Each Update then tries a
 * registration with the main menu's selected index; on success it refreshes the item icons and
 * plays the decision sound. Cancel starts the panel's close animation and the main menu's
 * Initialize as separate coroutines.
 */
using ZaldaLia;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// ショートカット登録画面
    /// </summary>
    [System.Serializable]/* Unity用 */
    public class StatusMenu_ShortcutRegistration
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static StatusMenu_ShortcutRegistration instance;

        /// <summary>
        /// Panel that Initialize grows open and the cancel branch shrinks shut through the
        /// SubMenuController coroutines; the lifecycle methods only ever hide it.
        /// </summary>
        [Header("ショートカット登録説明画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// 初期化                                       
        /// </summary>
        public void Awake()
        {
            // インスタンス
            instance = this;

            // ショートカットキー登録説明画面
            if (m_Menu.activeSelf)
            {
                // Hidden at startup so it only appears once Initialize opens it.
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 有効化された時に呼ばれる                                            
        /// </summary>
        public void OnEnable()
        {
            // 初期化
            if (m_Menu.activeSelf)
            {
                // Hidden again on enable so the panel does not reappear on its own.
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // ショートカット登録
            if (ShortcutKeyRegistration.Register(StatusMenu_Main.instance.m_Index))
            {
                // アイテムのアイコン表示更新
                StatusMenuController.instance.AllItemIconsDisplayUpdate();

                // 効果音
                SoundManager.instance.PlaySE(SE.決定);
            }

            // 閉じる
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                //--- 遷移

                // メニュー移動
                StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
                // Both coroutines are started together on StatusMenuController, which can host
                // coroutines because it exposes StartCoroutine. The close animation and the main
                // menu's re-initialization therefore run side by side, not one after the other.
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

                // 効果音
                SoundManager.instance.PlaySE(SE.キャンセル);
            }
        }

        /// <summary>
        /// 無効化された時に呼ばれる                                            
        /// </summary>
        public void OnDisable()
        {
            // 解除
            if (m_Menu.activeSelf)
            {
                // Hidden on disable so the next enable starts from a closed panel.
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // 状態遷移
            StatusMenuController.instance.ChangeState(StatusMenuController.State.ショートカットキー登録);

            // 表示
            StatusMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            // 操作ガイド表示
            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_ショートカットキー登録);
        }
    }
}
