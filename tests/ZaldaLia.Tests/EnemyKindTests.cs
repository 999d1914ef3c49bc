using UnityEngine;
using Xunit;
using State = ZaldaLia.EnemyControllerDerive_Normal.State;

namespace ZaldaLia.Tests
{
    /// <summary>Job 30: the enemy kinds other than the citizen, where they behave differently.</summary>
    public class EnemyKindTests : EnemyAreaTest
    {
        EnemyController_PreIsolatedBody m_Prisoner;

        /// <summary>A prisoner (男性囚人, 1500 HP on ノーマル) spawned 9 m ahead, waiting, with its lower half ready to separate.</summary>
        void PrisonerArea()
        {
            m_Prisoner = Body<EnemyController_PreIsolatedBody, EnemyDamageReceiverDerive_Normal>("Prisoner");
            var lowerHalf = Body<EnemyController_SeparatedBody, EnemyDamageReceiverDerive_Normal>("LowerHalf");
            SerializedFields.Set(lowerHalf, "m_WeaponArray", new EnemyWeaponObjectBase[] { Weapon(lowerHalf.gameObject, EnemyWeaponName.弱拳) });
            // The lower half is an asset: active itself, out of the scene.
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            lowerHalf.transform.SetParent(assets.transform, false);
            lowerHalf.gameObject.SetActive(true);
            lowerHalf.m_Skin.sharedMaterial = new Material((Shader)null);
            var switcher = new EnemyWeaponSwitcher();
            SerializedFields.Set(switcher, "m_WeaponArray", new EnemyWeaponObjectBase[] { Weapon(m_Prisoner.gameObject, EnemyWeaponName.弱拳) });
            SerializedFields.Set(m_Prisoner, "m_Eye", m_Prisoner.transform.Find("Eye"));
            SerializedFields.Set(m_Prisoner, "m_Switcher", switcher);
            SerializedFields.Set(m_Prisoner, "m_SeparatedBodyController", new[] { lowerHalf, lowerHalf });
            SerializedFields.Set(m_Prisoner, "m_Particle", Ui<ParticleSystem>("Bleed", m_Prisoner.transform));
            m_Prisoner.m_SeparatedBodyTargetPos = m_Prisoner.transform;
            var activator = Activator<EnemyActivator_PreIsolatedBody>("Activator", 0, EnemyName.男性囚人, new Vector3(0f, 0f, 9f),
                ("m_InitialState", State.待機));
            BuildArea(() =>
            {
                Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new EnemyControllerDerive_Normal[] { m_Prisoner }));
                Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new EnemyActivatorBase[] { activator }));
            });
            Engine.Step(3);
            Assert.True(m_Prisoner.gameObject.activeSelf);
        }

        static EnemyController_SeparatedBody LowerHalf() => Object.FindObjectOfType<EnemyController_SeparatedBody>();

        [Fact]
        public void AtHalfItsHealthThePrisonerSplitsAndItsLowerHalfCrawlsAfterThePlayer()
        {
            PrisonerArea();
            m_Prisoner.m_DamageReceiver.ThrowDamage(700f);
            Assert.Null(LowerHalf());
            m_Prisoner.m_DamageReceiver.ThrowDamage(60f);
            Assert.Equal(State.転倒, m_Prisoner.m_CurState);
            var lowerHalf = LowerHalf();
            Assert.NotNull(lowerHalf);

            // The upper body takes no more hits; the lower half lands, then goes for the player.
            m_Prisoner.m_DamageReceiver.ThrowDamage(1000f);
            Assert.Equal(740, lowerHalf.GetCurrentHP());
            Engine.Step(80);
            Assert.Equal(State.追跡, lowerHalf.m_CurState);
            Engine.Step(50);
            Assert.True(lowerHalf.transform.position.z < 8.5f, $"lower half at {lowerHalf.transform.position}");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APrisonerMetAgainSplitsAtHalfItsFullHealth()
        {
            PrisonerArea();
            m_Prisoner.m_DamageReceiver.ThrowDamage(600f);
            // The player walks far off and comes back: the prisoner is put out again with what it had left.
            Player.ForceMove(new Vector3(0f, 0.9f, -500f));
            Engine.Step(3);
            Assert.False(m_Prisoner.gameObject.activeSelf);
            Player.ForceMove(new Vector3(0f, 0.9f, -1f));
            Engine.Step(3);
            Assert.True(m_Prisoner.gameObject.activeSelf);

            m_Prisoner.m_DamageReceiver.ThrowDamage(200f);
            Assert.Equal(State.転倒, m_Prisoner.m_CurState);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADeadLowerHalfCriesOutOnce()
        {
            PrisonerArea();
            m_Prisoner.m_DamageReceiver.ThrowDamage(800f);
            var lowerHalf = LowerHalf();
            Engine.Step(80);
            lowerHalf.m_DamageReceiver.ThrowDamage(1000f);
            Assert.Equal(State.死亡, lowerHalf.m_CurState);
            Assert.True(lowerHalf.m_AudioSource.isPlaying, "no death cry");
            Engine.Step(60);
            Assert.False(lowerHalf.m_AudioSource.isPlaying);
            // The body lies there a while; a shot at it is not answered with another cry.
            lowerHalf.m_DamageReceiver.ThrowDamage(100f);
            Assert.False(lowerHalf.m_AudioSource.isPlaying, "the dead lower half cried out again");
            Assert.Empty(Engine.Errors);
            Assert.Equal(1, GManager.instance.m_CommonData.m_EnemyDefeatCount);
        }
    }
}
