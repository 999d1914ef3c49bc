namespace ZaldaLia
{
    /// <summary>
    /// Shared helper types.
    /// </summary>
    public static class Method
    {
        /// <summary>
        /// Directions of a panel, clockwise (上→右→下→左); 最大 is their count.
        /// </summary>
        public enum 方向
        {
            上,
            右,
            下,
            左,
            最大,
        }
    }
}
