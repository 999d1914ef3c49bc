namespace ZaldaLia
{
    /// <summary>
    /// The kind of weapon an item is (ItemInformation.GetWeaponType); 未分類 for items that are no weapon.
    /// </summary>
    public enum WeaponType
    {
        銃,
        近接,
        投てき,
        未分類,
    }
}
