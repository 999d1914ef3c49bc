/*
 * Passes the count through DifficultyApplicant.Apply before the base class records it.
 */
namespace ZaldaLia
{
    public class ItemObjectDifficultyApply : ItemObject
    {
		public override void Initialize(int id)
		{
            m_Number = DifficultyApplicant.Apply(m_Number);
            base.Initialize(id);
		}
    }
}
