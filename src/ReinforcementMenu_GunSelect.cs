/*
 * Chooses which held gun the reinforcement menu works on. Index points into the controller's
 * m_GunList. Prev and Next step through it with wrap-around, triggered by gamepad left/right or by
 * mouse/keyboard buttons 0 and 1. Each step plays a sound, updates the gun image and name text,
 * and asks ReinforcementMenu_ParameterSelect to redraw its parameter image and costs for the new
 * gun. The confirm screen reads Index to know which gun to upgrade.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 銃器名選択用クラス
    /// </summary>
    [System.Serializable]
    public class ReinforcementMenu_GunSelect
    {
        public static ReinforcementMenu_GunSelect instance;

        [Header("銃器スプライト画像表示用イメージ")]
        [SerializeField]
        Image m_GunImage = default;

        [Header("銃器スプライト画像(パラメーター説明あり)")]
        [SerializeField]
        Sprite[] m_GunSprites = default;

        [Header("銃器名表示用テキスト")]
        [SerializeField]
        TextMeshProUGUI m_GunText = default;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        Transform m_SelectTargetParent = default;       // 選択対象の親オブジェクト

        /// <summary>
        /// Reset to 0 on every enable. While the list is not empty, Prev and Next keep it between 0
        /// and Count − 1.
        /// </summary>
        public int Index { get; private set; } = default;                                 // 現在の銃器の添え字

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            Index = 0;
            // This can run with an empty gun list, because the controller calls OnEnable either
            // way; SetGunImage and SetGunText handle that case.
            SetGunImage();
            SetGunText();
        }

        public void Update()
        {
            // [ゲームパッド操作]
            // 左右に進む
            UiGamePadController.UiEventLeftAndRight(Prev, Next);

            // [マウス＆キーボード操作]
            // 本メニューのUiの操作
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, EventForMouseAndKeyborad);
        }

        /// <summary>
        /// マウス＆キーボード操作
        /// </summary>
        private void EventForMouseAndKeyborad(int index)
        {
            // 左に進む
            if (index == 0)
            {
                Prev();
            }
            // 右に進む
            else if (index == 1)
            {
                Next();
            }
        }

        /// <summary>
        /// 右に進む
        /// </summary>
        private void Next()
        {
            // Stepping right past the last gun wraps to the first. For example, with 3 guns, Next
            // from 2 goes to 0.
            if (Index < ReinforcementMenuController.instance.m_GunList.Count - 1)
            {
                Index++;
            }
            else
            {
                Index = 0;
            }
            Change();
        }

        /// <summary>
        /// 左に進む
        /// </summary>
        private void Prev()
        {
            // Stepping left from the first gun wraps to the last. For example, with 3 guns, Prev
            // from 0 goes to 2. The controller does not call Update when the list is empty.
            if (Index <= 0)
            {
                Index = ReinforcementMenuController.instance.m_GunList.Count - 1;
            }
            else
            {
                Index--;
            }
            Change();
        }

        /// <summary>
        /// 銃器名を変える
        /// </summary>
        private void Change()
        {
            SoundManager.instance.PlaySE(SE.選択);
            SetGunImage();
            SetGunText();

            // 下の方に現在選んでいる銃器に対するデータを表示させる
            ReinforcementMenu_ParameterSelect.instance.SetParameterImage();
            // Parameter costs depend on the selected gun, so they are recomputed after each
            // change.
            ReinforcementMenu_ParameterSelect.instance.SetCost();
            ReinforcementMenu_ParameterSelect.instance.SetCostText();
        }

        private void SetGunImage()
        {
            if(ReinforcementMenuController.instance.m_GunList.Count == 0)
            {
                // With no guns, the disabled sprite is shown instead of indexing the empty list.
                m_GunImage.sprite = SpriteContainer.instance.m_Disable;
                return;
            }
            else
            {
                m_GunImage.sprite = GetGunSprite(ReinforcementMenuController.instance.m_GunList[Index].m_ItemName);
            }
        }

        private Sprite GetGunSprite(ItemName name)
        {
            switch (name)
            {
                case ItemName.ハンドガン:
                    return m_GunSprites[0];

                case ItemName.ショットガン:
                    return m_GunSprites[1];

                case ItemName.サブマシンガン:
                    return m_GunSprites[2];

                case ItemName.ライフル:
                    return m_GunSprites[3];

                case ItemName.マグナム:
                    return m_GunSprites[4];

                default:
                    // Any item name outside the five listed guns gets a null sprite.
                    return null;
            }
        }

        private void SetGunText()
        {
            if (ReinforcementMenuController.instance.m_GunList.Count == 0)
            {
                m_GunText.text = "---";
                return;
            }
            else
            {
                // If GetItemName returns null, an empty string is shown instead.
                m_GunText.text = ItemExplainer.instance.GetItemName(ReinforcementMenuController.instance.m_GunList[Index].m_ItemName) ?? "";
            }
        }
    }
}
