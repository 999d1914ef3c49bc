namespace ZaldaLia
{
    /// <summary>
    /// Reverb of a scene, in the order of SoundManager.AudioMixerHandler's snapshots: default, weak, strong.
    /// </summary>
    public enum SoundFX
    {
        デフォルト,
        リバーブ弱,
        リバーブ強,
    }
}
