using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Enemy behaviour parts: a citizen patrols, sees, chases, loses the player and goes home, flinches
    /// and falls.
    /// </summary>
    public class EnemyTests : GameTest
    {
        PlayerManager m_Player;
        EnemyController_Citizen m_Citizen;
        EnemyActivator_Citizen m_Home;

        /// <summary>
        /// The boot managers, a wide floor and the player standing at playerPos, as a game scene holds
        /// them; extra builds the enemies. Ends in mode ゲーム with the player on the floor.
        /// </summary>
        void BuildScene(Vector3 playerPos, Action extra)
        {
            Engine.Build(() =>
            {
                Managers();
                Add<EnemyAnimationHashContainer>("EnemyAnimationHashContainer");

                m_Player = Player(playerPos, 400f);

                extra();
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);
        }

        static Transform Point(string name, Vector3 pos)
        {
            var t = new GameObject(name).transform;
            t.position = pos;
            return t;
        }

        /// <summary>
        /// A citizen of the enemy pool, its activator at the origin looking along +z with the given
        /// patrol points, the activators' initializer and the skins (call inside Engine.Build).
        /// </summary>
        void Citizen(params Vector3[] patrol)
        {
            Add<EnemySkinChanger>("EnemySkinChanger", ("m_SkinDatas", Enum.GetValues(typeof(EnemyName)).Cast<EnemyName>()
                .Select(_ => new EnemySkinChanger.SkinData { m_Mesh = new Mesh(), m_Materials = new[] { new Material((Shader)null) } })));

            var body = new GameObject("Citizen");
            var eye = new GameObject("Eye").transform;
            eye.SetParent(body.transform, false);
            eye.localPosition = new Vector3(0f, 1.6f, 0f);
            var fist = new GameObject("Fist").AddComponent<EnemyWeaponObject_Collider>();
            fist.transform.SetParent(body.transform, false);
            fist.transform.localPosition = new Vector3(0.3f, 1f, 0.4f);
            fist.m_WeaponName = EnemyWeaponName.弱拳;
            fist.m_Collider = fist.gameObject.AddComponent<Collider>();
            fist.m_Collider.isTrigger = true;
            var switcher = new EnemyWeaponSwitcher();
            SerializedFields.Set(switcher, "m_WeaponArray", new[] { fist });

            m_Citizen = body.AddComponent<EnemyController_Citizen>();
            m_Citizen.m_Agent = body.AddComponent<NavMeshAgent>();
            m_Citizen.m_Anim = body.AddComponent<Animator>();
            m_Citizen.m_Skin = body.AddComponent<SkinnedMeshRenderer>();
            m_Citizen.m_AudioSource = body.AddComponent<AudioSource>();
            m_Citizen.m_Eye = eye;
            SerializedFields.Set(m_Citizen, "m_Switcher", switcher);
            var receiver = body.AddComponent<EnemyDamageReceiverDerive_Normal>();
            receiver.m_Controller = m_Citizen;
            m_Citizen.m_DamageReceiver = receiver;
            body.SetActive(false);

            m_Home = Add<EnemyActivator_Citizen>("CitizenActivator", ("m_EnemyName", EnemyName.男性市民A),
                ("m_InitialState", EnemyControllerDerive_Normal.State.巡回), ("m_EnemyWeaponName", EnemyWeaponName.弱拳),
                ("m_PatrolTargetArray", patrol.Select((p, i) => Point("Patrol" + i, p))));
            Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new[] { m_Citizen }));
            Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new[] { m_Home }));
        }

        /// <summary>Runs frames until the condition holds, at most the given seconds; true if it held.</summary>
        static bool StepUntil(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds / Engine.FrameStep; i++)
            {
                if (condition()) return true;
                Engine.Step();
            }
            return condition();
        }

        float DistanceTo(Vector3 pos)
        {
            Vector3 d = m_Citizen.transform.position - pos;
            return new Vector2(d.x, d.z).magnitude;
        }

        /// <summary>A seed after which the fall-down roll and then the flinch roll come out as asked.</summary>
        static int SeedFor(bool fallDown, bool falter)
        {
            for (int seed = 0; ; seed++)
            {
                UnityEngine.Random.InitState(seed);
                // 男性市民A: falls down on 0..5 of 100, flinches on 0..14 of 100.
                bool fell = UnityEngine.Random.Range(0, 100) <= 5;
                bool flinched = UnityEngine.Random.Range(0, 100) < 15;
                if (fell == fallDown && (fallDown || flinched == falter)) return seed;
            }
        }

        [Fact]
        public void CitizenPatrolsItsPointsInTurn()
        {
            var a = new Vector3(6f, 0f, 0f);
            var b = new Vector3(-6f, 0f, 0f);
            BuildScene(new Vector3(0f, 0f, -60f), () => Citizen(a, b));

            Assert.True(StepUntil(() => m_Citizen.gameObject.activeSelf, 1f), "the activator did not put out the citizen");
            Assert.True(StepUntil(() => DistanceTo(a) <= 1.05f, 10f), $"citizen at {m_Citizen.transform.position}, not at the first point");
            // It waits 5 to 9 seconds at a point, then walks on to the next.
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.待機, 1f));
            Assert.True(StepUntil(() => DistanceTo(b) <= 1.05f, 30f), $"citizen at {m_Citizen.transform.position}, not at the second point");
            Assert.True(StepUntil(() => DistanceTo(a) <= 1.05f, 30f), "citizen did not go back to the first point");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CitizenChasesThePlayerItSeesAndGoesHomeWhenItLosesThem()
        {
            var a = new Vector3(0f, 0f, 6f);
            BuildScene(new Vector3(0f, 0f, -60f), () => Citizen(a));
            Assert.True(StepUntil(() => DistanceTo(a) <= 1.05f, 12f), "citizen did not reach its patrol point");

            // The player steps into view, 8 m ahead of the citizen.
            m_Player.ForceMove(new Vector3(0f, 0.9f, 14f));
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.追跡, 0.5f), $"state {m_Citizen.m_CurState}");
            Engine.Step(25);
            Assert.True(DistanceTo(a) > 0.3f, "the citizen did not run after the player");

            // The player is gone far out of reach: after its miss time the citizen heads home.
            m_Player.ForceMove(new Vector3(0f, 0.9f, 150f));
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.帰還, 12f), $"state {m_Citizen.m_CurState}");
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.巡回, 30f), $"state {m_Citizen.m_CurState}");
            Assert.True(DistanceTo(m_Home.transform.position) <= 1.05f, $"citizen at {m_Citizen.transform.position}, not home");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FlinchingHitMakesTheCitizenFalterAndRecover()
        {
            BuildScene(new Vector3(0f, 0f, -60f), () => Citizen(new Vector3(0f, 0f, 20f)));
            Assert.True(StepUntil(() => m_Citizen.gameObject.activeSelf, 1f));
            Engine.Step(10);
            Vector3 pos = m_Citizen.transform.position;

            UnityEngine.Random.InitState(SeedFor(fallDown: false, falter: true));
            m_Citizen.m_DamageReceiver.ThrowDamage(1f);
            Engine.Step(10);

            Assert.Equal(EnemyControllerDerive_Normal.State.怯み, m_Citizen.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_FalterHash, m_Citizen.m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.True(DistanceTo(pos) < 0.1f, "a faltering citizen kept walking");
            // The flinch motion lasts a second; then the hit citizen goes after the player.
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.追跡, 1.5f), $"state {m_Citizen.m_CurState}");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void KnockDownMakesTheCitizenFallLieAndStandUp()
        {
            BuildScene(new Vector3(0f, 0f, -60f), () => Citizen(new Vector3(0f, 0f, 20f)));
            Assert.True(StepUntil(() => m_Citizen.gameObject.activeSelf, 1f));
            Engine.Step(10);

            UnityEngine.Random.InitState(SeedFor(fallDown: true, falter: false));
            m_Citizen.m_DamageReceiver.ThrowDamage(1f);
            Engine.Step(10);
            Assert.Equal(EnemyControllerDerive_Normal.State.転倒, m_Citizen.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_FallDownHash, m_Citizen.m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash);

            // Fallen for a second, it lies for 3 to 5 seconds: still down after two.
            Engine.Step(100);
            Assert.Equal(EnemyControllerDerive_Normal.State.転倒, m_Citizen.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_FallDownHash, m_Citizen.m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash);

            Assert.True(StepUntil(() => m_Citizen.m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash == EnemyAnimationHashContainer.instance.m_StandUpHash, 5f), "it did not stand up");
            Assert.True(StepUntil(() => m_Citizen.m_CurState == EnemyControllerDerive_Normal.State.追跡, 1.5f), $"state {m_Citizen.m_CurState}");
            Assert.Empty(Engine.Errors);
        }
    }
}
