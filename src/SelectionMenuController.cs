/*
 * Drives a singleton choice menu: a caller passes strings (and optionally condition flags) to
 * Open, which fills the fixed pool of selection slots, records how many are live in m_Num and
 * enables the component. Enabling shows the menu and resets the highlight to slot 0, and Update
 * then handles either the mouse or the gamepad, depending on the current input mode. Close only
 * disables the component, which hides the menu through OnDisable. The chosen slot stays in
 * m_Index, or -1 on cancel, and GetIndex reports it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZaldaLia
{
    // 選択画面を操作
    public class SelectionMenuController : MonoBehaviour
    {
        // インスタンスを取得
        public static SelectionMenuController instance = null;

        // 選択肢
        [System.Serializable]
        public class Selection
        {
            /// <summary>
            /// The object shown and hidden as a whole, and the one SelectedCheck compares raycast
            /// hits against.
            /// </summary>
            [Header("選択肢オブジェクト")]
            public GameObject m_SelectionObj;
            /// <summary>
            /// Its raycastTarget also serves as the per-choice enabled flag, which the gamepad
            /// confirm check reads.
            /// </summary>
            [Header("選択肢ボタンイメージ")]
            public Image m_Image;
            /// <summary>
            /// Enabled and Disabled only change this text's colour; SetText replaces its contents.
            /// </summary>
            [Header("選択肢文字列表示用テキスト")]
            public TextMeshProUGUI m_Text;

            // 選択肢を有効化
            public void Activate()
            {
                // Activate does not touch clickability or colour, so Open always follows it with
                // Enabled or Disabled and SetColor.
                m_SelectionObj.SetActive(true);
            }

            // 選択肢を無効化
            public void Inactivate()
            {
                // Hidden slots stay hidden until an Open call receives enough strings to reach
                // them again.
                m_SelectionObj.SetActive(false);
            }

            // 選択肢イメージをクリック可能に
            public void Enabled()
            {
                // クリック可能に
                m_Image.raycastTarget = true;
                // 色を白に
                m_Image.color = Color.white;
                // 選択肢の文字を黒に
                m_Text.color = Color.black;
            }

            // 選択肢イメージをクリック不可能に
            public void Disabled()
            {
                // クリック不可能に
                m_Image.raycastTarget = false;
                // 薄めの白で埋める
                m_Image.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                // 薄めの黒に
                m_Text.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
            }

            // 選択肢の文字列をセット
            public void SetText(string str)
            {
                // The text is overwritten on every Open, so a slot never keeps a label from an
                // earlier menu.
                m_Text.text = str;
            }

            // 選択十字肢がクリックされたかを調べる
            public bool SelectedCheck(GameObject obj)
            {
                // A plain reference comparison, so a raycast hit only counts when its GameObject
                // is m_SelectionObj itself.
                return m_SelectionObj == obj;
            }

            // 選択肢のイメージ色をセット
            public void SetColor(Color color)
            {
                // Only the button image changes; the text colour set by Enabled or Disabled is
                // left alone.
                m_Image.color = color;
            }
        }

        // 選択画面
        [Header("選択画面")]
        [SerializeField]
        private GameObject m_Menu;

        // 選択肢配列
        [Header("選択肢配列")]
        [SerializeField]
        private Selection[] m_Selections;

        // 選択肢番号
        [Header("選択肢番号")]
        [SerializeField]
        private int m_Index = 0;


        // 選択肢の数
        private int m_Num = 0;

        // 呼ばれる順番：       １
        private void Awake()
        {
            // インスタンスを取得
            instance = this;
        }

        // 選択画面を文字列配列で開く
        public void Open(string[] strArray)
        {
            // 受け取った文字列の要素数分、選択肢画像を用意
            for (int i = 0; i < m_Selections.Length; i++)
            {
                // Slots from strArray.Length onward are hidden. For example, 2 strings and 4 slots
                // show slots 0 and 1 and hide 2 and 3.
                if (i < strArray.Length)
                {
                    // 選択肢を有効化
                    m_Selections[i].Activate();
                    // 選択肢イメージをクリック可能に
                    m_Selections[i].Enabled();
                    // 文字列をテキストに適用
                    m_Selections[i].SetText(strArray[i]);
                    // 選択肢の色を白に設定
                    m_Selections[i].SetColor(Color.white);
                }
                else
                {
                    // 選択肢を無効化
                    m_Selections[i].Inactivate();
                }
            }

            // 選択肢の任意の数をセット
            m_Num = strArray.Length;

            // このクラスを有効化する
            this.enabled = true;
        }

        // ※追記
        // 選択画面を文字列配列、条件式付きフラグ配列、条件不足時のメッセージで開く
        public void Open(string[] strArray, string disableStr, Flag[] flagArray)
        {
            // 受け取った文字列の要素数分、選択肢画像を用意
            for (int i = 0; i < m_Selections.Length; i++)
            {
                // flagArray is read at the same index as strArray, so it needs an entry for every
                // shown string, with Flag.なし meaning the choice has no condition.
                if (i < strArray.Length)
                {
                    // 選択肢を有効化
                    m_Selections[i].Activate();

                    //-加筆-
                    // フラグが指定されているとき……
                    if (flagArray[i] != Flag.なし)
                    {
                        // 指定したフラグが偽なら……
                        if (!BitCalculator.FlagCheck(flagArray[i]))
                        {
                            // 選択肢イメージをクリック不可能に
                            m_Selections[i].Disabled();

                            // 条件メッセージが入っていれば……
                            if (disableStr != null)
                            {
                                // 代わりの文字列をテキストに適用
                                m_Selections[i].SetText(disableStr);
                            }
                            // 入っていなければ……
                            else
                            {
                                // 通常の文字列をテキストに適用
                                m_Selections[i].SetText(strArray[i]);
                            }

                            // 選択肢の色を暗めに設定
                            m_Selections[i].SetColor(new Color(0.5f, 0.5f, 0.5f));
                        }
                        // 指定したフラグが真なら……
                        else
                        {
                            // 選択肢イメージをクリック可能に
                            m_Selections[i].Enabled();
                            // 通常の文字列をテキストに適用
                            m_Selections[i].SetText(strArray[i]);
                            // 選択肢の色を白に設定
                            m_Selections[i].SetColor(Color.white);
                        }
                    }
                    // フラグが指定されていないとき……
                    else
                    {
                        // 選択肢イメージをクリック可能に
                        m_Selections[i].Enabled();
                        // 通常の文字列をテキストに適用
                        m_Selections[i].SetText(strArray[i]);
                        // 選択肢の色を白に設定
                        m_Selections[i].SetColor(Color.white);
                    }
                }
                else
                {
                    // 選択肢を無効化
                    m_Selections[i].Inactivate();
                }
            }

            // 選択肢の任意の数をセット
            m_Num = strArray.Length;

            // このクラスを有効化する
            this.enabled = true;
        }

        // 呼ばれる順番：   ２
        void OnEnable()
        {
            // ゲームオブジェクトを有効化
            m_Menu.SetActive(true);

            // 選択肢番号を初期化
            m_Index = 0;

            // 入力モードがゲームパッドのとき……
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
            {
                // 番号０の選択肢を選択状態に
                m_Selections[m_Index].SetColor(new Color(1.0f, 0.5f, 0.5f, 1.0f));
            }
        }

        // 呼ばれる順番：       ３
        void Update()
        {
            // マウスで操作しているとき……
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                // マウスで選択肢をなぞる処理
                SetHighlightByMouse();

                // 決定入力で選択肢を選ぶ
                if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
                {
                    // Confirms only if the cursor is over the currently highlighted slot; see
                    // SelectByMouse.
                    SelectByMouse();
                }

                // キャンセル入力で選択画面を終了
                if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                {
                    // -1 marks a cancel so that GetIndex returns false afterwards.
                    m_Index = -1;
                    // Close disables the component, so Update stops running from the next frame
                    // and OnDisable hides the menu.
                    Close();
                }
            }
            // ゲームパッドで操作しているとき……
            else
            {
                // ゲームパッドの下ボタンでハイライトを下に移動
                if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
                {
                    // 選択していた色を戻す
                    SetHighlightByGamepad(Color.white);

                    // Moving down wraps around: with m_Num = 3, index 2 goes back to 0, and any
                    // other index moves down by one.
                    if (m_Index != m_Num - 1)
                    {
                        // 要素を下に移動
                        m_Index++;
                    }
                    else
                    {
                        // The wrap from the last choice back to the first; greyed-out choices are
                        // not skipped, so they can be highlighted.
                        m_Index = 0;
                    }

                    // 新しい選択肢に色をつける
                    SetHighlightByGamepad(new Color(1.0f, 0.5f, 0.5f, 1.0f));
                }

                // ゲームパッドの上ボタンボタンでハイライトを上に移動
                if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
                {
                    // 選択していた色を戻す
                    SetHighlightByGamepad(Color.white);

                    // Moving up wraps the other way: with m_Num = 3, index 0 goes to 2.
                    if (m_Index != 0)
                    {
                        // 要素を上に移動
                        m_Index--;
                    }
                    else
                    {
                        // The last live slot is m_Num - 1, not the last slot in m_Selections, so
                        // hidden slots are never reached.
                        m_Index = m_Num - 1;
                    }

                    // 新しい選択肢に色をつける
                    SetHighlightByGamepad(new Color(1.0f, 0.5f, 0.5f, 1.0f));
                }

                // 決定ボタンで選択した選択肢で選択画面を終了
                if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame()
                    && (m_Index == -1 || m_Selections[m_Index].m_Image.raycastTarget))
                {
                    // Confirms the highlighted index unless Open with flags greyed it out, which
                    // is marked by its raycastTarget being off. No sound plays on
                    // this path, unlike a mouse click.
                    Close();
                }

                // ゲームパッドで選択画面操作中にキャンセルボタンが押された場合……
                if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                {
                    // インデックスを負の数に……
                    m_Index = -1;
                    // 選択肢画面を終了
                    Close();
                }
            }
        }

        // マウスカーソルを選択肢画像に当てると……
        void SetHighlightByMouse()
        {
            // ポインタイベントデータを作成
            PointerEventData data = new PointerEventData(EventSystem.current);
            // 上のデータにマウス座標を入れる
            data.position = InputManager.instance.m_InputAction.UI.MOUSEPOS.ReadValue<Vector2>();

            // レイキャストした結果が入る、レイキャスト結果配列を作成
            List<RaycastResult> results = new List<RaycastResult>();

            // 上で作ったイベントデータを使って、レイキャストを実行、結果を配列に格納
            EventSystem.current.RaycastAll(data, results);

            // レイキャスト結果配列分繰り返す処理
            for (int i = 0; i < results.Count; i++)
            {
                // 選択肢の数分繰り返す
                for (int j = 0; j < m_Num; j++)
                {
                    // 選択肢画像に当たったか
                    if (m_Selections[j].SelectedCheck(results[i].gameObject))
                    {
                        // 元々の選択肢番号と今調べている選択肢番号が違うとき……
                        if (j != m_Index)
                        {
                            // 選択肢を選択した音を鳴らす
                            SoundManager.instance.PlaySE(SE.選択);

                            // 選択肢番号が-1以外のとき……
                            if (m_Index != -1)
                            {
                                // 元々選択していた選択肢の色を戻す
                                m_Selections[m_Index].SetColor(Color.white);
                            }

                            // 選択肢番号を新しい選択肢の番号にする
                            m_Index = j;

                            // 新しく選択した選択肢の色を変える
                            m_Selections[m_Index].SetColor(new Color(1.0f, 0.5f, 0.5f, 1.0f));
                            // This break only leaves the inner slot loop for the current hit; the
                            // outer loop still goes on through the remaining raycast results.
                            break;
                        }
                        else
                        {
                            // 新しく選択した選択肢の色を変える
                            m_Selections[m_Index].SetColor(new Color(1.0f, 0.5f, 0.5f, 1.0f));
                            // The cursor is still over the slot already highlighted, so only its
                            // colour is restored; no sound plays and m_Index stays the same.
                            break;
                        }
                    }
                    else
                    {
                        // 選択肢番号が-1以外のとき……
                        if (m_Index != -1)
                        {
                            // 元々選択していた選択肢の色を戻す
                            m_Selections[m_Index].SetColor(Color.white);
                        }
                    }
                }
            }
        }

        // マウス操作でクリックした時……
        void SelectByMouse()
        {
            // 選択肢番号が-1のときは以下処理しない
            if (m_Index == -1)
            {
                // Leaving early keeps m_Selections from being indexed with -1.
                return;
            }

            // ポインタイベントデータを作成
            PointerEventData data = new PointerEventData(EventSystem.current);
            // 上のデータにマウス座標を入れる
            data.position = InputManager.instance.m_InputAction.UI.MOUSEPOS.ReadValue<Vector2>();

            // レイキャストした結果が入る、レイキャスト結果配列を作成
            List<RaycastResult> results = new List<RaycastResult>();

            // 上で作ったイベントデータを使って、レイキャストを実行、結果を配列に格納
            EventSystem.current.RaycastAll(data, results);

            // レイキャスト結果配列分繰り返す処理
            for (int i = 0; i < results.Count; i++)
            {
                // 選択肢画像に当たったか
                if (m_Selections[m_Index].SelectedCheck(results[i].gameObject))
                {
                    // 選択肢を選択した音を鳴らす
                    SoundManager.instance.PlaySE(SE.決定);
                    // The confirm sound plays before Close, and m_Index keeps the clicked slot for
                    // GetIndex.
                    Close();
                    // Returns at once so that a later hit on the same object cannot call Close a
                    // second time.
                    return;
                }
            }
        }

        // ゲームパッドで選択肢にハイライトを当てる処理
        private void SetHighlightByGamepad(Color color)
        {
            // 選択肢番号が-1ならこれ以降の処理を行わない
            if (m_Index == -1)
            {
                // With -1 there is no slot to colour, so an index of -1 is never used to index the
                // array.
                return;
            }
            // 選択肢番号が-1以外のとき、選択中の選択肢の色を設定
            m_Selections[m_Index].SetColor(color);
        }

        // ※追記
        public bool GetIndex(out int index)
        {
            // 選択肢番号が-1以外なら……
            if (m_Index != -1)
            {
                // 選択肢番号リターン
                index = m_Index;
                // m_Index keeps its value after Close, so this reports the confirmed slot once the
                // menu has been closed.
                return true;
            }
            // 選択肢番号が-1なら……
            index = -1;
            // The out value is also set to -1, because C# requires an out parameter to be assigned
            // on every path.
            return false;
        }

        // 選択画面を終了
        public void Close()
        {
            // このクラスを無効化する
            this.enabled = false;
        }

        // 呼ばれる順番：   最後
        void OnDisable()
        {
            // ゲームオブジェクトを無効化
            m_Menu.SetActive(false);
        }
    }
}
