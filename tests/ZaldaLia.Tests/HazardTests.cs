/*
 * Checks the ways the player loses HP in an enemy area: damage colliders, an enemy's knife, a
 * barrier, a gun's ray and a flower's particles. Each test builds the area around a new game from
 * NewGame and sends the hazard's trigger or particle message with the player. It then reads the
 * current HP from GManager's game data. Hits are spaced 55 frames apart so that the second one
 * counts; a hit sent at once leaves HP unchanged.
 */
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 33: what hurts the player — damage colliders and enemy weapon colliders — scaled by difficulty.</summary>
    public class HazardTests : EnemyAreaTest
    {
        /// <summary>
        /// The player's CharacterController stands in as the collider that the hazards' trigger
        /// messages receive.
        /// </summary>
        Collider PlayerCollider => m_Player.GetComponent<CharacterController>();

        float Hp => GManager.instance.m_GameData.m_CurHp;

        [Fact]
        public void ADamageColliderHurtsThePlayerByTheDifficultyAndOnlyOncePerCoolDown()
        {
            EnemyDamageCollider thorns = null;
            GameData data = null;
            BuildArea(() => thorns = Add<EnemyDamageCollider>("Thorns", ("m_Damage", 100)),
                data: data = NewGame(Difficulty.イージー));

            Send(thorns, "OnTriggerEnter", PlayerCollider);
            // Worked case: the thorns deal 100, and on イージー the first touch costs only 50 HP.
            Assert.Equal(data.m_CurMaxHp - 50, Hp);
            // The same touch at once, within the cool down, takes nothing.
            Send(thorns, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(data.m_CurMaxHp - 50, Hp);
            // After 55 frames the next touch costs another 50, 100 in all.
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
            // HP before any swing. The knife's damage comes from the prisoner character and the
            // first attack's multiplier, and StartAttack opens the swing.
            float full = Hp;
            knife.ApplyCharacter(EnemyName.男性囚人);
            knife.ApplyTechnicalMultiplier(EnemyWeaponData.GetAttackArray(EnemyWeaponName.大型ナイフ)[0]);
            knife.StartAttack();

            // In event mode the hit is ignored, and the swing stays open for the game-mode hit
            // that follows.
            ModeManager.SetMode(ModeManager.Mode.イベント);
            Send(knife, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(full, Hp);

            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Send(knife, "OnTriggerEnter", PlayerCollider);
            float hurt = full - Hp;
            Assert.True(hurt > 0f);
            // The swing's collider is off until the next swing.
            Assert.False(knife.m_Collider.enabled);
            // A new swing after the wait costs the same amount again, so HP ends two equal hits
            // down.
            Engine.Step(55);
            knife.StartAttack();
            Send(knife, "OnTriggerEnter", PlayerCollider);
            Assert.Equal(full - 2 * hurt, Hp);
        }

        [Fact]
        public void ABarrierBurnsThePlayerAsLongAsTheyTouchItAndNothingElse()
        {
            EnemyBarrier barrier = null;
            BuildArea(() => barrier = Add<EnemyBarrier>("Barrier"), data: NewGame(Difficulty.ノーマル));
            float full = Hp;
            // A collider that is not the player's, here a crate, burns nothing. The player's costs
            // 10 HP on ノーマル.
            Send(barrier, "OnTriggerStay", Add<Collider>("Crate"));
            Assert.Equal(full, Hp);
            Send(barrier, "OnTriggerStay", PlayerCollider);
            Assert.Equal(full - 10f, Hp);
            // Still in it after the player's cool down: burnt again.
            Engine.Step(55);
            Send(barrier, "OnTriggerStay", PlayerCollider);
            Assert.Equal(full - 20f, Hp);
        }

        [Fact]
        public void AGunmansRayShootsThePlayerInFrontOfItsMuzzleOncePerAttack()
        {
            EnemyWeaponObjectDerive_Ray gun = null;
            BuildArea(() =>
            {
                gun = Add<EnemyWeaponObjectDerive_Ray>("Rifle", ("m_LineRenderer", Ui<LineRenderer>("Laser")),
                    ("m_Anim", Ui<Animator>("Arms")), ("m_Source", Ui<AudioSource>("Shot")));
                var muzzle = new GameObject("Muzzle").transform;
                muzzle.SetParent(gun.transform, false);
                SerializedFields.Set(gun, "m_Muzzle", muzzle);
                // Placed 10 m along z and turned to face -z, back toward the origin.
                gun.transform.position = new Vector3(0f, 1.6f, 10f);
                gun.transform.forward = Vector3.back;
            }, data: NewGame(Difficulty.ノーマル, 50000));
            // The gun does nothing before StartAttack. Once it has started, one shot costs exactly
            // the weapon's listed attack on ノーマル, and 60 more frames add no second hit.
            float full = Hp;
            Engine.Step(5);
            Assert.Equal(full, Hp);

            gun.StartAttack();
            Engine.Step(5);
            float hurt = full - Hp;
            Assert.Equal(EnemyWeaponData.GetAtk(EnemyWeaponName.銃), hurt);
            Engine.Step(60);
            Assert.Equal(full - hurt, Hp);

            // The player steps aside out of the muzzle's aim: the next shot goes past.
            m_Player.ForceMove(new Vector3(9f, 0.9f, 4f));
            Engine.Step(2);
            gun.StartAttack();
            Engine.Step(5);
            Assert.Equal(full - hurt, Hp);
        }

        [Fact]
        public void AFlowersSprayPoisonsOrHurtsThePlayerItReachesAimedAtThem()
        {
            EnemyWeaponObject_Particle spray = null;
            EnemyWeaponObject_DamageParticle fire = null;
            BuildArea(() =>
            {
                spray = Add<EnemyWeaponObject_Particle>("Spray");
                spray.m_Particle = spray.gameObject.AddComponent<ParticleSystem>();
                spray.transform.position = new Vector3(6f, 1f, 8f);
                fire = Add<EnemyWeaponObject_DamageParticle>("Fire");
                fire.m_Particle = fire.gameObject.AddComponent<ParticleSystem>();
                fire.m_WeaponName = EnemyWeaponName.花人触手;
                fire.tag = "Damage";
            }, data: NewGame(Difficulty.ノーマル));
            float full = Hp;

            spray.ApplyCharacter(EnemyName.毒花);
            spray.StartAttack();
            Assert.True(spray.m_Particle.isPlaying);
            // The spray's direction is the object's rotation followed by the particle shape's
            // rotation, applied to forward. A dot product above 0.99 keeps it within about 8
            // degrees of the player.
            Vector3 aim = spray.transform.rotation * Euler(spray.m_Particle.shape.rotation) * Vector3.forward;
            Vector3 toPlayer = (m_Player.transform.position - spray.transform.position).normalized;
            Assert.True(Vector3.Dot(aim, toPlayer) > 0.99f, $"the spray goes {aim}, the player is {toPlayer}");
            // The poison flower's particles set the poison flag and take no HP, as the final total
            // of two fire hits shows.
            Send(m_Player, "OnParticleCollision", spray.m_Particle.gameObject);
            Assert.True(GManager.instance.m_GameData.m_Poison);

            // The fire object, tagged Damage, hurts by its DamageAmount for the citizen, so two
            // hits 55 frames apart cost twice that.
            fire.ApplyCharacter(EnemyName.男性市民A);
            Send(m_Player, "OnParticleCollision", fire.gameObject);
            Engine.Step(55);
            Send(m_Player, "OnParticleCollision", fire.gameObject);
            Assert.Equal(full - 2 * fire.DamageAmount, Hp);
            Assert.True(fire.DamageAmount > 0);
        }

        /// <summary>
        /// Builds the rotation from the three Euler angles of the particle shape.
        /// </summary>
        static Quaternion Euler(Vector3 angles) => Quaternion.Euler(angles.x, angles.y, angles.z);

        static GameData NewGame(Difficulty difficulty, int hp = 500)
        {
            // A new game at the given difficulty with current and maximum HP both set to hp, 500
            // by default.
            var data = new GameData();
            data.SetID();
            data.m_Difficulty = difficulty;
            data.m_CurHp = data.m_CurMaxHp = hp;
            return data;
        }
    }
}
