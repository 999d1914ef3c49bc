using UnityEngine;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Job 15: hits on the player in the running game scene, as an enemy's weapon deals them.</summary>
    public class DamageTests : GameTest
    {
        static GameData Data => GManager.instance.m_GameData;

        /// <summary>One hit once the previous hit's cool time is over.</summary>
        static void Hit(float damage)
        {
            Run("wait 60");
            PlayerDamageReceiver.instance.Damage(damage);
        }

        [Fact]
        public void GuardWearsTheWeaponArmourAbsorbsAndWearsWeakenDoublesAndLowHpStartsTheHeartbeat()
        {
            StartTrialGame();
            Random.InitState(1);
            var umbrella = (ConsumableItemVariableData)Data.m_ItemsInPossession[2];
            int umbrellaDurability = umbrella.m_DurabilityValue;
            var armour = new ConsumableItemVariableData(ItemName.普通のアーマー, 1);
            int armourDurability = armour.m_DurabilityValue;

            // Guarding with the umbrella: no harm, the umbrella wears by the hit.
            Data.m_CurWeapon = umbrella;
            PlayerManager.instance.Guard = true;
            Hit(30f);
            Assert.Equal(100f, Data.m_CurHp);
            Assert.Equal(umbrellaDurability - 30, umbrella.m_DurabilityValue);

            // Armour takes a fifth and wears by half of what comes through.
            PlayerManager.instance.Guard = false;
            Data.m_CurProtector1 = armour;
            Hit(50f);
            Assert.Equal(60f, Data.m_CurHp);
            Assert.Equal(armourDurability - 20, armour.m_DurabilityValue);

            // Weakened, what comes through counts twice.
            Data.m_Weaken = true;
            Hit(10f);
            Assert.Equal(44f, Data.m_CurHp);

            // A quarter of the HP or less: the heartbeat.
            AudioSource heartbeat = PlayerManager.instance.GetComponents<AudioSource>()[2];
            Assert.False(heartbeat.isPlaying);
            Data.m_Weaken = false;
            Hit(25f);
            Assert.Equal(24f, Data.m_CurHp);
            Assert.True(heartbeat.isPlaying);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PoisonMistDrainsOneHpEveryFiveSecondsButNeverKills()
        {
            StartTrialGame();
            var mist = new GameObject("Mist") { tag = "Poison" };

            Send(PlayerDamageReceiver.instance, "OnParticleCollision", mist);
            Run("wait 540");
            Assert.True(Data.m_Poison);
            Assert.Equal(98f, Data.m_CurHp);

            Data.m_CurHp = 1f;
            Run("wait 500");
            Assert.Equal(1f, Data.m_CurHp);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Hits until one of them starts a bleed.</summary>
        static void BleedFromAHit()
        {
            while (!Data.m_Bleed)
            {
                PlayerDamageReceiver.instance.m_CoolTime = 0f;
                Data.m_CurHp = 100f;
                PlayerDamageReceiver.instance.Damage(1f);
            }
        }

        [Fact]
        public void ABleedAfterABandagedOneLastsItsFullMinute()
        {
            StartTrialGame();
            BleedFromAHit();
            Run("wait 2000");
            // A bandage stops the bleed (ItemUse.UseHealthItem).
            Data.m_Bleed = false;

            Run("wait 100");
            BleedFromAHit();
            Run("wait 1500");

            Assert.True(Data.m_Bleed, "the second bleed stopped after 30 s");
            Run("wait 1500");
            Assert.False(Data.m_Bleed);
            Assert.Empty(Engine.Errors);
        }
    }
}
