/*
 * Base for enemy barriers whose only operation is turning them on or off.
 */
namespace ZaldaLia
{
    public abstract class EnemyBarrierAbstract
    {
        // 有効無効実行
        public abstract void Switch(bool b);
    }
}
