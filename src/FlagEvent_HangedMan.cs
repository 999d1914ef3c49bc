/*
 * A flag event whose run boots the shared HangedMan instance.
 */
namespace ZaldaLia
{
    public class FlagEvent_HangedMan : FlagEventBase
    {
        public override void Execute()
        {
            // Boots the HangedMan singleton.
            HangedMan.instance.Boot();
        }
    }
}
