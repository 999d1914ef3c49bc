using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Base of the enemy tests: a play area as its scene holds it — the boot managers, a player standing by the
    /// origin looking along +z, and the area's enemy managers (animation names, skins, pool, damage receivers,
    /// money display, blood effects, activators).
    /// </summary>
    public abstract class EnemyAreaTest : GameTest
    {
        protected PlayerManager m_Player;
        protected Camera Eye;

        /// <summary>Builds the area; extra adds the area's own objects. Ends in mode ゲーム with the player landed.</summary>
        protected void BuildArea(Action extra, SceneName scene = SceneName.法律事務所1, GameData data = null)
        {
            Engine.Build(() =>
            {
                Managers();
                BuildPlayer();
                Add<EnemyAnimationHashContainer>("EnemyAnimationHashContainer");
                SkinChanger();
                Add<EnemyDamageReceiverContainer>("EnemyDamageReceiverContainer", ("m_EnemyDamageReceiverArray", new EnemyDamageReceiverAbstract[0]));
                Start.GameScene.KarmaGained(new GameObject("Hud").transform);
                var particles = Add<ParticleSystemContainer>("ParticleSystemContainer");
                for (int i = 0; i < 4; i++) new GameObject("Slot" + i).transform.SetParent(particles.transform, false);
                particles.m_BloodSplatterArray = new[] { Ui<ParticleSystem>("Splatter", particles.transform.GetChild(1)) };
                particles.m_SpreadingBloodArray = new[] { Ui<ParticleSystem>("Pool", particles.transform.GetChild(2)) };
                particles.m_HeavyBleedArray = new[] { Ui<ParticleSystem>("Bleed", particles.transform.GetChild(3)) };
                extra();
            });
            if (data != null) GManager.instance.m_GameData = data;
            GManager.instance.m_GameData.m_CurScene = scene;
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);
        }

        /// <summary>The area's own objects (extra) added to the game scene the start has loaded, the player at its first arrival point.</summary>
        protected void BuildInStartedGame(Action extra)
        {
            (m_Player, Eye) = (PlayerManager.instance, Camera.main);
            Engine.Build(() =>
            {
                SkinChanger();
                extra();
            });
            Engine.Step(5);
        }

        static void SkinChanger() =>
            Add<EnemySkinChanger>("EnemySkinChanger", ("m_SkinDatas", Enum.GetValues(typeof(EnemyName)).Cast<EnemyName>()
                .Select(_ => new EnemySkinChanger.SkinData { m_Mesh = SerializedFields.Set(new Mesh(), "m_BlendShapeCount", 6), m_Materials = new[] { new Material((Shader)null) } }).ToArray()),
                ("m_SporeMatArray", new[] { new Material((Shader)null), new Material((Shader)null) }));

        void BuildPlayer()
        {
            // Off the origin: the activators wait for a ground position other than (0, 0, 0).
            m_Player = Player(new Vector3(0f, 0f, -1f), 400f);
            Eye = m_Player.GetComponentInChildren<Camera>();
            GameObject player = m_Player.gameObject;
            var damage = player.AddComponent<PlayerDamageReceiver>();
            SerializedFields.Set(damage, "m_AudioSource", Ui<AudioSource>("HeartBeat"));
            Add<PlayerDamageEffect>("PlayerDamageEffect", ("m_Image", Ui<Image>("DamageImage")), ("m_Sprites", new[] { new Sprite(), new Sprite(), new Sprite() }));
        }

        /// <summary>
        /// An enemy body as the pool holds it (inactive): agent, animator, voice, skin, its damage receiver and the
        /// tagged body-part colliders (head at 1.7 m, body at 1.1 m, legs at 0.4 m), eyes at 1.6 m, and its weapons.
        /// </summary>
        protected static C Body<C, R>(string name, params EnemyWeaponName[] weapons) where C : EnemyControllerAbstract where R : EnemyDamageReceiverAbstract
        {
            var go = new GameObject(name);
            var agent = go.AddComponent<NavMeshAgent>();
            SerializedFields.Set(agent, "m_Speed", 3.5f);
            var controller = go.AddComponent<C>();
            controller.m_Agent = agent;
            controller.m_Anim = go.AddComponent<Animator>();
            controller.m_AudioSource = go.AddComponent<AudioSource>();
            controller.m_Skin = go.AddComponent<SkinnedMeshRenderer>();
            var receiver = go.AddComponent<R>();
            receiver.m_Controller = controller;
            controller.m_DamageReceiver = receiver;
            Part(go, "Enemy_Head", new Vector3(0f, 1.7f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
            Part(go, "Enemy_Body", new Vector3(0f, 1.1f, 0f), new Vector3(0.5f, 0.8f, 0.3f));
            Part(go, "Enemy_LeftLeg", new Vector3(-0.15f, 0.4f, 0f), new Vector3(0.15f, 0.7f, 0.2f));
            Part(go, "Enemy_RightLeg", new Vector3(0.15f, 0.4f, 0f), new Vector3(0.15f, 0.7f, 0.2f));
            var eye = new GameObject("Eye").transform;
            eye.SetParent(go.transform, false);
            eye.localPosition = new Vector3(0f, 1.6f, 0.2f);
            if (controller is EnemyController_Citizen citizen)
            {
                citizen.m_Eye = eye;
                var switcher = new EnemyWeaponSwitcher();
                SerializedFields.Set(switcher, "m_WeaponArray", weapons.Select(w => (EnemyWeaponObjectBase)Weapon(go, w)).ToArray());
                SerializedFields.Set(citizen, "m_Switcher", switcher);
            }
            go.SetActive(false);
            return controller;
        }

        protected static EnemyController_Citizen Citizen(string name) => Body<EnemyController_Citizen, EnemyDamageReceiverDerive_Normal>(name, EnemyWeaponName.弱拳);

        static void Part(GameObject body, string tag, Vector3 pos, Vector3 size)
        {
            var part = new GameObject(tag) { tag = tag };
            part.transform.SetParent(body.transform, false);
            part.transform.localPosition = pos;
            SerializedFields.Set(part.AddComponent<Collider>(), "m_Size", size);
        }

        protected static EnemyWeaponObject_Collider Weapon(GameObject body, EnemyWeaponName name)
        {
            var go = new GameObject(name.ToString());
            go.transform.SetParent(body.transform, false);
            go.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
            var weapon = go.AddComponent<EnemyWeaponObject_Collider>();
            weapon.m_WeaponName = name;
            weapon.m_Collider = go.AddComponent<Collider>();
            weapon.m_Collider.isTrigger = true;
            return weapon;
        }

        /// <summary>An activator of the given kind placed in the area, facing the player at the origin.</summary>
        protected static A Activator<A>(string name, int id, EnemyName enemy, Vector3 pos, params (string field, object value)[] fields) where A : EnemyActivatorBase
        {
            A activator = Add<A>(name, fields);
            activator.m_EnemyId = id;
            activator.m_EnemyName = enemy;
            activator.transform.position = pos;
            activator.transform.forward = pos.sqrMagnitude > 0f ? -new Vector3(pos.x, 0f, pos.z).normalized : Vector3.forward;
            return activator;
        }

        /// <summary>The player's shot at the named body part of the enemy, as the gun's ray reports it.</summary>
        protected RaycastHit Aim(Component enemy, string part)
        {
            Transform target = enemy.transform.Find(part);
            Vector3 from = Eye.transform.position;
            Assert(Physics.Raycast(new Ray(from, target.position - from), out RaycastHit hit, 100f), "the shot hits something");
            Assert(hit.transform == target, $"the shot hits {part}, not {hit.transform.name}");
            return hit;
        }

        static void Assert(bool condition, string what)
        {
            if (!condition) throw new Xunit.Sdk.XunitException(what);
        }

        /// <summary>Sends a physics message (OnTriggerEnter, OnCollisionEnter, ...) to the object's scripts, as the engine does.</summary>
        protected static void Send(Component target, string message, object argument)
        {
            foreach (var behaviour in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(behaviour, new[] { argument });
            }
        }
    }
}
