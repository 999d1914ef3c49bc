/*
 * Tests the enemy damage receivers, one spawned body at a time. Spawn builds a body and its
 * activator and lets a test change the body before the area is built. It then steps the engine
 * until the pool has put the body out. Shoot turns a ray aimed at a named body part into a
 * GunDamage call. The tests compare GetCurrentHP and m_CurState with worked numbers for body-part
 * multipliers, criticals, armour, invincible and weak-point receivers, and fruit weak points, and
 * check the money, kill count and display a death produces.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using State = ZaldaLia.EnemyControllerDerive_Normal.State;

namespace ZaldaLia.Tests
{
    /// <summary>Job 31: shots hurt enemies by body part, armour, weak point and invincibility; a kill pays money and counts.</summary>
    public class EnemyDamageTests : EnemyAreaTest
    {
        /// <summary>
        /// The area with one enemy of the given kind, spawned 10 m in front of the player; prepare fits its receiver.
        /// Started: in the game scene the start has loaded, 9 m in front of its first arrival point.
        /// </summary>
        EnemyController_Citizen Spawn<R>(EnemyName kind = EnemyName.男性市民A, System.Action<EnemyController_Citizen> prepare = null, bool started = false) where R : EnemyDamageReceiverAbstract
        {
            // The started variant loads the game scene first; BuildInStartedGame then takes that
            // scene's player and camera.
            if (started) TestPaths.StartTrialGame();
            var enemy = Body<EnemyController_Citizen, R>("Enemy", EnemyWeaponName.弱拳);
            // prepare runs while the body is still inactive and outside the pool, so any added
            // parts and receiver fields are in place when it spawns.
            prepare?.Invoke(enemy);
            // The player stands at (0, 0, -1), so (0, 0, 9) puts the enemy 10 m ahead.
            var activator = Activator<EnemyActivator_Citizen>("Activator", 0, kind, started ? new Vector3(-6f, 0f, 5f) : new Vector3(0f, 0f, 9f));
            System.Action area = () =>
            {
                Add<EnemyPoolSystem>("EnemyPoolSystem", ("m_Enemy", new EnemyControllerDerive_Normal[] { enemy }));
                Add<EnemyActivatorsInitializer>("EnemyActivatorsInitializer", ("m_Activators", new EnemyActivatorBase[] { activator }));
            };
            if (started) BuildInStartedGame(area);
            else BuildArea(area);
            // Three more steps give the activator time to take the body from the pool; activeSelf
            // confirms the spawn.
            Engine.Step(3);
            Assert.True(enemy.gameObject.activeSelf);
            return enemy;
        }

        void Shoot(EnemyControllerAbstract enemy, string part, float atk, int cri = 0) =>
            enemy.m_DamageReceiver.GunDamage(Aim(enemy, part), atk, 1000f, cri);

        [Fact]
        public void TheHeadTakesDoubleTheLegsLessAndAnEmptiedLegLeavesTheEnemyCrawlingAway()
        {
            var enemy = Spawn<EnemyDamageReceiverDerive_Normal>();
            Shoot(enemy, "Enemy_Body", 100f);
            // Worked numbers: a body shot of 100 costs 99, so 500 becomes 401; a head shot then
            // costs twice that, 198, leaving 203.
            Assert.Equal(500 - 99, enemy.GetCurrentHP());
            Shoot(enemy, "Enemy_Head", 100f);
            Assert.Equal(401 - 198, enemy.GetCurrentHP());

            // HP is reset on the activator, and GetCurrentHP shows it. A shot of 300 at a leg
            // comes to 297, and the leg's 0.8 gives (int)237.6 = 237, leaving 263.
            enemy.m_Activator.m_CurHp = 500;
            Shoot(enemy, "Enemy_LeftLeg", 300f);
            Assert.Equal(500 - (int)(297 * 0.8f), enemy.GetCurrentHP());
            // Emptying the leg's share switches the enemy to crawling away instead of killing it.
            Assert.Equal(State.這いずり逃亡, enemy.m_CurState);
        }

        [Fact]
        public void AnEmptiedHeadKillsOutright()
        {
            var enemy = Spawn<EnemyDamageReceiverDerive_Normal>(EnemyName.男性警官);
            // A head shot of 1300 is far beyond this kind's health; HP reads exactly 0 and the
            // state becomes 死亡.
            Shoot(enemy, "Enemy_Head", 1300f);
            Assert.Equal(0, enemy.GetCurrentHP());
            Assert.Equal(State.死亡, enemy.m_CurState);
        }

        [Fact]
        public void ACertainCriticalDoublesAShotAndAWeaponWithoutCriticalChanceNeverDoes()
        {
            var enemy = Spawn<EnemyDamageReceiverDerive_Normal>();
            // A fixed seed makes the 300 random critical rolls repeatable; with cri 0, none of
            // them may land.
            Random.InitState(14);
            // A shot of strength 1 deals nothing unless it is critical.
            for (int i = 0; i < 300; i++) Shoot(enemy, "Enemy_Body", 1f, cri: 0);
            Assert.Equal(500, enemy.GetCurrentHP());
            // With cri 100 the shot is critical, doubling the body's 99 to 198.
            Shoot(enemy, "Enemy_Body", 100f, cri: 100);
            Assert.Equal(500 - 198, enemy.GetCurrentHP());
        }

        [Fact]
        public void ArmourTakesTheShotsUntilItBreaksAndInvincibleOrWeakPointOnlyEnemiesIgnoreWhatCannotHurtThem()
        {
            GameObject vest = null;
            var armoured = Spawn<EnemyDamageReceiverDerive_Armor>(EnemyName.男性警官, e =>
            {
                vest = new GameObject("Vest");
                vest.transform.SetParent(e.transform, false);
                vest.transform.localPosition = new Vector3(0f, 1.1f, -0.3f);
                vest.AddComponent<Collider>();
                var armour = new EnemyArmor();
                SerializedFields.Set(armour, "m_EnemyName", EnemyName.男性警官);
                SerializedFields.Set(armour, "m_ArmorObj", vest);
                var receiver = (EnemyDamageReceiverDerive_Armor)e.m_DamageReceiver;
                receiver.m_ArmorArray = new[] { armour };
                SerializedFields.Set(receiver, "m_AudioSource_Armor", e.m_AudioSource);
                SerializedFields.Set(receiver, "m_Particle", Ui<ParticleSystem>("Sparks", e.transform));
            });
            // A shot of 600 at the vest only wears down the armour: the 1200 HP stays untouched
            // and the vest stays. The second 600 breaks the armour and hides the vest object.
            Shoot(armoured, "Vest", 600f);
            Assert.Equal(1200, armoured.GetCurrentHP());
            Assert.True(vest.activeSelf);
            Shoot(armoured, "Vest", 600f);
            Assert.False(vest.activeSelf);
            // With the armour gone, a body shot of 100 costs the usual 99.
            Shoot(armoured, "Enemy_Body", 100f);
            Assert.Equal(1200 - 99, armoured.GetCurrentHP());

            Engine.Reset();
            // Each receiver kind is spawned into a new area after Engine.Reset.
            var invincible = Spawn<EnemyDamageReceiverDerive_Invincible>();
            Shoot(invincible, "Enemy_Head", 1000f);
            invincible.m_DamageReceiver.ThrowDamage(1000f);
            Assert.Equal(500, invincible.GetCurrentHP());

            Engine.Reset();
            var weakPoint = Spawn<EnemyDamageReceiverDerive_WeakPointOnly>();
            // The weak-point-only receiver ignores thrown damage, yet a gun shot at Enemy_Body
            // still costs the usual 99.
            weakPoint.m_DamageReceiver.ThrowDamage(1000f);
            Assert.Equal(500, weakPoint.GetCurrentHP());
            Shoot(weakPoint, "Enemy_Body", 100f);
            Assert.Equal(500 - 99, weakPoint.GetCurrentHP());
        }

        [Fact]
        public void ThreeOfTheFruitsShareTheHealthAndOnlyTheLastBurstOneKills()
        {
            EnemyFruits[] fruits = null;
            var enemy = Spawn<EnemyDamageReceiverDerive_Fruits>(prepare: e =>
            {
                // Four fruits sit at the body's sides, 1.4 m up, at x of -0.9, -0.6, 0.6 and 0.9.
                fruits = new[] { -0.9f, -0.6f, 0.6f, 0.9f }.Select((x, i) =>
                {
                    var fruit = new GameObject("Fruit" + i);
                    fruit.transform.SetParent(e.transform, false);
                    fruit.transform.localPosition = new Vector3(x, 1.4f, 0f);
                    var f = fruit.AddComponent<EnemyFruits>();
                    SerializedFields.Set(f, "m_MeshRenderer", fruit.AddComponent<MeshRenderer>());
                    SerializedFields.Set(f, "m_Collider", fruit.AddComponent<Collider>());
                    SerializedFields.Set(f, "m_Particle", fruit.AddComponent<ParticleSystem>());
                    SerializedFields.Set(f, "m_AudioSource", fruit.AddComponent<AudioSource>());
                    return f;
                }).ToArray();
                SerializedFields.Set(e.m_DamageReceiver, "m_Fruits", fruits);
            });
            EnemyFruits[] ripe = fruits.Where(f => f.GetComponent<Collider>().enabled).ToArray();
            // After the spawn exactly three are ripe, with colliders on, and the fourth's renderer
            // is off.
            Assert.Equal(3, ripe.Length);
            Assert.False(fruits.Except(ripe).Single().GetComponent<MeshRenderer>().enabled);

            // The body feels nothing; each ripe fruit holds a third of the 500 HP.
            Shoot(enemy, "Enemy_Body", 1000f);
            // A third of 500 is about 167. A shot of 160 leaves the fruit standing, and another 10
            // bursts it.
            Shoot(enemy, ripe[0].name, 160f);
            Assert.True(ripe[0].GetComponent<Collider>().enabled);
            Shoot(enemy, ripe[0].name, 10f);
            Shoot(enemy, ripe[1].name, 1000f);
            // Two burst fruits still leave HP at 500, and a burst fruit has its renderer and
            // collider switched off.
            Assert.Equal((500, false, false), (enemy.GetCurrentHP(), ripe[0].GetComponent<MeshRenderer>().enabled, ripe[1].GetComponent<Collider>().enabled));
            Shoot(enemy, ripe[2].name, 1000f);
            Assert.Equal((0, State.死亡), (enemy.GetCurrentHP(), enemy.m_CurState));
        }

        [Fact]
        public void AKillInTheStartedGameShowsTheKarmaGainedCountsTheKillOnceAndTheBodyFadesAway()
        {
            var enemy = Spawn<EnemyDamageReceiverDerive_Normal>(EnemyName.男性警官, started: true);
            // Money and kill count are set so that the kill shows clearly: money doubles to 2000,
            // and the count reaches its 100th defeat.
            GManager.instance.m_GameData.m_Money = 1000;
            GManager.instance.m_CommonData.m_EnemyDefeatCount = 99;
            Shoot(enemy, "Enemy_Head", 1300f);
            Engine.Step(60);

            Assert.Equal((2000, 100), (GManager.instance.m_GameData.m_Money, GManager.instance.m_CommonData.m_EnemyDefeatCount));
            var text = (TextMeshProUGUI)SerializedFields.Get(MoneyGetDisplayAtEnemyDefeat.instance, "m_Text");
            Assert.True(text.enabled);
            Assert.Equal("2000 Karma", text.text);
            Assert.Equal(2000, GManager.instance.m_GameData.m_Money);
            Assert.Equal(100, GManager.instance.m_CommonData.m_EnemyDefeatCount);
            // Reaching 100 defeats sets the 敵撃破数100 achievement bit.
            Assert.True(BitCalculator.FlagCheck(Achievement.敵撃破数100));
            Assert.Equal(State.死亡, enemy.m_CurState);

            // Further shots at the body pay nothing more.
            Shoot(enemy, "Enemy_Body", 100f);
            // After 800 more steps the body is out of play and the display is hidden, while the
            // extra shot left money and count unchanged.
            Engine.Step(50 * 16);
            Assert.Equal(2000, GManager.instance.m_GameData.m_Money);
            Assert.Equal(100, GManager.instance.m_CommonData.m_EnemyDefeatCount);
            Assert.False(enemy.gameObject.activeSelf);
            Assert.False(text.enabled);
            Assert.Empty(Engine.Errors);
        }
    }
}
