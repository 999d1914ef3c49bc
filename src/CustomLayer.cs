namespace ZaldaLia
{
    /// <summary>
    /// The engine's layer numbers that the code sets on objects.
    /// </summary>
    public enum CustomLayer
    {
        Default = 0,
        IgnoreRaycastLayer = 2,
    }
}
