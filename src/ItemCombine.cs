/*
 * Decides whether the items in two inventory slots form a recipe and then carries it out, using
 * two calls that share static state. Check stores both slot indices and tries each recipe in
 * order; the first match stores the result item and its count. Combine uses those stored values to
 * empty both slots, grant the result and reset the state, so it only makes sense after Check has
 * returned true.
 */
namespace ZaldaLia
{
    /// <summary>
    /// アイテムをクラフトするクラス
    /// </summary>
    public class ItemCombine
    {
        private static int m_Index1 = -1;
        private static int m_Index2 = -1;
        private static ItemName m_Result = ItemName.未登録;
        private static int m_Num = 0;


        public static bool Check(int itemSlotIndex1, int itemSlotIndex2)
        {
            m_Index1 = itemSlotIndex1;
            m_Index2 = itemSlotIndex2;

            // A switch on a null string lets each case's when guard run as an ordered chain. The
            // pattern var _ matches any value, null included, so only the guard decides, and the
            // first guard that returns true wins.
            switch (default(string))
            {
                // ポーション系
                case var _ when CheckHelper(ItemName.グリーンポーション, ItemName.レッドポーション, ItemName.イエローポーション):
                    return true;
                case var _ when CheckHelper(ItemName.レッドポーション, ItemName.ブルーポーション, ItemName.パープルポーション):
                    return true;
                case var _ when CheckHelper(ItemName.レッドポーション, ItemName.アクアポーション, ItemName.ホワイトポーション):
                    return true;
                case var _ when CheckHelper(ItemName.グリーンポーション, ItemName.ブルーポーション, ItemName.アクアポーション):
                    return true;
                case var _ when CheckHelper(ItemName.グリーンポーション, ItemName.パープルポーション, ItemName.ホワイトポーション):
                    return true;
                case var _ when CheckHelper(ItemName.ブルーポーション, ItemName.イエローポーション, ItemName.ホワイトポーション):
                    return true;

                // 弾系
                case var _ when CheckHelper(ItemName.ハンドガンの弾):
                    return true;
                case var _ when CheckHelper(ItemName.ショットガンの弾):
                    return true;
                case var _ when CheckHelper(ItemName.サブマシンガンの弾):
                    return true;
                case var _ when CheckHelper(ItemName.ライフルの弾):
                    return true;
                case var _ when CheckHelper(ItemName.マグナムの弾):
                    return true;

                // 消費アイテム系
                case var _ when CheckHelper(ItemName.手榴弾):
                    return true;

                // 投擲アイテム系
                case var _ when CheckHelper(ItemName.結晶):
                    return true;

                // No recipe matched, so the indices go back to -1; the stored result and count
                // keep whatever they held.
                default:
                    m_Index1 = -1;
                    m_Index2 = -1;
                    return false;
            }
        }

        /// <summary>
        /// Two-item recipes accept the materials in either slot order; for example, red in the
        /// first slot and green in the second still gives yellow, with a count of 1.
        /// </summary>
        private static bool CheckHelper(ItemName mat1, ItemName mat2, ItemName result)
        {
            if (GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].m_ItemName == mat1 && GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].m_ItemName == mat2)
            {
                m_Result = result;
                m_Num = 1;
                return true;
            }
            else if (GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].m_ItemName == mat2 && GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].m_ItemName == mat1)
            {
                m_Result = result;
                m_Num = 1;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Same-item recipes merge two stacks of one item into that item and add their counts; 12
        /// and 8 of the same ammo give 20.
        /// </summary>
        private static bool CheckHelper(ItemName mat)
        {
            if (GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].m_ItemName == mat && GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].m_ItemName == mat)
            {
                m_Result = mat;
                m_Num = GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].m_Number + GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].m_Number;
                return true;
            }

            return false;
        }


        public static void Combine()
        {
            // 素材の消費
            if (GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].Consume(GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].m_Number))
            {
                // Each slot is asked to consume its whole count, and when Consume returns true the
                // slot is reset with Init before the result is granted.
                GManager.instance.m_GameData.m_ItemsInPossession[m_Index1].Init();
            }
            if (GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].Consume(GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].m_Number))
            {
                GManager.instance.m_GameData.m_ItemsInPossession[m_Index2].Init();
            }

            // 結果のアイテムを獲得
            ItemGetHelper.ItemGet(m_Result, m_Num, out int itemSlotIndex);

            // 初期化
            m_Index1 = -1;
            m_Index2 = -1;
            m_Result = ItemName.未登録;
            m_Num = 0;
        }
    }
}
