namespace ZaldaLia
{
    /// <summary>
    /// Lines of the UI text: LanguageManager casts a line number to UiName, so each value is the
    /// line that LanguageManager.GetUiNumber gives the object of that name.
    /// </summary>
    public enum UiName
    {
        イージー = 10,
        ノーマル = 11,
        ハード = 12,
        最高難易度 = 13,
    }
}
