namespace ZaldaLia.Start
{
    public static class GameScene
    {
        public static void Build()
        {
        }
    }
}
