/*
 * Runs the status menu as a state machine in which each sub-controller owns one stage of the
 * screen. Awake sets the singleton, calls each sub-controller's Awake, and starts building one
 * ItemSlot per child of the main screen's slot parent once GManager exists. Open and Close toggle
 * the component, and the OnEnable and OnDisable callbacks this triggers switch the game mode, set
 * the state, refresh the slots, HP, ailments, money and item viewer, and show or hide the menu.
 * Each frame, Update forwards to the sub-controller matching m_CurState, then refreshes the
 * ailment display and the hover explanation.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    public class StatusMenuController : MonoBehaviour
    {
        public static StatusMenuController instance = null;

        //インベントリの状態
        public enum State
        {
            閉じた状態,
            メイン画面,
            アクション選択,
            使用確認,
            アイテムビューアー,
            合成相手選択,
            合成確認,
            置換,
            ショートカットキー登録,
            遷移中,
        }
        /// <summary>
        /// ChangeState sets this value. 閉じた状態 and 遷移中 have no case in Update, so in those states
        /// only the ailment display and the hover text are updated.
        /// </summary>
        public State m_CurState = State.閉じた状態;


        //ステータスメニューのメイン画面
        [Header("ステータスメニューのメイン画面")]
        [SerializeField] GameObject m_Menu = null;

        //メイン制御
        [Header("メイン制御")]
        [SerializeField] StatusMenu_Main m_Main = null;

        //アクションの段階
        [Header("アクション選択")]
        [SerializeField] StatusMenu_ActionSelect m_ActionSelect = null;

        //使用確認
        [Header("使用確認")]
        [SerializeField] StatusMenu_UseConfirm m_UseConfirm = null;

        //合成相手選択
        [Header("合成相手選択")]
        [SerializeField] StatusMenu_CombineSelect m_CombineSelect = null;

        //合成確認
        [Header("合成確認")]
        [SerializeField] StatusMenu_CombineConfirm m_CombineConfirm = null;

        //置換
        [Header("置換")]
        [SerializeField] StatusMenu_Replace m_Replace = null;

        //ショートカットキー登録
        [Header("ショートカットキー登録")]
        [SerializeField] StatusMenu_ShortcutRegistration m_Shortcut = null;

        //HPゲージ制御
        [Header("HPゲージ制御")]
        public HpGauge m_HpGauge = null;

        //状態異常表示の制御
        [Header("状態異常表示")]
        public HealthDisplay m_HealthDisp = null;

        //所持金テキスト
        [Header("所持金表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_MoneyText = null;


        //アイテムスロット群(初期化のタイミングでアイテムスロットを生成する)
        [HideInInspector] public ItemSlot[] m_ItemSlots = null;

        void Awake()
        {
            instance = this;

            m_Main.Awake();
            m_ActionSelect.Awake();
            m_UseConfirm.Awake();
            m_CombineSelect.Awake();
            m_CombineConfirm.Awake();
            m_Replace.Awake();
            m_Shortcut.Awake();
            m_HealthDisp.Awake();

            // Slot creation runs as a coroutine so it can wait for GManager.instance to be set.
            StartCoroutine(CreateItemSlots());
        }

        void OnEnable()
        {
            // The mode switches to the status screen before any refresh, and OnDisable switches it
            // back to ゲーム.
            ModeManager.SetMode(ModeManager.Mode.ステータス画面);

            //状態遷移
            ChangeState(State.メイン画面);

            //アイテムアイコン表示の更新
            AllItemIconsDisplayUpdate();

            //処理
            m_Main.OnEnable();
            m_ActionSelect.OnEnable();
            m_UseConfirm.OnEnable();
            m_CombineSelect.OnEnable();
            m_CombineConfirm.OnEnable();
            m_Replace.OnEnable();
            m_Shortcut.OnEnable();

            //HP表示更新
            m_HpGauge.Update();

            //状態異常表示更新
            m_HealthDisp.OnEnable();

            //アイテムビューアーの初期設定
            ItemViewer.instance.Init();

            //所持金表示
            MoneyDisplay.Display(m_MoneyText);

            //インベントリUIの表示
            m_Menu.SetActive(true);
        }

        void Update()
        {
            //モード別に更新
            switch (m_CurState)
            {
                case State.メイン画面:
                    m_Main.Update();
                    break;

                case State.アクション選択:
                    m_ActionSelect.Update();
                    break;

                case State.使用確認:
                    m_UseConfirm.Update();
                    break;

                case State.合成相手選択:
                    m_CombineSelect.Update();
                    break;

                case State.合成確認:
                    m_CombineConfirm.Update();
                    break;

                case State.置換:
                    m_Replace.Update();
                    break;

                case State.ショートカットキー登録:
                    m_Shortcut.Update();
                    break;

                case State.アイテムビューアー:
                    // The item viewer is driven directly instead of through a sub-controller, and
                    // its cancel handling starts StatusMenu_Main's Initialize coroutine on this
                    // component.
                    ItemViewer.instance.MyUpdate();
                    break;
            }

            //状態異常表示
            m_HealthDisp.Update();

            //UI説明表示
            List<UnityEngine.EventSystems.RaycastResult> results = UiMouseAndKeyboardController.GetResultList();
            // Shows the explanation for the first raycast result under the pointer, and erases it
            // when nothing is hit.
            if (results.Count != 0)
            {
                UiExplainer.instance.Display(results[0].gameObject);
            }
            else
            {
                UiExplainer.instance.Erase();
            }
        }

        void OnDisable()
        {
            ModeManager.SetMode(ModeManager.Mode.ゲーム);

            //状態遷移
            ChangeState(State.閉じた状態);

            //終了時処理
            m_Main.OnDisable();
            m_ActionSelect.OnDisable();
            m_UseConfirm.OnDisable();
            m_CombineSelect.OnDisable();
            m_CombineConfirm.OnDisable();
            m_Replace.OnDisable();
            m_Shortcut.OnDisable();

            //状態異常表示
            m_HealthDisp.OnDisable();

            //アイテムビューアーの後片付け
            ItemViewer.instance.Exit();

            //操作ガイド非表示
            OperationGuideManager.instance.Erase();

            //インベントリUIの非表示
            m_Menu.SetActive(false);
        }

        IEnumerator CreateItemSlots()
        {
            while (GManager.instance == null)
            {
                yield return null;
            }

            //アイテムスロットの配列を確保する
            m_ItemSlots = new ItemSlot[m_Main.m_SelectTargetsParent.childCount];

            //アイテムスロットを所定の数生成する
            for (int i = 0; i < m_Main.m_SelectTargetsParent.childCount; i++)
            {
                // Each slot wraps the child at the same index, so slot i shows possessed-items
                // entry i.
                m_ItemSlots[i] = new ItemSlot(m_Main.m_SelectTargetsParent.GetChild(i));
            }
        }

        //本クラスの有効化
        public void Open()
        {
            // Setting enabled triggers OnEnable, which does all the opening work.
            enabled = true;
        }

        //本クラスの無効化
        public void Close()
        {
            // The cancel sound plays on every Close, and disabling the component then triggers
            // OnDisable.
            SoundManager.instance.PlaySE(SE.キャンセル);
            enabled = false;
        }

        //インベントリに入ってるアイテム情報を元にアイコン群の表示を更新する
        public void AllItemIconsDisplayUpdate()
        {
            for (int i = 0; i < m_ItemSlots.Length; i++)
            {
                // Slots at or past the unlocked count are drawn as locked, with null data. For
                // example, with 8 of 12 unlocked, slots 8 to 11 show the disabled sprite.
                if (i < GManager.instance.m_GameData.m_AvailableItemSlotNum)
                {
                    m_ItemSlots[i].Update(true, GManager.instance.m_GameData.m_ItemsInPossession[i]);
                }
                else
                {
                    m_ItemSlots[i].Update(false, null);
                }
            }
        }

        public void ChangeState(State state)
        {
            m_CurState = state;
        }
    }
}
