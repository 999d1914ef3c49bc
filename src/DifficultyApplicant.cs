/*
 * Scales an integer by GManager.instance.m_GameData.m_Difficulty, truncating toward zero. For
 * example, 15 becomes 7 on easy, 22 on hard and 30 on the top level. Unlisted values pass through
 * unchanged.
 */
namespace ZaldaLia
{
    public static class DifficultyApplicant
    {
        public static int Apply(int value)
        {
            switch (GManager.instance.m_GameData.m_Difficulty)
            {
                case Difficulty.イージー:
                    return (int)(value * 0.5f);

                case Difficulty.ノーマル:
                    return value;

                case Difficulty.ハード:
                    return (int)(value * 1.5f);

                case Difficulty.最高難易度:
                    return value * 2;
            }

            return value;
        }
    }
}
