/*
 * Checks how enemies enter an area: activators take bodies from an EnemyPoolSystem, a kill is kept
 * in the game data for each scene, BattleEvent waves spawn their own activators and fire events
 * once enough enemies fall, and faded bodies are used again. BuildSpawnArea builds the area with
 * the pool and an EnemyActivatorsInitializer and stores both in fields. Bodies makes citizen
 * bodies for the pool, and Kill lands a head shot and steps two frames. A reload is an
 * Engine.Reset followed by a rebuild that passes the old GameData in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 29: activators near the player take enemies from the pool, kills are remembered per scene, battle waves end when their enemies fall.</summary>
    public class SpawnTests : EnemyAreaTest
    {
        /// <summary>
        /// Both fields are set by each BuildSpawnArea call and replaced by the next one.
        /// </summary>
        EnemyPoolSystem m_Pool;
        EnemyActivatorsInitializer m_Initializer;

        /// <summary>The area with a pool of the given bodies and the activators; data carries the game across a scene reload.</summary>
        void BuildSpawnArea(EnemyControllerDerive_Normal[] bodies, EnemyActivatorBase[] activators, GameData data = null, System.Action extra = null, SceneName scene = SceneName.法律事務所1)
        {
            // extra runs after the pool and initializer are added, so anything it adds is built
            // into the same area.
            BuildArea(() =>
            {
                m_Pool = Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", bodies));
                m_Initializer = Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", activators));
                extra?.Invoke();
            }, scene, data);
        }

        /// <summary>
        /// Each body is a citizen with an index-based name, cast to the normal-enemy type the pool
        /// holds.
        /// </summary>
        EnemyControllerDerive_Normal[] Bodies(int n) => Enumerable.Range(0, n).Select(i => (EnemyControllerDerive_Normal)Citizen("Citizen" + i)).ToArray();

        void Kill(EnemyControllerAbstract enemy)
        {
            // 2000 damage to the head far exceeds the 500 health the first test checks, so one
            // call is meant to kill.
            enemy.m_DamageReceiver.GunDamage(Aim(enemy, "Enemy_Head"), 2000f, 100f, 0);
            Engine.Step(2);
        }

        [Fact]
        public void AnActivatorNearThePlayerSpawnsAPooledEnemyAndAKilledOneStaysDeadWhenTheAreaIsEntered()
        {
            EnemyControllerDerive_Normal[] bodies = Bodies(2);
            // The activator at z 30 is close enough to spawn and the one at z 250 is not, so
            // exactly one body becomes active.
            var near = Activator<EnemyActivator_Citizen>("Near", 0, EnemyName.男性市民A, new Vector3(0f, 0f, 30f));
            var far = Activator<EnemyActivator_Citizen>("Far", 1, EnemyName.女性市民A, new Vector3(0f, 0f, 250f));
            BuildSpawnArea(bodies, new EnemyActivatorBase[] { near, far });
            Engine.Step(3);
            Assert.Empty(Engine.Errors);

            EnemyControllerDerive_Normal spawned = Assert.Single(bodies, b => b.gameObject.activeSelf);
            Assert.Same(near, spawned.m_Activator);
            Assert.Equal(near.transform.position, spawned.transform.position);
            Assert.Equal(500, near.m_CurHp);

            Kill(spawned);
            Assert.Equal(EnemyControllerDerive_Normal.State.死亡, spawned.m_CurState);
            // The game data is taken before the reset so it can be carried into the rebuilt area.
            GameData data = GManager.instance.m_GameData;

            // Back in the area later: the killed enemy is not spawned again.
            Engine.Reset();
            bodies = Bodies(2);
            near = Activator<EnemyActivator_Citizen>("Near", 0, EnemyName.男性市民A, new Vector3(0f, 0f, 30f));
            // The same activator id 0 in the same scene: the recorded kill must keep every body
            // inactive.
            BuildSpawnArea(bodies, new EnemyActivatorBase[] { near }, data);
            Engine.Step(3);
            Assert.DoesNotContain(bodies, b => b.gameObject.activeSelf);

            // Another area keeps its own record.
            Engine.Reset();
            bodies = Bodies(1);
            near = Activator<EnemyActivator_Citizen>("Near", 0, EnemyName.男性市民A, new Vector3(0f, 0f, 30f));
            // The same id 0 in SceneName.法律事務所2: kills are kept per scene, so this body spawns.
            BuildSpawnArea(bodies, new EnemyActivatorBase[] { near }, data, scene: SceneName.法律事務所2);
            Engine.Step(3);
            Assert.True(bodies[0].gameObject.activeSelf);
        }

        [Fact]
        public void ABattleWaveSpawnsItsEnemiesAndOpensTheWayWhenTheyAllFall()
        {
            EnemyControllerDerive_Normal[] bodies = Bodies(3);
            var first = Activator<EnemyActivator_Citizen>("Wave1", 0, EnemyName.男性市民A, new Vector3(-2f, 0f, 10f));
            var second = Activator<EnemyActivator_Citizen>("Wave2", 1, EnemyName.男性警官, new Vector3(2f, 0f, 10f));
            // The wave's end lets the next enemy in.
            var next = Activator<EnemyActivator_Citizen>("Next", 2, EnemyName.女性市民B, new Vector3(0f, 0f, 20f));
            BattleEvent battle = null;
            // The initializer gets no activators, so nothing spawns until the battle is executed.
            BuildSpawnArea(bodies, new EnemyActivatorBase[0], extra: () =>
            {
                var letIn = Add<FlagEvent_MonoSwitch>("LetInNext", ("m_Mono", next), ("m_Switch", true));
                // m_WaveEndDefeatNum 2 equals the two wave activators, so the wave ends on the
                // second kill; the battle starts disabled and waits for Execute.
                battle = Add<BattleEvent>("Battle", ("m_Activators", new EnemyActivatorBase[] { first, second }), ("m_WaveEndDefeatNum", 2), ("m_Events", new FlagEventBase[] { letIn }));
                battle.enabled = false;
            });
            // Dead bodies stay active for a while, so Standing also leaves out bodies in the dead
            // state.
            EnemyControllerDerive_Normal[] Standing() => bodies.Where(b => b.gameObject.activeSelf && b.m_CurState != EnemyControllerDerive_Normal.State.死亡).ToArray();
            Assert.Empty(Standing());
            Assert.Empty(Engine.Errors);

            battle.Execute();
            Engine.Step(2);
            Assert.Equal(2, Standing().Length);

            Kill(bodies[0]);
            Engine.Step(5);
            // After one kill, one enemy is still standing and the wave goes on.
            Assert.Single(Standing());
            Kill(bodies[1]);
            Engine.Step(2);
            Assert.False(battle.enabled);
                        // When the wave ends, the battle disables itself and Next's body is the
                        // only one standing.
                        EnemyControllerDerive_Normal newcomer = Assert.Single(Standing());
            Assert.Same(next, newcomer.m_Activator);
        }
    
        [Fact]
        public void BodiesThePoolHadToCopyAreUsedAgainOnceTheirEnemiesHaveFaded()
        {
            // Only one body is pooled while each wave needs two, so the pool has to copy it.
            EnemyControllerDerive_Normal[] bodies = Bodies(1);
            // The first wave patrols; the second stands out of the player's sight with no patrol points.
            EnemyActivatorBase[] Wave(int id, float z, Transform[] patrol) => new EnemyActivatorBase[]
            {
                Activator<EnemyActivator_Citizen>("A" + id, id, EnemyName.男性市民A, new Vector3(-2f, 0f, z), ("m_PatrolTargetArray", patrol)),
                Activator<EnemyActivator_Citizen>("B" + id, id + 1, EnemyName.男性市民B, new Vector3(2f, 0f, z), ("m_PatrolTargetArray", patrol)),
            };
            BattleEvent first = null, second = null;
            BuildSpawnArea(bodies, new EnemyActivatorBase[0], extra: () =>
            {
                // The first wave gets a patrol point; the second gets none.
                first = Add<BattleEvent>("Wave1", ("m_Activators", Wave(0, 10f, new[] { new GameObject("Patrol").transform })), ("m_WaveEndDefeatNum", 2), ("m_Events", new FlagEventBase[0]));
                second = Add<BattleEvent>("Wave2", ("m_Activators", Wave(2, 20f, null)), ("m_WaveEndDefeatNum", 2), ("m_Events", new FlagEventBase[0]));
                first.enabled = second.enabled = false;
            });

            first.Execute();
            Engine.Step(2);
            EnemyController_Citizen[] wave1 = Object.FindObjectsOfType<EnemyController_Citizen>(false);
            Assert.Equal(2, wave1.Length);
            foreach (var enemy in wave1) Kill(enemy);
            // The bodies lie for ten seconds and fade for five.
            Engine.Step(50 * 17);
            Assert.Empty(Object.FindObjectsOfType<EnemyController_Citizen>(false));

            second.Execute();
            Engine.Step(2);
            Assert.Equal(2, Object.FindObjectsOfType<EnemyController_Citizen>(false).Length);
            // Counting inactive objects too still gives two, so the second wave used the faded
            // bodies again instead of copying more.
            Assert.Equal(2, Object.FindObjectsOfType<EnemyController_Citizen>(true).Length);
            // With nothing to patrol they stand past any wait time, until they see the player.
            Engine.Step(50 * 11);
            Assert.All(Object.FindObjectsOfType<EnemyController_Citizen>(false), e => Assert.Equal(EnemyControllerDerive_Normal.State.待機, e.m_CurState));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AParasiteActivatorGetsAParasiteFromAPoolThatAlsoHoldsCitizens()
        {
            var citizen = Citizen("Citizen");
            // The parasite body is given an eye, a weapon and a particle system with a renderer
            // before it spawns.
            var parasite = Body<EnemyController_Parasite, EnemyDamageReceiverDerive_Normal>("Parasite");
            parasite.m_WeaponArray = new EnemyWeaponObjectBase[] { Weapon(parasite.gameObject, EnemyWeaponName.寄生花触手) };
            SerializedFields.Set(parasite, "m_Eye", parasite.transform.Find("Eye"));
            var spores = Ui<ParticleSystem>("Spores", parasite.transform);
            spores.gameObject.AddComponent<ParticleSystemRenderer>();
            SerializedFields.Set(parasite, "m_Particle", spores);
            var activator = Activator<EnemyActivator_Parasite>("Parasite", 0, EnemyName.寄生花_毒タイプ, new Vector3(0f, 0f, 12f));
            // The citizen comes first in the pool, so handing out the first body would fail the
            // checks that follow.
            BuildSpawnArea(new EnemyControllerDerive_Normal[] { citizen, parasite }, new EnemyActivatorBase[] { activator });
            Engine.Step(3);

            Assert.Empty(Engine.Errors);
            Assert.True(parasite.gameObject.activeSelf);
            Assert.False(citizen.gameObject.activeSelf);
            Assert.Same(activator, parasite.m_Activator);
        }
    }
}
