namespace ZaldaLia.Start
{
    public static class TitleScene
    {
        public static void Build()
        {
        }
    }
}
