using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaLia.Start;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Jobs 16, 17 and 21 from the start's game scene: the status menu, an item box and the
    /// weapons, with the area's content (an item box, an enemy) added as a scene holds it.
    /// </summary>
    public class MenuAndWeaponTests : GameTest
    {
        static string[] Screen() => ScreenText.Visible().Select(t => t.text).ToArray();

        static void Run(params string[] lines)
        {
            foreach (string line in lines) Program.Run(line);
        }

        /// <summary>Gamepad buttons (UI map), each followed by the time a submenu takes to open.</summary>
        static void Pad(params string[] buttons)
        {
            foreach (string button in buttons) Run("UI/" + button + " gamepad", "wait 20");
        }

        /// <summary>From the first launch into the first trial part on Normal, in play.</summary>
        static GameData StartTrial()
        {
            Scenes.Start();
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 300", "UI/DECISION_GAMEPAD gamepad",
                "UI/DECISION_GAMEPAD gamepad", "UI/DECISION_GAMEPAD gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad",
                "wait 60", "UI/DECISION_GAMEPAD gamepad", "wait 150");
            return GManager.instance.m_GameData;
        }

        static ItemName[] Carried(GameData data, int count) => data.m_ItemsInPossession.Take(count).Select(i => i.m_ItemName).ToArray();

        [Fact]
        public void StatusMenuUsesAPotionCombinesAmmoEquipsRegistersAShortcutAndRearranges()
        {
            GameData data = StartTrial();
            data.m_CurHp = 40f;
            data.m_ItemsInPossession[1].m_Number = 20;
            data.m_ItemsInPossession[5].Register(ItemName.ハンドガンの弾, 10);
            Run("Game/OpenStatusMenu");

            // The potion (slot 4): its text shows; use, yes: 30 % of the HP back, the slot empty.
            Pad("DOWN", "RIGHT", "DECISION_GAMEPAD");
            Assert.Contains(Screen(), t => t.StartsWith("Green Potion") && t.Contains("restores 30% of HP"));
            Pad("DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Run("wait 60");
            Assert.Contains("HP:70/100", Screen());

            // The ammo (slot 1): combine with the 10 rounds in slot 5, yes.
            Pad("UP", "DECISION_GAMEPAD", "DOWN", "DECISION_GAMEPAD", "DOWN", "RIGHT", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal(new[] { "6/6", "30", "3", "HP:70/100" }, Screen().SkipWhile(t => t != "6/6").Take(4));

            // The umbrella (slot 2): equip; register it on shortcut key 1; swap it into slot 0.
            Pad("RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Pad("DECISION_GAMEPAD", "DOWN", "DOWN", "DOWN", "DECISION_GAMEPAD", "SHORTCUT1", "CANCEL");
            Pad("DECISION_GAMEPAD", "DOWN", "DOWN", "DECISION_GAMEPAD", "LEFT", "LEFT", "DECISION_GAMEPAD");

            Assert.Equal(new[] { ItemName.傘, ItemName.ハンドガンの弾, ItemName.ハンドガン, ItemName.手榴弾, ItemName.未登録, ItemName.未登録 }, Carried(data, 6));
            Assert.Same(data.m_ItemsInPossession[0], data.m_CurWeapon);
            Assert.Same(data.m_ItemsInPossession[0], data.m_ShortcutKey[0]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CombiningAStackWithItselfIsRefusedAndARecipeMakesItsResult()
        {
            GameData data = StartTrial();
            data.m_ItemsInPossession[5].Register(ItemName.レッドポーション, 1);
            Run("Game/OpenStatusMenu");

            // The ammo (slot 1), combine, the same slot: refused, still 50 rounds in one stack.
            Pad("RIGHT", "DECISION_GAMEPAD", "DOWN", "DECISION_GAMEPAD", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal(50, data.m_ItemsInPossession.Where(i => i.m_ItemName == ItemName.ハンドガンの弾).Sum(i => i.m_Number));

            // Green (slot 4) with red (slot 5): one yellow potion.
            Pad("CANCEL", "DOWN", "DECISION_GAMEPAD", "DOWN", "DOWN", "DECISION_GAMEPAD", "DOWN", "RIGHT", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal(new[] { ItemName.イエローポーション, ItemName.未登録 }, data.m_ItemsInPossession.Skip(4).Take(2).Select(i => i.m_ItemName));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>An object of the area two metres before the player's eyes, tagged as the interact ray finds it.</summary>
        static T Before<T>(string name, string tag, params (string field, object value)[] fields) where T : Component
        {
            T component = null;
            Engine.Build(() =>
            {
                Collider body = Add<Collider>(name, ("m_Size", Vector3.one));
                body.tag = tag;
                body.transform.position = PlayerManager.instance.transform.position + new Vector3(0f, 0.8f, 2f);
                component = body.gameObject.AddComponent<T>();
                foreach (var (field, value) in fields) SerializedFields.Set(component, field, value);
            });
            return component;
        }

        /// <summary>An item box of the area before the player, opened with the interact key.</summary>
        static void OpenItemBox()
        {
            var box = Before<GameEventController>("ItemBox", "GameEvent");
            box.m_GameEventList.Add(new GameEventController.ItemBoxEvent { m_Lid = box.GetComponent<Collider>() });
            Run("Game/Interact", "wait 60");
        }

        static string Items(ItemVariableData[] slots) => string.Join(",", slots.Where(i => i.m_Number != 0).Select(i => i.m_ItemName + ":" + i.m_Number));

        [Fact]
        public void ItemBoxStoresPartOfAStackAndTheGunAndTakesTheGunOut()
        {
            GameData data = StartTrial();
            OpenItemBox();

            // The carried side: 20 of the 50 rounds (1 up 10, up 10, down 1), then the handgun.
            Pad("SLIDERRIGHT_GAMEPAD", "RIGHT", "DECISION_GAMEPAD", "UP", "UP", "LEFT", "DECISION_GAMEPAD");
            Pad("LEFT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal("ハンドガンの弾:20,ハンドガン:1", Items(data.m_ItemsInStorage));
            Assert.Equal(new[] { "Storage", "Possession", "20", "1", "30", "1", "3", "1" }, Screen().Skip(2));

            // The storage side: the handgun back, its magazine still loaded.
            Pad("SLIDERLEFT_GAMEPAD", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.Equal("ハンドガンの弾:20", Items(data.m_ItemsInStorage));
            Assert.Equal("ハンドガン:1,ハンドガンの弾:30,傘:1,手榴弾:3,グリーンポーション:1", Items(data.m_ItemsInPossession));
            Assert.Equal(6, data.m_ItemsInPossession[0].GetCurrentCapacity());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TakingOutOverTwoPartlyFullStacksMovesExactlyTheStoredCount()
        {
            GameData data = StartTrial();
            data.m_ItemsInPossession[1].m_Number = 45;
            data.m_ItemsInPossession[5].Register(ItemName.ハンドガンの弾, 44);
            data.m_ItemsInStorage[0].Register(ItemName.ハンドガンの弾, 10);
            OpenItemBox();

            // The 10 stored rounds: 5 fill the first stack, 5 go to the second.
            Pad("SLIDERLEFT_GAMEPAD", "DECISION_GAMEPAD", "UP", "DECISION_GAMEPAD");
            Assert.Equal(new[] { 50, 49 }, new[] { data.m_ItemsInPossession[1].m_Number, data.m_ItemsInPossession[5].m_Number });
            Assert.Equal("", Items(data.m_ItemsInStorage));
        }

        /// <summary>
        /// The prisoner (HangedMan) of the area, waiting at the given distance before the player,
        /// its torso tagged as shots find it.
        /// </summary>
        static HangedMan Prisoner(float distance)
        {
            HangedMan prisoner = null;
            Engine.Build(() =>
            {
                var body = new GameObject("HangedMan") { tag = "Enemy" };
                body.transform.position = PlayerManager.instance.transform.position + new Vector3(0f, 0f, distance);
                var torso = new GameObject("Torso") { tag = "Enemy_Body" };
                torso.transform.SetParent(body.transform, false);
                SerializedFields.Set(torso.AddComponent<Collider>(), "m_Size", new Vector3(1f, 3f, 1f));
                var weapon = new GameObject("Weapon").AddComponent<EnemyWeaponObject_Collider>();
                weapon.transform.SetParent(body.transform, false);
                weapon.m_WeaponName = EnemyWeaponName.鉈;
                weapon.m_Collider = weapon.gameObject.AddComponent<Collider>();
                weapon.m_Collider.isTrigger = true;
                var ear = body.AddComponent<EnemyEarSearchDerive_3>();
                var receiver = body.AddComponent<EnemyDamageReceiverDerive_HangedMan>();
                prisoner = body.AddComponent<HangedMan>();
                prisoner.m_EnemyName = EnemyName.死刑囚;
                prisoner.m_Agent = body.AddComponent<UnityEngine.AI.NavMeshAgent>();
                prisoner.m_Anim = body.AddComponent<Animator>();
                prisoner.m_DamageReceiver = receiver;
                receiver.m_Controller = prisoner;
                SerializedFields.Set(prisoner, "m_CurState", 1); // 待機
                SerializedFields.Set(prisoner, "m_Weapon", weapon);
                SerializedFields.Set(prisoner, "m_EarSearch", ear);
                // The area lists its enemies' receivers, and the player's weapons tell their ears of every shot.
                EnemyDamageReceiverContainer.instance.m_EnemyDamageReceiverArray = new EnemyDamageReceiverAbstract[] { receiver };
                PlayerWeaponManager.instance.m_EnemyEarArray = new EnemyEarSearchBase[] { ear };
            });
            Engine.Step(10);
            return prisoner;
        }

        [Fact]
        public void HandgunOnShortcutOneHitsAnEnemyRunsDryReloadsAndShortcutTwoTakesTheUmbrella()
        {
            GameData data = StartTrial();
            data.m_ShortcutKey[0] = data.m_ItemsInPossession[0];
            data.m_ShortcutKey[1] = data.m_ItemsInPossession[2];
            HangedMan prisoner = Prisoner(8f);
            int hp = prisoner.m_CurHP;

            // Key 1 holds the handgun; a shot hits the prisoner.
            Run("hold UI/MOUSEPOS 960 540 mouse", "Game/Shortcut1 keyboard", "Game/Attack mouse", "wait 30");
            Assert.Contains("5 / 6", Screen());
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");

            // Five more empty the magazine; the seventh pull fires nothing; reload takes one round from the 50.
            for (int i = 0; i < 6; i++) Run("Game/Attack mouse", "wait 30");
            Assert.Contains("0 / 6", Screen());
            Run("Game/Reload keyboard", "wait 120");
            Assert.Contains("6 / 6", Screen());
            Assert.Equal(44, data.m_ItemsInPossession[1].m_Number);

            // Key 2 puts the handgun away and takes the umbrella.
            Run("Game/Shortcut2 keyboard", "wait 30");
            Assert.Same(data.m_ItemsInPossession[2], data.m_CurWeapon);
            Assert.DoesNotContain("6 / 6", Screen());
        }
    }
}
