using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 33: what hurts the player — damage colliders and enemy weapon colliders — scaled by difficulty.</summary>
    public class HazardTests : EnemyAreaTest
    {
        Collider PlayerCollider => Player.GetComponent<CharacterController>();

        float Hp => GManager.instance.m_GameData.m_CurHp;

        [Fact]
        public void ADamageColliderHurtsThePlayerByTheDifficultyAndOnlyOncePerCoolDown()
        {
            EnemyDamageCollider thorns = null;
            GameData data = null;
            BuildArea(() => thorns = Add<EnemyDamageCollider>("Thorns", ("m_Damage", 100)),
                data: data = NewGame(Difficulty.イージー));

            Send(thorns, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(data.m_CurMaxHp - 50, Hp);
            Send(thorns, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(data.m_CurMaxHp - 50, Hp);
            Engine.Step(55);
            Send(thorns, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(data.m_CurMaxHp - 100, Hp);
        }

        [Fact]
        public void AnEnemyWeaponHitsOncePerSwingAndNotOutsideOfPlay()
        {
            EnemyWeaponObject_Collider knife = null;
            BuildArea(() =>
            {
                var body = new GameObject("Enemy");
                knife = Weapon(body, EnemyWeaponName.大型ナイフ);
            }, data: NewGame(Difficulty.ノーマル));
            float full = Hp;
            knife.ApplyCharacter(EnemyName.男性囚人);
            knife.ApplyTechnicalMultiplier(EnemyWeaponData.GetAttackArray(EnemyWeaponName.大型ナイフ)[0]);
            knife.StartAttack();

            ModeManager.SetMode(ModeManager.Mode.イベント);
            Send(knife, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(full, Hp);

            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Send(knife, "OnTriggerEnter", PlayerCollider);
            float hurt = full - Hp;
            Assert.True(hurt > 0f);
            // The swing's collider is off until the next swing.
            Assert.False(knife.m_Collider.enabled);
            Engine.Step(55);
            knife.StartAttack();
            Send(knife, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(full - 2 * hurt, Hp);
        }

        static GameData NewGame(Difficulty difficulty)
        {
            var data = new GameData();
            data.SetID();
            data.m_Difficulty = difficulty;
            data.m_CurHp = data.m_CurMaxHp = 500;
            return data;
        }
    }
}
