/*
 * Tests enemy kinds that behave differently from the plain citizen. Each test builds an area with
 * BuildArea, hands a hand-made body to the pool and adds one activator. PrisonerArea and KindArea
 * set up that area and step until the body is active. The tests then apply damage, move the player
 * with ForceMove, or step the engine in bounded loops until a state changes. They read m_CurState,
 * animator state hashes, positions, audio and particles. The prisoner tests share m_Prisoner and
 * find its lower half by search; the relay test drives a chase object directly on a bare
 * NavMeshAgent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using State = ZaldaLia.EnemyControllerDerive_Normal.State;

namespace ZaldaLia.Tests
{
    /// <summary>Job 30: the enemy kinds other than the citizen, where they behave differently.</summary>
    public class EnemyKindTests : EnemyAreaTest
    {
        /// <summary>
        /// Set by PrisonerArea and read by the prisoner tests, each of which calls PrisonerArea
        /// first.
        /// </summary>
        EnemyController_PreIsolatedBody m_Prisoner;

        /// <summary>A prisoner (男性囚人, 1500 HP on ノーマル) spawned 9 m ahead, waiting, with its lower half ready to separate.</summary>
        void PrisonerArea()
        {
            m_Prisoner = Body<EnemyController_PreIsolatedBody, EnemyDamageReceiverDerive_Normal>("Prisoner");
            // Built on its own and never given to the pool; it only becomes findable once the
            // prisoner splits.
            var lowerHalf = Body<EnemyController_SeparatedBody, EnemyDamageReceiverDerive_Normal>("LowerHalf");
            SerializedFields.Set(lowerHalf, "m_WeaponArray", new EnemyWeaponObjectBase[] { Weapon(lowerHalf.gameObject, EnemyWeaponName.弱拳) });
            // The lower half is an asset: active itself, out of the scene.
            var assets = new GameObject("Assets");
            // FindObjectOfType skips objects under an inactive parent, so LowerHalf returns null
            // until the split, even though the lower half itself is active.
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
            // The prisoner spawns 9 m ahead, 10 m from the player at z -1, and m_InitialState 待機
            // makes it spawn waiting.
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

        /// <summary>
        /// Finds only a lower half in an active hierarchy, so it stays null while the one under the
        /// inactive Assets object is the only one.
        /// </summary>
        static EnemyController_SeparatedBody LowerHalf() => Object.FindObjectOfType<EnemyController_SeparatedBody>();

        [Fact]
        public void AtHalfItsHealthThePrisonerSplitsAndItsLowerHalfCrawlsAfterThePlayer()
        {
            PrisonerArea();
            // With 1500 HP the split comes at 750. Damage of 700 stays below it; 60 more reaches
            // 760, knocking the prisoner down (転倒) and bringing out the lower half.
            m_Prisoner.m_DamageReceiver.ThrowDamage(700f);
            Assert.Null(LowerHalf());
            m_Prisoner.m_DamageReceiver.ThrowDamage(60f);
            Assert.Equal(State.転倒, m_Prisoner.m_CurState);
            var lowerHalf = LowerHalf();
            Assert.NotNull(lowerHalf);

            // The upper body takes no more hits; the lower half lands, then goes for the player.
            m_Prisoner.m_DamageReceiver.ThrowDamage(1000f);
            // The lower half carries over what the prisoner had left: 1500 - 760 = 740.
            Assert.Equal(740, lowerHalf.GetCurrentHP());
            Engine.Step(80);
            Assert.Equal(State.追跡, lowerHalf.m_CurState);
            Engine.Step(50);
            // It spawned at z 9; being below 8.5 shows it moved toward the player at z -1.
            Assert.True(lowerHalf.transform.position.z < 8.5f, $"lower half at {lowerHalf.transform.position}");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APrisonerMetAgainSplitsAtHalfItsFullHealth()
        {
            PrisonerArea();
            // Damage of 600 stays under the 750 split point.
            m_Prisoner.m_DamageReceiver.ThrowDamage(600f);
            // The player walks far off and comes back: the prisoner is put out again with what it had left.
            m_Player.ForceMove(new Vector3(0f, 0.9f, -500f));
            // Three steps with the player 500 m away are enough for the activator to take the
            // prisoner out of play.
            Engine.Step(3);
            Assert.False(m_Prisoner.gameObject.activeSelf);
            m_Player.ForceMove(new Vector3(0f, 0.9f, -1f));
            Engine.Step(3);
            Assert.True(m_Prisoner.gameObject.activeSelf);

            // 600 + 200 = 800 passes 750, half of the full 1500, so the split point holds across
            // the respawn; it is not half of the 900 left.
            m_Prisoner.m_DamageReceiver.ThrowDamage(200f);
            Assert.Equal(State.転倒, m_Prisoner.m_CurState);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADeadLowerHalfCriesOutOnce()
        {
            PrisonerArea();
            // Damage of 800 passes the 750 split point at once, so the lower half exists straight
            // away with 700 HP.
            m_Prisoner.m_DamageReceiver.ThrowDamage(800f);
            var lowerHalf = LowerHalf();
            Engine.Step(80);
            // Damage of 1000 exceeds its 700 HP and kills it; the death cry must already be
            // playing.
            lowerHalf.m_DamageReceiver.ThrowDamage(1000f);
            Assert.Equal(State.死亡, lowerHalf.m_CurState);
            Assert.True(lowerHalf.m_AudioSource.isPlaying, "no death cry");
            Engine.Step(60);
            // Sixty steps later the cry has ended, so a later isPlaying could only come from a new
            // cry.
            Assert.False(lowerHalf.m_AudioSource.isPlaying);
            // The body lies there a while; a shot at it is not answered with another cry.
            lowerHalf.m_DamageReceiver.ThrowDamage(100f);
            Assert.False(lowerHalf.m_AudioSource.isPlaying, "the dead lower half cried out again");
            Assert.Empty(Engine.Errors);
            // Across the split, the lower half's death and the later shot, the defeat count ends
            // at exactly one.
            Assert.Equal(1, GManager.instance.m_CommonData.m_EnemyDefeatCount);
        }
    
        [Fact]
        public void ACitizenThrowsItsHammerAtThePlayerAndHoldsAnotherAfterwards()
        {
            // A citizen armed with 金槌, spawned 5 m out, 6 m from the player, and waiting.
            var citizen = Body<EnemyController_Citizen, EnemyDamageReceiverDerive_Normal>("Citizen", EnemyWeaponName.金槌);
            var activator = Activator<EnemyActivator_Citizen>("Activator", 0, EnemyName.男性市民A, new Vector3(0f, 0f, 5f),
                ("m_InitialState", State.待機), ("m_EnemyWeaponName", EnemyWeaponName.金槌));
            EnemyThrowingWeapon thrown = null;
            BuildArea(() =>
            {
                thrown = Ui<EnemyThrowingWeapon>("ThrownHammer");
                thrown.m_Rigidbody = thrown.gameObject.AddComponent<Rigidbody>();
                thrown.gameObject.SetActive(false);
                Add<EnemyThrowingWeaponContainer>("EnemyThrowingWeaponContainer", ("m_Hammers", new[] { thrown }));
                Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new EnemyControllerDerive_Normal[] { citizen }));
                Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new EnemyActivatorBase[] { activator }));
            });
            Engine.Step(3);
            var attack = citizen.m_Attack;
            while (attack.m_AttackDataArray[attack.m_Index].m_AttackName != EnemyAttackName.投げる) attack.SelectNextAttack();
            // The hammer in the citizen's hand for the throw; it must disappear while the pooled
            // one flies.
            var hammer = attack.m_AttackDataArray[attack.m_Index].m_Weapons[0];
            float full = GManager.instance.m_GameData.m_CurHp;

            // It sees the player 6 m off, comes within 3 m and throws: the hammer leaves its hand and flies at the player.
            for (int i = 0; i < 400 && !thrown.gameObject.activeSelf; i++) Engine.Step();
            // The loop stops at the first step on which the pooled hammer is active, or after 400
            // steps.
            Assert.True(thrown.gameObject.activeSelf, $"nothing thrown, state {citizen.m_CurState} at {citizen.transform.position}");
            Assert.False(hammer.gameObject.activeSelf);
            Vector3 toPlayer = (m_Player.transform.position - thrown.transform.position).normalized;
            // A dot product above 0.95 between the velocity and the direction to the player means
            // the hammer flies within about 18 degrees of them.
            Assert.True(Vector3.Dot(thrown.m_Rigidbody.velocity.normalized, toPlayer) > 0.95f, $"flies {thrown.m_Rigidbody.velocity}");
            // Calls the hammer's OnTriggerEnter with the player's CharacterController, as a
            // physics contact would.
            Send(thrown, "OnTriggerEnter", m_Player.GetComponent<CharacterController>());
            // HP falls by the weapon's damage cut to an int, and the hammer stops dead.
            Assert.Equal(full - (int)hammer.GetDamage(), GManager.instance.m_GameData.m_CurHp);
            Assert.Equal(Vector3.zero, thrown.m_Rigidbody.velocity);

            // The hand holds a hammer again before the throw ends; the thrown one goes back to the pool.
            Engine.Step(50);
            Assert.True(hammer.gameObject.activeSelf);
            Engine.Step(500);
            // After 500 more steps the thrown hammer is inactive again.
            Assert.False(thrown.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnEnemyGoingRoundRelayPointsStartsAtTheNearestEitherWay()
        {
            Transform[] points = null;
            NavMeshAgent agent = null;
            BuildArea(() =>
            {
                // The four relay points sit at the corners of a 20 m square. The agent at (-9, 0,
                // -8) is about 2.2 m from (-10, 0, -10), against about 18 m to (-10, 0, 10) and
                // about 19 m to (10, 0, -10).
                points = new[] { new Vector3(10f, 0f, 10f), new Vector3(-10f, 0f, 10f), new Vector3(-10f, 0f, -10f), new Vector3(10f, 0f, -10f) }
                    .Select((p, n) => { var t = new GameObject("Relay" + n).transform; t.position = p; return t; }).ToArray();
                agent = Ui<NavMeshAgent>("Executioner");
                agent.gameObject.AddComponent<Animator>();
                agent.transform.position = new Vector3(-9f, 0f, -8f);
            });
            // Six seeds give different random draws; whichever way round the chase goes, its
            // destination must be the nearest point.
            foreach (int seed in new[] { 0, 1, 2, 3, 4, 5 })
            {
                Random.InitState(seed);
                var chase = new EnemyChaseDerive_Relay_Normal(points);
                chase.Execute(agent, agent.GetComponent<Animator>(), 0, false, null, out _);
                chase.Execute(agent, agent.GetComponent<Animator>(), 0, false, null, out _);
                Assert.Equal(new Vector3(-10f, 0f, -10f), agent.destination);
            }
        }

        /// <summary>The area with one enemy of a kind spawned by its activator at pos (facing the player), waiting.</summary>
        void KindArea<A>(EnemyControllerDerive_Normal enemy, EnemyName kind, Vector3 pos, params (string, object)[] fields) where A : EnemyActivatorBase
        {
            // The activator is made before BuildArea, so it exists when the initializer is added
            // with it.
            var activator = Activator<A>("Activator", 0, kind, pos, fields);
            BuildArea(() =>
            {
                Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new EnemyControllerDerive_Normal[] { enemy }));
                Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new EnemyActivatorBase[] { activator }));
            });
            Engine.Step(3);
            Assert.True(enemy.gameObject.activeSelf);
        }

        /// <summary>
        /// Heights are dropped, so only the distance along the ground counts.
        /// </summary>
        static float Flat(Component a, Component b) => Vector3.Distance(new Vector3(a.transform.position.x, 0f, a.transform.position.z), new Vector3(b.transform.position.x, 0f, b.transform.position.z));

        /// <summary>
        /// The short name hash of the layer-0 state, compared with the hashes that
        /// EnemyAnimationHashContainer holds.
        /// </summary>
        static int Anim(EnemyControllerAbstract enemy) => enemy.m_Anim.GetCurrentAnimatorStateInfo(0).shortNameHash;

        [Fact]
        public void AFlowerDogSeesThePlayerBarksAndPouncesFromSixMetres()
        {
            var dog = Body<EnemyController_Animal, EnemyDamageReceiverDerive_Normal>("Dog");
            dog.m_Eye = dog.transform.Find("Eye");
            dog.m_WeaponArray = new EnemyWeaponObjectBase[] { Weapon(dog.gameObject, EnemyWeaponName.牙) };
            // Spawned 9 m out, 10 m from the player; the dog gets its eye and a 牙 weapon before
            // the pool takes it.
            KindArea<EnemyActivator_Animal>(dog, EnemyName.花犬, new Vector3(0f, 0f, 9f));

            // It sees the player 10 m off, barks and runs at them.
            Engine.Step(2);
            Assert.Equal(State.追跡, dog.m_CurState);
            Assert.True(dog.m_AudioSource.isPlaying, "no bark");
            // Steps until the chase ends, for at most 300 steps; the dog must then be attacking.
            for (int i = 0; i < 300 && dog.m_CurState == State.追跡; i++) Engine.Step();
            Assert.Equal(State.攻撃, dog.m_CurState);
            Engine.Step(2);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_PounceHash, Anim(dog));
            // A ground distance above 4 m shows the pounce starts at range, not next to the
            // player.
            Assert.True(Flat(dog, m_Player) > 4f, $"it pounced from {Flat(dog, m_Player)} m");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APoisonFlowerStaysRootedSprayingInTurnFeelsNoHitAndItsBodyStaysWhenKilled()
        {
            var flower = Body<EnemyController_Flower, EnemyDamageReceiverDerive_Normal>("Flower");
            var spray = Ui<EnemyWeaponObject_Particle>("Spray", flower.transform);
            spray.m_WeaponName = EnemyWeaponName.胞子;
            spray.m_Particle = spray.gameObject.AddComponent<ParticleSystem>();
            SerializedFields.Set(flower, "m_WeaponArray", new EnemyWeaponObjectBase[] { spray });
            KindArea<EnemyActivator_Flower>(flower, EnemyName.毒花, new Vector3(2f, 0f, 4f));
            // The spawn position is kept to show that the flower never moves, even after death.
            Vector3 at = flower.transform.position;

            // The player in front of it or not, it waits 5 to 8 s, then sprays its spores.
            for (int i = 0; i < 500 && flower.m_CurState == State.待機; i++) Engine.Step();
            Engine.Step(2);
            Assert.Equal(State.攻撃, flower.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_SpoutHash, Anim(flower));
            Assert.True(spray.m_Particle.isPlaying, "no spores");
            // Waits at most 500 steps for the spray to end; the flower must then be back in 待機.
            for (int i = 0; i < 500 && flower.m_CurState == State.攻撃; i++) Engine.Step();
            Assert.Equal(State.待機, flower.m_CurState);

            // A hit only costs it health: no cry, no flinch.
            flower.m_DamageReceiver.ThrowDamage(100f);
            Assert.Equal(State.待機, flower.m_CurState);
            Assert.False(flower.m_AudioSource.isPlaying);
            flower.m_DamageReceiver.ThrowDamage(1000f);
            // Damage of 1000 kills it, and 900 steps follow; the body must still be active, in the
            // dead animation and where it spawned.
            Engine.Step(50 * 18);
            Assert.Equal(State.死亡, flower.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_DeadHash, Anim(flower));
            Assert.True(flower.gameObject.activeSelf, "the dead flower was removed");
            Assert.Equal(at, flower.transform.position);
            // The kill is counted once.
            Assert.Equal(1, GManager.instance.m_CommonData.m_EnemyDefeatCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AParasiteWalksAfterThePlayerStaysWhereItLosesThemAndItsPoisonSporesStopWhenItDies()
        {
            var parasite = Body<EnemyController_Parasite, EnemyDamageReceiverDerive_Normal>("Parasite");
            parasite.m_WeaponArray = new EnemyWeaponObjectBase[] { Weapon(parasite.gameObject, EnemyWeaponName.寄生花触手) };
            SerializedFields.Set(parasite, "m_Eye", parasite.transform.Find("Eye"));
            var spores = Ui<ParticleSystem>("Spores", parasite.transform);
            spores.gameObject.AddComponent<ParticleSystemRenderer>();
            // Looping and already playing, so only the death should stop the spores.
            SerializedFields.Set(spores, "m_Looping", true);
            spores.Play();
            SerializedFields.Set(parasite, "m_Particle", spores);
            KindArea<EnemyActivator_Parasite>(parasite, EnemyName.寄生花_毒タイプ, new Vector3(0f, 0f, 9f));
            // After the spawn the spore particle carries the Poison tag.
            Assert.Equal("Poison", spores.tag);

            Engine.Step(20);
            Assert.Equal(State.追跡, parasite.m_CurState);
            Assert.Equal(EnemyAnimationHashContainer.instance.m_WalkHash, Anim(parasite));
            // From its spawn at z 9, being under 8.9 shows it walked toward the player.
            Assert.True(parasite.transform.position.z < 8.9f, "it did not come after the player");

            // The player gets away: after 15 s it gives up and waits there, far from where it came out.
            m_Player.ForceMove(new Vector3(0f, 0.9f, -150f));
            // Waits up to 1000 steps for it to give up the chase.
            for (int i = 0; i < 1000 && parasite.m_CurState == State.追跡; i++) Engine.Step();
            Assert.Equal(State.待機, parasite.m_CurState);
            Vector3 at = parasite.transform.position;
            Engine.Step(200);
            Assert.Equal(at, parasite.transform.position);
            // It stays put for 200 more steps at a z below 0, past the origin, so it did not walk
            // back to its spawn at z 9.
            Assert.True(at.z < 0f, $"it went back to {at}");

            parasite.m_DamageReceiver.ThrowDamage(100f);
            // A hit that doesn't kill leaves the spores playing; the kill stops them.
            Assert.True(spores.isPlaying);
            parasite.m_DamageReceiver.ThrowDamage(2000f);
            Assert.False(spores.isPlaying);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AShotAtAnIdleStaffMembersArmourSetsThemOnThePlayerButNotACitizens()
        {
            // Builds an armoured body of type C with a vest 0.3 m along its local z at chest
            // height, spawns it 30 m out through activator A, and checks that it is waiting.
            EnemyController_Citizen Armoured<C, A>(EnemyName kind) where C : EnemyController_Citizen where A : EnemyActivatorBase
            {
                var enemy = Body<C, EnemyDamageReceiverDerive_Armor>("Enemy", EnemyWeaponName.弱拳);
                var vest = new GameObject("Vest");
                vest.transform.SetParent(enemy.transform, false);
                vest.transform.localPosition = new Vector3(0f, 1.1f, 0.3f);
                vest.AddComponent<Collider>();
                var armour = new EnemyArmor();
                SerializedFields.Set(armour, "m_EnemyName", kind);
                SerializedFields.Set(armour, "m_ArmorObj", vest);
                var receiver = (EnemyDamageReceiverDerive_Armor)enemy.m_DamageReceiver;
                receiver.m_ArmorArray = new[] { armour };
                SerializedFields.Set(receiver, "m_AudioSource_Armor", enemy.m_AudioSource);
                SerializedFields.Set(receiver, "m_Particle", Ui<ParticleSystem>("Sparks", enemy.transform));
                // It stands 31 m off, out of sight of the player.
                KindArea<A>(enemy, kind, new Vector3(0f, 0f, 30f));
                Assert.Equal(State.待機, enemy.m_CurState);
                return enemy;
            }
            // The same gun call as Shoot: a shot of 100 at the vest, with no critical.
            void ShootVest(EnemyController_Citizen enemy) => enemy.m_DamageReceiver.GunDamage(Aim(enemy, "Vest"), 100f, 1000f, 0);

            var staff = Armoured<EnemyController_Staff, EnemyActivator_Staff>(EnemyName.裁判所男性職員);
            ShootVest(staff);
            // For the staff kind, the vest hit switches it to 追跡 at once, and 50 steps bring it
            // below z 29.5.
            Assert.Equal(State.追跡, staff.m_CurState);
            Engine.Step(50);
            Assert.True(staff.transform.position.z < 29.5f, "it did not come for the player");
            Assert.Empty(Engine.Errors);

            Engine.Reset();
            var citizen = Armoured<EnemyController_Citizen, EnemyActivator_Citizen>(EnemyName.男性警官);
            ShootVest(citizen);
            Engine.Step(5);
            // The citizen kind takes the same hit and is still waiting five steps later.
            Assert.Equal(State.待機, citizen.m_CurState);
        }

        [Fact]
        public void AFemaleOfficersBreastsSwayAsSheWalksAndAMalesNever()
        {
            float Sway(EnemyName kind)
            {
                var enemy = Body<EnemyController_Breast, EnemyDamageReceiverDerive_Normal>("Enemy", EnemyWeaponName.弱拳);
                var point = new GameObject("Patrol").transform;
                point.position = new Vector3(8f, 0f, 40f);
                // A patrol point 8 m to its side gives it a round to walk.
                KindArea<EnemyActivator_Breast>(enemy, kind, new Vector3(0f, 0f, 40f), ("m_PatrolTargetArray", new[] { point }));
                float most = 0f;
                for (int i = 0; i < 600; i++)
                {
                    Engine.Step();
                    // Records the largest summed weight of blend shapes 5 and 6 seen over 600
                    // steps.
                    most = System.Math.Max(most, enemy.m_Skin.GetBlendShapeWeight(5) + enemy.m_Skin.GetBlendShapeWeight(6));
                }
                Assert.True(enemy.transform.position.x > 1f, "it did not walk its round");
                Assert.Empty(Engine.Errors);
                return most;
            }
            // The female kind must exceed a summed weight of 10, and the male kind must stay at
            // exactly 0.
            Assert.True(Sway(EnemyName.女性警官) > 10f);
            Engine.Reset();
            Assert.Equal(0f, Sway(EnemyName.男性警官));
        }
}
}
