/*
 * Each frame in game mode, finds the nearest active guide target within 5 m of the main camera. If
 * that target is in front of the camera, places a mark over its screen position, scaled down with
 * distance. When the guide setting is on, that target's Execute also runs every frame, which may
 * show an operation guide and an item icon with count. With no target in range or in view, the
 * mark, icon and count are hidden and the operation guide erased. Disabled and Enabled switch this
 * per-frame work off and on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// 対象アイテム等を示すガイドマークの表示を管理するクラス
    /// </summary>
    public class GuideMarkDisplayManager : MonoBehaviour
    {
        #region 変数

        /// <summary>
        /// 自身のインスタンスを格納
        /// </summary>
        public static GuideMarkDisplayManager instance;

        /// <summary>
        /// ガイドマーク用レクトトランスフォーム
        /// </summary>
        [Header("ガイドマーク用レクトトランスフォーム")]
        [SerializeField] private RectTransform m_Rect_GuideMark;

        /// <summary>
        /// ガイドマーク親オブジェクト
        /// </summary>
        [Header("ガイドマーク親オブジェクト")]
        [SerializeField] private RectTransform m_Parent_GuideMark;

        /// <summary>
        /// ガイドマークイメージ
        /// </summary>
        [Header("ガイドマークイメージ")]
        [SerializeField] private Image m_Image_GuideMark;

        /// <summary>
        /// ガイドターゲットリスト
        /// </summary>
        public GuideActionBase[] m_GuideTargets;

        /// <summary>
        /// メインカメラ
        /// </summary>
        private Camera m_Camera;

        /// <summary>
        /// ガイド用のスケール
        /// </summary>
        private const int m_Size = 3;

        /// <summary>
        /// アイテムアイコン表示用イメージ
        /// </summary>
        [Header("アイテムアイコン表示用イメージ")]
        [SerializeField] private Image m_Image_ItemIcon;

        /// <summary>
        /// アイテム数量表示用テキスト
        /// </summary>
        [Header("アイテム数量表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_Text_ItemNum;

        #endregion

        #region 標準メソッド

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 開始メソッド
        /// </summary>
        private void Start()
        {
            m_Image_GuideMark.enabled = false;
            // The main camera is cached once, so a later change of main camera is not followed.
            m_Camera = Camera.main;
        }

        /// <summary>
        /// 更新メソッド
        /// </summary>
        private void Update()
        {
            // Outside game mode the method returns before any hiding, so whatever is shown stays
            // as it is.
            if (ModeManager.m_CurMode != ModeManager.Mode.ゲーム) return;

            if (GetNearestGuideTarget(out int index) && WithinSight(index))
            {
                Vector2 pos = GetScreenLocalPos(index);

                DisplayGuideMark(pos, index);

                if (GManager.instance.m_SettingData.m_Guide)
                {
                    m_GuideTargets[index].Execute();
                }

                return;
            }

            //表示対象がいない場合
            if (m_Image_GuideMark.enabled) m_Image_GuideMark.enabled = false;
            if (m_Image_ItemIcon.enabled) m_Image_ItemIcon.enabled = false;
            if (m_Text_ItemNum.enabled) m_Text_ItemNum.enabled = false;

            OperationGuideManager.instance.Erase();
        }

        #endregion

        #region 自作メソッド

        /// <summary>
        /// 最も近いガイドターゲットを取得
        /// </summary>
        /// <param name="index"> 最も近いガイドターゲットのインデックス </param>
        /// <returns> ターゲットがあればtrue, いなければfalse </returns>
        private bool GetNearestGuideTarget(out int index)
        {
            index = -1;

            const float maxDistance = 5; //最大許容範囲(5m)
            // Distances stay squared: the 5 m limit becomes 25, and a target 3 m away gives 9,
            // which then becomes the bound for later targets.
            float minDistance = maxDistance * maxDistance; //2乗にしてルート計算を除く

            //最も近いガイドターゲットを取得する
            for (int i = 0; i < m_GuideTargets.Length; i++)
            {
                if (m_GuideTargets[i].gameObject.activeInHierarchy)
                {
                    float distance = Vector3.SqrMagnitude(m_Camera.transform.position - m_GuideTargets[i].transform.position);

                    // Because the test is <=, a later target at the same distance replaces an
                    // earlier one; inactive targets are skipped entirely.
                    if (distance <= minDistance)
                    {
                        index = i;
                        minDistance = distance;
                    }
                }
            }

            if (index == -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 範囲内にいるかどうかを確認するメソッド
        /// </summary>
        private bool WithinSight(int index)
        {
            //2つに面するベクトルの内積を求める(一方のベクトルは正規化している必要あり)
            if (Vector3.Dot(m_Camera.transform.forward, m_GuideTargets[index].transform.position - m_Camera.transform.position) < 0)
            {
                // A negative dot product means the target lies behind the camera; zero counts as
                // in sight.
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// ワールド座標をスクリーン座標に変換したものを、スクリーン座標系からローカル座標に変換したものを返すメソッド
        /// </summary>
        private Vector2 GetScreenLocalPos(int index)
        {
            Vector3 worldPos = m_GuideTargets[index].transform.position;
            Vector3 screenPos = m_Camera.WorldToScreenPoint(worldPos);

            // Passing null as the camera converts the screen point as for a screen-space overlay
            // canvas, giving a position local to the mark's parent.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Parent_GuideMark, screenPos, null, out var localPos);

            return localPos;
        }

        /// <summary>
        /// ガイドマークを表示するメソッド
        /// </summary>
        /// <param name="localPos"> 変換済みガイドターゲットの座標 </param>
        private void DisplayGuideMark(Vector2 localPos, int index)
        {
            m_Rect_GuideMark.localPosition = localPos;
            m_Rect_GuideMark.localScale = GetLocalScale(index);
            m_Image_GuideMark.enabled = true;
        }

        /// <summary>
        /// ローカルスケールを取得するメソッド
        /// </summary>
        private Vector3 GetLocalScale(int index)
        {
            const float maxDistance = 5;
            float distance = Vector3.Distance(m_Camera.transform.position, m_GuideTargets[index].transform.position);
            // Scale falls linearly from 3 at the camera to 0 at 5 m: at 2 m it is (1 - 2/5) * 3 =
            // 1.8.
            float size = (1 - distance / maxDistance) * m_Size;

            return new Vector3(size, size, size);
        }

        /// <summary>
        /// 無効化するメソッド
        /// </summary>
        public void Disabled()
        {
            enabled = false;
            m_Image_GuideMark.enabled = false;
            // Only the mark and the operation guide are cleared; the item icon and count are left
            // as they are.
            OperationGuideManager.instance.Erase();
        }

        /// <summary>
        /// 有効化するメソッド
        /// </summary>
        public void Enabled()
        {
            enabled = true;
        }

        /// <summary>
        /// アイテムアイコンを表示するメソッド
        /// </summary>
        public void ItemIconDisplay(Sprite sprite, int num)
        {
            //表示
            if (!m_Image_ItemIcon.enabled) m_Image_ItemIcon.enabled = true;

            //スプライト更新
            m_Image_ItemIcon.sprite = sprite;

            //残弾数表示
            if (num != -1)
            {
                // A num of -1 skips the count, leaving its text as it was until Update hides it
                // when no target is present.
                if (!m_Text_ItemNum.enabled) m_Text_ItemNum.enabled = true;
                m_Text_ItemNum.text = $"{num}";
            }
        }

        #endregion
    }
}
