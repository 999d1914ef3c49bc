namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_FlowerMan : EnemyController_Parasite
    {
        
    }
}
