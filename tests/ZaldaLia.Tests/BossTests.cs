/*
 * Drives the bosses through their fights inside the test engine and checks the story events,
 * flags, achievements and rewards each fight leaves behind. A test builds a scene in one of two
 * ways: StartedArea starts a trial game and moves it to the boss's scene, while BuildArea builds a
 * bare area. Boss then places the boss, sets its serialized fields by name and wires the scene
 * event controllers that Event builds. Blows go in through the boss's own damage receiver by Hit,
 * and time moves by Engine.Step, with Seconds turning seconds into a step count. Counted Ran
 * events show whether each scene event ran, and every test ends by expecting Engine.Errors to be
 * empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static ZaldaLia.GameEventController;

namespace ZaldaLia.Tests
{
    /// <summary>Job 32: each boss through its phases to its end, hurt through its own damage receiver.</summary>
    public class BossTests : EnemyAreaTest
    {
        /// <summary>An event of the scene's list that counts its runs.</summary>
        class Ran : GameEvent
        {
            /// <summary>
            /// Bumped when Execute starts, before the yield, so a test reads how many times the
            /// controller began this event.
            /// </summary>
            public int Count;
            public override IEnumerator Execute() { Count++; yield return null; }
        }

        /// <summary>A scene event controller with one counted event (call inside Engine.Build).</summary>
        static GameEventController Event(string name, out Ran ran)
        {
            // The counter goes out before the controller exists, so a lambda inside the build can
            // wire the controller into a boss field and the test can read the count afterwards.
            ran = new Ran();
            return Add<GameEventController>(name, ("m_GameEventList", new List<GameEvent> { ran }), ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));
        }

        /// <summary>The boss's area in the game scene the start has loaded, whose guide marks and movie screen the boss's scene events use.</summary>
        void StartedArea(System.Action extra, SceneName scene)
        {
            // The trial start comes first and the current scene is overwritten afterwards, so the
            // area is built as if in the boss's scene rather than the one where the trial begins.
            TestPaths.StartTrialGame();
            GManager.instance.m_GameData.m_CurScene = scene;
            BuildInStartedGame(extra);
        }

        static Transform Point(string name, Vector3 pos)
        {
            // A bare transform carrying only a name and a position, used for relay, patrol,
            // levitation, launch and landing points.
            var t = new GameObject(name).transform;
            t.position = pos;
            return t;
        }

        /// <summary>The boss body placed in the area, its serialized fields set; it wakes when the area has loaded.</summary>
        static C Boss<C, R>(string name, EnemyName enemy, Flag dead, Vector3 pos, params (string field, object value)[] fields)
            where C : EnemyControllerDerive_Boss where R : EnemyDamageReceiverAbstract
        {
            // Body builds the body with the receiver type R; the named fields are set last, in the
            // order given.
            C boss = Body<C, R>(name);
            boss.m_EnemyName = enemy;
            boss.m_DeadFlag = dead;
            boss.transform.position = pos;
            // Fields are set by their serialized names as strings, so a renamed field breaks these
            // tests only at run time.
            foreach (var (field, value) in fields) SerializedFields.Set(boss, field, value);
            return boss;
        }

        /// <summary>
        /// The blow goes through the receiver rather than the controller, so whatever the receiver
        /// does with a blow is part of what is tested.
        /// </summary>
        static void Hit(EnemyControllerAbstract boss, int damage) => boss.m_DamageReceiver.ThrowDamage(damage);

        [Theory]
        [InlineData(10000, 5000, 5000)]
        [InlineData(10000, 10000)]
        [InlineData(20000)]
        public void TheExecutionerDiesFromAnyPhaseAndItsDefeatEventRuns(params int[] hits)
        {
            Executioner boss = null;
            Ran defeat = null;
            StartedArea(() =>
            {
                // The weapon array is given empty here and replaced just below, because Weapon
                // needs the boss's game object, which only exists once this call returns.
                boss = Boss<Executioner, EnemyDamageReceiverDerive_Boss>("Executioner", EnemyName.執行者, Flag.執行者を倒した, new Vector3(0f, 0f, 12f),
                    ("m_RelayPointArray", new[] { Point("Relay1", new Vector3(5f, 0f, 10f)), Point("Relay2", new Vector3(-5f, 0f, 10f)) }),
                    ("m_WeaponArray", new EnemyWeaponObject_Collider[0]),
                    ("m_Controller", Event("Defeat", out defeat)));
                SerializedFields.Set(boss, "m_WeaponArray", new[] { Weapon(boss.gameObject, EnemyWeaponName.大剣) });
                boss.gameObject.SetActive(true);
            }, SceneName.刑務所地下処刑場);
            // Every row of the theory adds up to 20000 damage, split into three blows, two or one,
            // so the test expects the same total to kill whatever phase the last blow lands in.
            foreach (int damage in hits)
            {
                // Checked before each blow, so the boss may not fall before the last one.
                Assert.True(boss.gameObject.activeSelf);
                Hit(boss, damage);
                // Thirty steps let the boss react to each blow before the next arrives.
                Engine.Step(30);
            }
            Assert.False(boss.gameObject.activeSelf);
            // Exactly one run: the defeat event must not fire again on later steps.
            Assert.Equal(1, defeat.Count);
            Assert.True(BitCalculator.FlagCheck(Flag.執行者を倒した));
            Assert.True(BitCalculator.FlagCheck(Achievement.正義の終わり));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>The Guardian on the lawyers' hall roof; it wakes once the scene has loaded.</summary>
        Guardian Guardian(SceneName scene, out Ran heliport, out Ran finalPhase, out Ran clear)
        {
            Guardian boss = null;
            Ran h = null, f = null, c = null;
            StartedArea(() =>
            {
                boss = Boss<Guardian, EnemyDamageReceiverDerive_Boss>("Guardian", EnemyName.守護者, Flag.守護者を倒した, new Vector3(0f, 0f, 12f),
                    ("m_RelayPointArray", new[] { Point("Relay1", new Vector3(5f, 0f, 10f)), Point("Relay2", new Vector3(-5f, 0f, 10f)) }),
                    ("m_HeliportDestruction", Event("Heliport", out h)), ("m_FinalPhaseEvent", Event("FinalPhase", out f)), ("m_ClearEvent", Event("Clear", out c)));
                SerializedFields.Set(boss, "m_Weapons", new EnemyWeaponObjectBase[] { Weapon(boss.gameObject, EnemyWeaponName.神拳), Weapon(boss.gameObject, EnemyWeaponName.神脚) });
            }, scene);
            // Unlike the Executioner, the Guardian is activated after the build returns and gets
            // five steps to wake before any blow.
            boss.gameObject.SetActive(true);
            Engine.Step(5);
            (heliport, finalPhase, clear) = (h, f, c);
            return boss;
        }

        [Fact]
        public void TheGuardianBreaksTheHeliportThenFightsOnToItsClearEvent()
        {
            var boss = Guardian(SceneName.弁護士会館屋上_崩壊前, out Ran heliport, out _, out _);
            // The first phase ends at 40000 HP, whatever the blow: the next 10000 break the heliport.
            Hit(boss, 15000);
            // After 15000 and 5000, 20000 in all, the heliport event has not run; the third blow
            // of 5000 brings the total to 25000 and runs it once.
            Hit(boss, 5000);
            Engine.Step(5);
            Assert.Equal(0, heliport.Count);
            Hit(boss, 5000);
            Engine.Step(5);
            Assert.Equal(1, heliport.Count);

            // The engine is reset, so the collapsed roof is built as a fresh scene with a new
            // Guardian and new counters.
            Engine.Reset();
            boss = Guardian(SceneName.弁護士会館屋上_崩壊後, out _, out Ran finalPhase, out Ran clear);
            // Both weapons' base attacks are read before the final phase so the doubling can be
            // compared.
            var weapons = (EnemyWeaponObjectBase[])SerializedFields.Get(boss, "m_Weapons");
            int[] atk = weapons.Select(w => (int)SerializedFields.Get(w, "m_BaseAtk")).ToArray();
            // In the collapsed scene a single blow of 10000 starts the final phase.
            Hit(boss, 10000);
            Engine.Step(5);
            Assert.Equal(1, finalPhase.Count);
            // The final phase doubles both weapons' blows.
            Assert.Equal(atk.Select(a => a * 2), weapons.Select(w => (int)SerializedFields.Get(w, "m_BaseAtk")));
            // Blows during a cutscene are lost.
            ModeManager.SetMode(ModeManager.Mode.イベント);
            // This 20000 is expected to change nothing: the boss is still active after the mode
            // returns to game.
            Hit(boss, 20000);
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);
            Assert.True(boss.gameObject.activeSelf);
            // The same 20000 in game mode ends the fight, so the collapsed Guardian falls after
            // 30000, counting only blows landed outside the event mode.
            Hit(boss, 20000);
            Engine.Step(5);
            Assert.False(boss.gameObject.activeSelf);
            Assert.Equal(1, clear.Count);
            Assert.True(BitCalculator.FlagCheck(Flag.守護者を倒した));
            Assert.True(BitCalculator.FlagCheck(Achievement.守るのは俺の役割じゃない));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheGuardianChoosingAZigzagWarpAfterAZigzagTeleportWarps()
        {
            var boss = Guardian(SceneName.弁護士会館屋上_崩壊前, out _, out _, out _);
            Hit(boss, 10000);
            // The chase is replaced by hand with the teleporting zigzag named in the test, rather
            // than waiting for the boss to pick one.
            boss.m_Chase = new EnemyChaseDerive_Zigzag_Teleportaion(2.0f);
            // The choice falls on the third mode, ジグザグにワープ.
            Random.InitState(0);
            // One step lets the boss choose its next chase.
            Engine.Step(1);
            Assert.Equal(typeof(EnemyChaseDerive_Zigzag_Warp), boss.m_Chase.GetType());

            // It warps from point to point of its zigzag until it goes for the player or is near enough to strike.
            var zigzag = (EnemyChaseDerive_Zigzag_Warp)boss.m_Chase;
            var visited = new List<Vector3>();
            // Positions are recorded step by step; the cap of 50 ends the loop if the chase never
            // leaves its zigzag.
            do
            {
                Engine.Step(1);
                visited.Add(boss.transform.position);
            }
            while (zigzag.m_CurState != EnemyChaseAbstract.State.追跡開始 && zigzag.m_CurState != EnemyChaseAbstract.State.プレイヤー追跡中 && visited.Count < 50);
            // Counts the leading relay points found among the visited positions, in list order:
            // with points A, B, C and visits A, B, X the count is 2, and a warp that skipped A
            // counts 0.
            int reached = zigzag.m_RelayPoints.TakeWhile(visited.Contains).Count();
            Assert.True(reached > 1, $"warped to {reached} of {zigzag.m_RelayPoints.Count} zigzag points");
            Assert.Empty(Engine.Errors);
        }

        /// <summary>A throwable of the court: a body with its visible, solid part as first child.</summary>
        static LaunchTargetData Throwable(string name, Vector3 pos)
        {
            var rb = Ui<Rigidbody>(name);
            rb.transform.position = pos;
            var part = new GameObject("Mesh");
            part.transform.SetParent(rb.transform, false);
            part.AddComponent<MeshRenderer>();
            part.AddComponent<Collider>();
            // Only the rigidbody is filled in; the launch data's other fields keep their defaults.
            return new LaunchTargetData { m_Rb = rb };
        }

        /// <summary>Judgement in the grand court with one alter ego to summon; the safe ground is the floor or a dais away from the player.</summary>
        Judgement Judgement(SceneName scene, bool floorIsSafe, out JudgementAlterEgo alterEgo, out Ran playerDead, out Ran playerAlive, out Ran dead)
        {
            Judgement boss = null;
            JudgementAlterEgo ego = null;
            Ran pd = null, pa = null, d = null;
            StartedArea(() =>
            {
                // The dais stands at x 30; choosing it as the safe ground leaves the floor unsafe.
                var dais = Add<Collider>("Dais", ("m_Size", new Vector3(4f, 1f, 4f)));
                dais.transform.position = new Vector3(30f, 0f, 0f);
                ego = Body<JudgementAlterEgo, EnemyDamageReceiverDerive_Normal>("AlterEgo");
                ego.transform.position = new Vector3(5f, 0f, 10f);
                // The EnemySummoned component added here is the one the boss's summoned array
                // holds below.
                ego.gameObject.AddComponent<EnemySummoned>();
                // The skin gets a material of its own, built with no shader.
                ego.m_Skin.sharedMaterial = new Material((Shader)null);
                SerializedFields.Set(ego, "m_Particle", Ui<ParticleSystem>("Smoke", ego.transform));
                SerializedFields.Set(ego, "m_WeaponArray", new EnemyWeaponObjectBase[] { Weapon(ego.gameObject, EnemyWeaponName.偽ハルパー) });
                ego.gameObject.SetActive(true);
                var barrier = new GameObject("Barrier");
                barrier.AddComponent<MeshRenderer>();
                barrier.AddComponent<Collider>();
                // m_CurPhase 3 starts the collapsed court at its last phase, and 0 starts the
                // intact court from the beginning. m_AliveGround is either the Floor found in the
                // started game scene or the dais, and this choice decides which player event runs.
                boss = Boss<Judgement, EnemyDamageReceiverDerive_Boss>("Judgement", EnemyName.審判者, Flag.審判者を倒した, new Vector3(0f, 0f, 12f),
                    ("m_CurPhase", scene == SceneName.裁判所大法廷_崩壊後 ? 3 : 0),
                    ("m_LevitationTargetArrayAtPhase1", new[] { Point("Air1", new Vector3(0f, 4f, 12f)), Point("Air2", new Vector3(4f, 4f, 12f)) }),
                    ("m_LevitationTargetAtPhase3", Point("Air3", new Vector3(0f, 8f, 15f))),
                    ("m_DataArray", new[] { Throwable("Chair", new Vector3(-3f, 0.5f, 12f)), Throwable("Desk", new Vector3(3f, 0.5f, 12f)), Throwable("Bench", new Vector3(0f, 0.5f, 16f)) }),
                    ("m_LaunchPortArray", new[] { Point("Port1", new Vector3(-1f, 5f, 12f)), Point("Port2", new Vector3(1f, 5f, 12f)) }),
                    ("m_LandingTarget", Point("Landing", new Vector3(0f, 0f, 10f))), ("m_BarrierObj", barrier),
                    ("m_SummonedEnemyArray", new[] { ego.GetComponent<EnemySummoned>() }),
                    ("m_InstanceDeathStartEvent", Event("Meteor", out _)), ("m_AliveGround", floorIsSafe ? GameObject.Find("Floor") : dais.gameObject),
                    ("m_PlayerDeadEvent", Event("PlayerDead", out pd)), ("m_PlayerAliveEvent", Event("PlayerAlive", out pa)), ("m_EnemyDeadEvent", Event("Dead", out d)));
                SerializedFields.Set(boss, "m_Weapons", new EnemyWeaponObjectBase[] { Weapon(boss.gameObject, EnemyWeaponName.ハルパー), Weapon(boss.gameObject, EnemyWeaponName.審判の手) });
                boss.gameObject.SetActive(true);
            }, scene);
            (alterEgo, playerDead, playerAlive, dead) = (ego, pd, pa, d);
            return boss;
        }

        /// <summary>
        /// Converts seconds to steps at 0.02 seconds each, cut toward zero; Seconds(0.5f) is 25
        /// steps and Seconds(31f) is 1550.
        /// </summary>
        static int Seconds(float s) => (int)(s / 0.02f);

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void JudgementThrowsLandsSummonsAndItsAreaAttackKillsThePlayerOffTheSafeGround(bool floorIsSafe)
        {
            var boss = Judgement(SceneName.裁判所大法廷_崩壊前, floorIsSafe, out var ego, out Ran playerDead, out Ran playerAlive, out _);
            // After 1.2 seconds the boss is expected at the first levitation point, (0, 4, 12).
            Engine.Step(Seconds(1.2f));
            Assert.Equal(new Vector3(0f, 4f, 12f), boss.transform.position);
            Engine.Step(Seconds(3f));
            // Three seconds later at least one throwable must be flying, no longer kinematic, with
            // a velocity toward smaller z.
            Assert.Contains(boss.m_DataArray, d => !d.m_Rb.isKinematic && d.m_Rb.velocity.z < 0f);

            // Down to 20000 HP it lands behind its barrier and fights on foot.
            Hit(boss, 10000);
            // Half a second after the blow the barrier's collider is on; a second later it is off
            // and the boss stands at height 0.
            Engine.Step(Seconds(0.5f));
            Assert.True(GameObject.Find("Barrier").GetComponent<Collider>().enabled);
            Engine.Step(Seconds(1f));
            Assert.False(GameObject.Find("Barrier").GetComponent<Collider>().enabled);
            Assert.Equal(0f, boss.transform.position.y);
            // Its alter ego comes at once and, slain, again a minute later.
            Assert.True(ego.gameObject.activeSelf);
            Hit(ego, 500);
            // The alter ego is gone 20 seconds after a 500 blow and back after 40 more, 60 seconds
            // in all.
            Engine.Step(Seconds(20f));
            Assert.False(ego.gameObject.activeSelf);
            Engine.Step(Seconds(40f));
            Assert.True(ego.gameObject.activeSelf);

            // Down to 10000 HP it rises out of reach and calls down the area attack.
            Hit(boss, 10000);
            Hit(boss, 10000);
            // The HP stays at 10000 after both blows, so the test expects one of them to change
            // nothing.
            Assert.Equal(10000, boss.GetCurrentHP());
            // After 31 seconds, with the floor as safe ground, the alive event has run once and
            // the dead event never; with the dais it is the other way round.
            Engine.Step(Seconds(31f));
            Assert.Equal((floorIsSafe ? 0 : 1, floorIsSafe ? 1 : 0), (playerDead.Count, playerAlive.Count));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AfterTheCollapseJudgementFallsForGoodAndItsDeathEventRuns()
        {
            var boss = Judgement(SceneName.裁判所大法廷_崩壊後, true, out _, out _, out _, out Ran dead);
            Engine.Step(2);
            // In the collapsed court 9999 leaves the boss up and one more point ends it, so it
            // falls at exactly 10000 damage.
            Hit(boss, 9999);
            Engine.Step(2);
            Assert.True(boss.gameObject.activeSelf);
            Hit(boss, 1);
            Engine.Step(5);
            Assert.False(boss.gameObject.activeSelf);
            Assert.Equal(1, dead.Count);
            Assert.True(BitCalculator.FlagCheck(Flag.審判者を倒した));
            Assert.True(BitCalculator.FlagCheck(Achievement.此処は居場所ではなかっただけだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheGunmanFallsToAHeadShotPaysAndIsRememberedAsBeaten()
        {
            Gunman boss = null;
            // Built with BuildArea instead of StartedArea, so no trial game is started first.
            BuildArea(() =>
            {
                var eye = new GameObject("GunmanEye").transform;
                boss = Boss<Gunman, EnemyDamageReceiverDerive_Boss>("Gunman", EnemyName.ガンマン, Flag.ガンマンを倒した, new Vector3(0f, 0f, 9f),
                    ("m_PatrolTargets", new[] { Point("Patrol1", new Vector3(5f, 0f, 9f)), Point("Patrol2", new Vector3(-5f, 0f, 9f)) }),
                    ("m_Eye", eye));
                eye.SetParent(boss.transform, false);
                eye.localPosition = new Vector3(0f, 1.6f, 0.2f);
                var gun = Ui<EnemyWeaponObjectDerive_Ray>("Gun", boss.transform);
                gun.m_WeaponName = EnemyWeaponName.銃;
                SerializedFields.Set(gun, "m_Muzzle", gun.transform);
                SerializedFields.Set(gun, "m_LineRenderer", gun.gameObject.AddComponent<LineRenderer>());
                SerializedFields.Set(gun, "m_Anim", boss.m_Anim);
                SerializedFields.Set(gun, "m_Source", boss.m_AudioSource);
                SerializedFields.Set(boss, "m_Gun", gun);
                // The skin gets a mesh that reports six blend shapes.
                boss.m_Skin.sharedMesh = SerializedFields.Set(new Mesh(), "m_BlendShapeCount", 6);
                boss.gameObject.SetActive(true);
            }, SceneName.弁護士会館前広場);
            // Money starts at zero, so the 10000 expected afterwards is exactly what the kill
            // pays.
            GManager.instance.m_GameData.m_Money = 0;
            // A single gun hit aimed at the Enemy_Head part is expected to kill.
            boss.m_DamageReceiver.GunDamage(Aim(boss, "Enemy_Head"), 100f, 1000f, 0);
            Engine.Step(Seconds(5f));
            Assert.True(BitCalculator.FlagCheck(Flag.ガンマンを倒した));
            Assert.Equal(10000, GManager.instance.m_GameData.m_Money);
            // The body stays where it fell.
            Assert.False(boss.enabled);
            Assert.True(boss.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHangedManKnockedDownStandsUpAgainAndShowsItsHint()
        {
            HangedMan boss = null;
            BuildArea(() =>
            {
                // Dead flag 0 and the HangedMan receiver: this boss sets no kill flag and takes
                // blows through its own receiver type.
                boss = Boss<HangedMan, EnemyDamageReceiverDerive_HangedMan>("HangedMan", EnemyName.死刑囚, 0, new Vector3(0f, 0f, 9f));
                SerializedFields.Set(boss, "m_EarSearch", boss.gameObject.AddComponent<EnemyEarSearchDerive_3>());
                SerializedFields.Set(boss, "m_Weapon", Weapon(boss.gameObject, EnemyWeaponName.囚人の歯));
                boss.gameObject.SetActive(true);
            }, SceneName.刑務所地下処刑場);
            // Boot is called by hand, and the flag saying it started moving is expected at once.
            boss.Boot();
            Assert.True(BitCalculator.FlagCheck(Flag.刑務所刑場B1F執行室にて死刑囚が動き出した));
            // A blow of 1500, then seven seconds: a hint message is showing, the hint flag is set
            // and the body is still active.
            Hit(boss, 1500);
            Engine.Step(Seconds(7f));
            // The message text is read from GameMessageManager's private field by name.
            var text = (TextMeshProUGUI)SerializedFields.Get(GameMessageManager.instance, "m_Text_Message");
            Assert.False(string.IsNullOrEmpty(text.text));
            Assert.True(BitCalculator.FlagCheck(Flag.死刑囚ヒント));
            Assert.True(boss.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheChainsawManWaitsAtTheElevatorAfterTheKeyThenGoesWhereTheStorySendsItUntilHit()
        {
            ChainsawMan boss = null;
            var data = new GameData();
            BuildArea(() =>
            {
                boss = Boss<ChainsawMan, EnemyDamageReceiverDerive_Boss>("ChainsawMan", EnemyName.チェーンソーおじさん, 0, new Vector3(0f, 0f, 30f),
                    ("m_PatrolPosArray", new[] { Point("Patrol1", new Vector3(5f, 0f, 30f)), Point("Patrol2", new Vector3(-5f, 0f, 30f)) }),
                    ("m_Eye", Point("ChainsawEye", new Vector3(0f, 1.6f, 30f))), ("m_ElevatorPos", Point("Elevator", new Vector3(20f, 0f, 40f))),
                    ("m_OfficePos", Point("Office", new Vector3(-20f, 0f, 40f))), ("m_InterviewRoomPos", Point("Interview", new Vector3(0f, 0f, 60f))));
                SerializedFields.Set(boss, "m_Search", boss.gameObject.AddComponent<EnemyEarSearchDerive_2>());
                var saw = Weapon(boss.gameObject, EnemyWeaponName.チェーンソー);
                SerializedFields.Set(boss, "m_Weapon", saw);
            }, SceneName.裁判所地下1階);
            // The key flag is set before activation, so two steps after waking the boss is
            // expected at the elevator point (20, 0, 40).
            BitCalculator.FlagChange(Flag.裁判所B1F留置エリアの鍵を開けた);
            boss.gameObject.SetActive(true);
            Engine.Step(2);
            Assert.Equal(new Vector3(20f, 0f, 40f), boss.transform.position);

            // Called directly, as FlagEvent_ChainsawMan.Execute does with the phase and state
            // serialized on the flag event.
            boss.Event(ChainsawMan.Phase.エレベーター起動前, ChainsawMan.State.オフィスに移動する);
            Engine.Step(Seconds(2f));
            // Two seconds on, it has left x 20 toward the office at x -20 and is still on z 40.
            Assert.True(boss.transform.position.x < 19f);
            Assert.Equal(40f, boss.transform.position.z);
            // A blow turns it from its way onto the player.
            Hit(boss, 100);
            // After the blow, z drops below 39, off the line between the elevator and the office.
            Engine.Step(Seconds(1f));
            Assert.True(boss.transform.position.z < 39f);
            Assert.Empty(Engine.Errors);
        }
    }
}
