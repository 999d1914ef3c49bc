using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 27: explosive props blown up by a shot or a grenade, and remembered in the save; a grenade's blast on enemies (jobs 21, 31).</summary>
    public class ExplosionTests : EnemyAreaTest
    {
        /// <summary>A drum with its blast effect, 5 m ahead on the z axis, in the scene's container.</summary>
        static ExplosionObject Drum()
        {
            var drum = new GameObject("Drum") { tag = "ExplosionObject" };
            drum.transform.position = new Vector3(0f, 1f, 5f);
            drum.AddComponent<MeshRenderer>();
            SerializedFields.Set(drum.AddComponent<Collider>(), "m_Size", Vector3.one);
            var prop = drum.AddComponent<ExplosionObject>();
            prop.m_DataArray = new[] { new ExplosionObject.Data { m_Particle = Ui<ParticleSystem>("Blast"), m_AudioSource = SerializedFields.Set(Ui<AudioSource>("Bang"), "m_Clip", new AudioClip()) } };
            Add<ExplosionObjectContainer>("ExplosionObjectContainer").m_ExplosionObjArray = new[] { prop };
            return prop;
        }

        /// <summary>A play area of a new game (no prop blown up yet) with one drum; extra adds what else the scene holds.</summary>
        static ExplosionObject BuildScene(System.Action extra = null)
        {
            ExplosionObject drum = null;
            Engine.Build(() =>
            {
                if (GManager.instance == null) Managers();
                Add<EnemyDamageReceiverContainer>("EnemyDamageReceiverContainer");
                drum = Drum();
                extra?.Invoke();
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);
            return drum;
        }

        [Fact]
        public void ShotDrumExplodesAndStaysGoneWhenTheSceneIsBuiltAgain()
        {
            ExplosionObject drum = BuildScene();

            // The gun's ray from the player's eyes, as HandgunController hands it on.
            Assert.True(Physics.Raycast(new Ray(new Vector3(0f, 1f, 0f), Vector3.forward), out RaycastHit hit, 50f));
            ExplosionObjectContainer.instance.Execute(hit);
            Engine.Step();

            Assert.False(drum.GetComponent<MeshRenderer>().enabled);
            Assert.True(drum.m_DataArray[0].m_Particle.isPlaying);

            // Back in the same place, the drum is not there any more.
            Object.Destroy(drum.gameObject);
            ExplosionObject again = BuildScene();
            Assert.False(again.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GrenadeBlastSetsOffADrumWithinTenMetres()
        {
            ThrowingWeapon grenade = null;
            ExplosionObject drum = BuildScene(() =>
            {
                PlayerManager.m_Camera = Ui<Camera>("Main Camera");
                var obj = new GameObject("Grenade");
                obj.AddComponent<Rigidbody>();
                var effect = new GameObject("Effect");
                effect.transform.SetParent(obj.transform, false);
                effect.AddComponent<AudioSource>();
                effect.AddComponent<ParticleSystem>();
                effect.AddComponent<ExplosionEffect>();
                obj.transform.position = new Vector3(0f, 1f, 0f);
                grenade = obj.AddComponent<ThrowingWeapon>();
            });

            grenade.Throw();
            Engine.Step(140);
            Assert.True(drum.GetComponent<MeshRenderer>().enabled);
            Engine.Step(20);

            Assert.False(grenade.gameObject.activeSelf);
            Assert.False(drum.GetComponent<MeshRenderer>().enabled);
            Assert.True(drum.m_DataArray[0].m_AudioSource.isPlaying);

            // The next grenade, thrown from the same spot, bursts beside the blown-up drum: it does not go off again.
            Engine.Step(60);
            Assert.False(drum.m_DataArray[0].m_Particle.isPlaying);
            grenade.transform.position = new Vector3(0f, 1f, 0f);
            grenade.gameObject.SetActive(true);
            grenade.Throw();
            Engine.Step(160);
            Assert.False(grenade.gameObject.activeSelf);
            Assert.False(drum.m_DataArray[0].m_Particle.isPlaying);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GrenadeHurtsAnEnemyStandingOnTheFloorOfTheStartsGameScene()
        {
            GameData data = TestPaths.StartTrialGame();
            data.m_ShortcutKey[3] = data.m_ItemsInPossession[3];
            // A police officer of the area's pool spawned on the floor 3 m ahead, its body parts on the
            // enemies' own layer, which the grenade's cover check leaves out.
            var enemy = Citizen("Enemy");
            foreach (Collider part in enemy.GetComponentsInChildren<Collider>(true)) part.gameObject.layer = 9;
            BuildInStartedGame(() =>
            {
                Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new EnemyControllerDerive_Normal[] { enemy }));
                Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new EnemyActivatorBase[]
                    { Activator<EnemyActivator_Citizen>("Activator", 0, EnemyName.男性警官, PlayerManager.m_GroundPos + new Vector3(0f, 0f, 3f)) }));
            });
            // The area lists its enemies' receivers.
            EnemyDamageReceiverContainer.instance.m_EnemyDamageReceiverArray = new[] { enemy.m_DamageReceiver };
            int hp = enemy.GetCurrentHP();

            // Key 4 holds a grenade; thrown, it bursts after its 3 s fuse beside the enemy.
            TestPaths.Run("Game/Shortcut4 keyboard", "Game/Attack mouse", "wait 160");
            Assert.True(enemy.GetCurrentHP() < hp, $"HP {enemy.GetCurrentHP()} of {hp}");
            Assert.Empty(Engine.Errors);
        }
    }
}
