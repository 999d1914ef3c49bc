namespace ZaldaLia.Start
{
    public static class BootScene
    {
        public static void Build()
        {
        }
    }
}
