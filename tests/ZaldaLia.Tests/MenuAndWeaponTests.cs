using System.Linq;
using UnityEngine;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Jobs 16, 17 and 21 from the start's game scene: the status menu, an item box and the
    /// weapons, with the area's content (an item box, an enemy) added as a scene holds it.
    /// </summary>
    public class MenuAndWeaponTests : GameTest
    {
        static ItemName[] Carried(GameData data, int count) => data.m_ItemsInPossession.Take(count).Select(i => i.m_ItemName).ToArray();

        [Fact]
        public void StatusMenuUsesAPotionCombinesAmmoEquipsRegistersAShortcutAndRearranges()
        {
            GameData data = StartTrialGame();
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
        public void ExaminingAnItemShowsItsModelTheStickTurnsItAndCancelPutsItAway()
        {
            GameData data = StartTrialGame();
            Run("Game/OpenStatusMenu");
            Transform models = Object.FindObjectOfType<ItemViewer>().GetComponentInChildren<Camera>().transform.GetChild(0);
            GameObject potion = models.Find(data.m_ItemsInPossession[4].m_ItemName.ToString()).gameObject;

            // The potion (slot 4), examine: its model shows and the held stick turns it.
            Pad("DOWN", "RIGHT", "DECISION_GAMEPAD", "DOWN", "DECISION_GAMEPAD");
            Assert.True(potion.activeSelf);
            Run("hold UI/RIGHT gamepad", "wait 50", "release UI/RIGHT gamepad");
            // About 100 degrees a second while held.
            Assert.InRange(models.localEulerAngles.y, 100f, 130f);

            // Cancel puts it away unturned, back in the item list.
            Pad("CANCEL");
            Assert.Equal((false, 0f), (potion.activeSelf, models.localEulerAngles.y));
            Assert.Equal(ModeManager.Mode.ステータス画面, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CombiningAStackWithItselfIsRefusedAndARecipeMakesItsResult()
        {
            GameData data = StartTrialGame();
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
            GameData data = StartTrialGame();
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
            GameData data = StartTrialGame();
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
                // The torso on the enemies' own layer, which the grenade's cover check leaves out.
                var torso = new GameObject("Torso") { tag = "Enemy_Body", layer = 9 };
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
                EnemyDamageReceiverContainer.instance.m_EnemyDamageReceiverArray =
                    (EnemyDamageReceiverContainer.instance.m_EnemyDamageReceiverArray ?? new EnemyDamageReceiverAbstract[0]).Append(receiver).ToArray();
                PlayerWeaponManager.instance.m_EnemyEarArray = (PlayerWeaponManager.instance.m_EnemyEarArray ?? new EnemyEarSearchBase[0]).Append(ear).ToArray();
            });
            Engine.Step(10);
            return prisoner;
        }

        [Fact]
        public void HandgunOnShortcutOneHitsAnEnemyRunsDryReloadsAndShortcutTwoTakesTheUmbrella()
        {
            GameData data = StartTrialGame();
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
    
        [Fact]
        public void GrenadeOnShortcutFourBlastsTheEnemyAndStillBlastsWhenKeyOneTakesTheHandgunInItsCoolTime()
        {
            GameData data = StartTrialGame();
            data.m_ItemsInPossession[3].m_Number = 6;
            data.m_ShortcutKey[0] = data.m_ItemsInPossession[0];
            data.m_ShortcutKey[3] = data.m_ItemsInPossession[3];
            HangedMan prisoner = Prisoner(6f);
            int hp = prisoner.m_CurHP;

            // Key 4 holds a grenade; one thrown blasts the prisoner 6 m away after its 3 s fuse.
            Run("Game/Shortcut4 keyboard");
            Assert.Contains("6", Screen());
            Run("Game/Attack mouse", "wait 60");
            Assert.Contains("5", Screen());
            Assert.Equal(hp, prisoner.m_CurHP);
            Run("wait 100");
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");

            // A throw, then key 1 within the one-second cool time: no grenade comes back into the hand
            // while the handgun is held; key 4 again in the cool time brings one grenade when it ends,
            // and the grenade in flight still blasts.
            hp = prisoner.m_CurHP;
            Run("Game/Attack mouse", "Game/Shortcut1 keyboard", "wait 10");
            Assert.Same(data.m_ItemsInPossession[0], data.m_CurWeapon);
            Assert.Empty(ThrowingController.instance.GetComponentsInChildren<ThrowingWeapon>());
            Run("Game/Shortcut4 keyboard", "wait 70");
            Assert.Single(ThrowingController.instance.GetComponentsInChildren<ThrowingWeapon>());
            Run("wait 120");
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void EachGunShootsItsOwnWayAsTheHudShows()
        {
            GameData data = StartTrialGame();
            data.m_ItemsInPossession[0] = new GunItemVariableData(ItemName.ライフル, 1);
            data.m_ItemsInPossession[2] = new GunItemVariableData(ItemName.ショットガン, 1);
            data.m_ItemsInPossession[4] = new GunItemVariableData(ItemName.サブマシンガン, 1);
            data.m_ItemsInPossession[5] = new GunItemVariableData(ItemName.マグナム, 1);
            data.m_ShortcutKey[2] = data.m_ItemsInPossession[2];
            data.m_ShortcutKey[3] = data.m_ItemsInPossession[4];
            HangedMan far = Prisoner(15f);
            int farHp = far.m_CurHP;

            // Key 3, the shotgun: one shell of three; its pellets reach 10 m, short of the prisoner.
            Run("hold UI/MOUSEPOS 960 540 mouse", "Game/Shortcut3 keyboard", "Game/Attack mouse", "wait 30");
            Assert.Contains("2 / 3", Screen());
            Assert.Equal(farHp, far.m_CurHP);

            // Key 4, the submachine gun: a held trigger fires, reaching 50 m.
            Run("Game/Shortcut4 keyboard", "hold Game/Attack mouse", "wait 30", "release Game/Attack mouse");
            Assert.Contains("29 / 30", Screen());
            Assert.True(far.m_CurHP < farHp, $"HP {far.m_CurHP} of {farHp}");
            farHp = far.m_CurHP;

            // The rifle on key 3: the view goes through its scope; the hold key lowers and raises it; zoom.
            data.m_ShortcutKey[2] = data.m_ItemsInPossession[0];
            data.m_ShortcutKey[3] = data.m_ItemsInPossession[5];
            HangedMan near = Prisoner(5f);
            int nearHp = near.m_CurHP;
            var scope = RifleScopeImage.instance.GetComponent<UnityEngine.UI.Image>();
            Run("Game/Shortcut3 keyboard");
            Assert.Equal(("6 / 6", true, "RifleScopeCamera"), (Screen().Last(), scope.enabled, Camera.main.name));
            Run("Game/HoldWeapon mouse");
            Assert.Equal((false, "Main Camera"), (scope.enabled, Camera.main.name));
            Assert.DoesNotContain("6 / 6", Screen());
            Run("Game/HoldWeapon mouse", "Game/Zoom mouse");
            Assert.Equal((true, 10f), (scope.enabled, Camera.main.fieldOfView));

            // Its shot passes through the near prisoner to the far one.
            Run("Game/Attack mouse", "wait 30");
            Assert.Contains("5 / 6", Screen());
            Assert.True(near.m_CurHP < nearHp && far.m_CurHP < farHp, $"HP {near.m_CurHP} of {nearHp}, {far.m_CurHP} of {farHp}");
            (nearHp, farHp) = (near.m_CurHP, far.m_CurHP);

            // The magnum on key 4: the scope put away unzoomed; its shot passes through both as well.
            Run("Game/Shortcut4 keyboard");
            Assert.Equal((false, "Main Camera"), (scope.enabled, Camera.main.name));
            Run("Game/Shortcut3 keyboard");
            Assert.Equal(60f, Camera.main.fieldOfView);
            Run("Game/Shortcut4 keyboard", "Game/Attack mouse", "wait 30");
            Assert.Contains("2 / 3", Screen());
            Assert.True(near.m_CurHP < nearHp && far.m_CurHP < farHp, $"HP {near.m_CurHP} of {nearHp}, {far.m_CurHP} of {farHp}");
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void ShotgunPelletsHitAnEnemyWithinTheirRange()
        {
            GameData data = StartTrialGame();
            data.m_ItemsInPossession[2] = new GunItemVariableData(ItemName.ショットガン, 1);
            data.m_ShortcutKey[2] = data.m_ItemsInPossession[2];
            HangedMan prisoner = Prisoner(5f);
            int hp = prisoner.m_CurHP;

            Run("hold UI/MOUSEPOS 960 540 mouse", "Game/Shortcut3 keyboard", "Game/Attack mouse", "wait 30");
            Assert.Contains("2 / 3", Screen());
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The submachine gun's own run-dry path (the held trigger plays the empty clip); its reload
        /// is the handgun's path (the same override calling GunController.Reload) and is here only
        /// to show the held trigger firing again out of the empty clip.
        /// </summary>
        [Fact]
        public void SubmachineGunRunDryFiresNothingMoreAndAfterAReloadTheHeldTriggerFiresAgain()
        {
            GameData data = StartTrialGame();
            var gun = new GunItemVariableData(ItemName.サブマシンガン, 1) { m_CurCap = 2 };
            data.m_ItemsInPossession[4] = gun;
            data.m_ItemsInPossession[5] = new ItemVariableData(ItemName.サブマシンガンの弾, 40);
            data.m_ShortcutKey[3] = gun;
            HangedMan prisoner = Prisoner(8f);

            // Two rounds, then the trigger held on over several empty clips fires nothing more.
            Run("hold UI/MOUSEPOS 960 540 mouse", "Game/Shortcut4 keyboard", "hold Game/Attack mouse", "wait 120");
            Assert.Contains("0 / 30", Screen());
            int hp = prisoner.m_CurHP;
            Run("wait 200");
            Assert.Contains("0 / 30", Screen());
            Assert.Equal(hp, prisoner.m_CurHP);

            // Reload takes 30 of the 40 rounds; the held trigger fires again; the save keeps both counts.
            Run("release Game/Attack mouse", "Game/Reload keyboard", "wait 10");
            Assert.Contains("30 / 30", Screen());
            Assert.Equal(10, data.m_ItemsInPossession[5].m_Number);
            Run("hold Game/Attack mouse", "wait 30", "release Game/Attack mouse");
            Assert.Contains("29 / 30", Screen());
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");
            DataManager.Save(DataManager.Data.ゲームデータ, 0);
            Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, 0));
            ItemVariableData[] saved = GManager.instance.m_GameData.m_ItemsInPossession;
            Assert.Equal((29, 10), (saved[4].GetCurrentCapacity(), saved[5].m_Number));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SubmachineGunFiresOncePerAttackClipWhileTheTriggerIsHeldAndStopsOnRelease()
        {
            GameData data = StartTrialGame();
            data.m_ItemsInPossession[4] = new GunItemVariableData(ItemName.サブマシンガン, 1);
            data.m_ShortcutKey[3] = data.m_ItemsInPossession[4];

            // Each one-second attack clip that ends back in the hold pose fires the next round.
            Run("hold UI/MOUSEPOS 960 0 mouse", "Game/Shortcut4 keyboard", "hold Game/Attack mouse", "wait 30");
            Assert.Contains("29 / 30", Screen());
            Run("wait 90");
            Assert.Contains("27 / 30", Screen());
            Run("release Game/Attack mouse", "wait 120");
            Assert.Contains("27 / 30", Screen());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MeleeSwingsAgainOnceTheLastSwingHasEnded()
        {
            GameData data = StartTrialGame();
            ItemVariableData umbrella = data.m_ItemsInPossession[2];
            ((ConsumableItemVariableData)umbrella).m_DurabilityValue = 20;
            data.m_ShortcutKey[1] = umbrella;
            HangedMan prisoner = Prisoner(2f);
            int hp = prisoner.m_CurHP;

            // Two swings a clip apart, no guard between: both hit, each wearing the umbrella by 5.
            Run("Game/Shortcut2 keyboard", "Game/Attack mouse", "wait 60");
            int afterOne = prisoner.m_CurHP;
            Run("Game/Attack mouse", "wait 30");
            Assert.True(afterOne < hp && prisoner.m_CurHP < afterOne, $"HP {hp}, {afterOne}, {prisoner.m_CurHP}");
            Assert.Equal(10, umbrella.GetDurabilityValue());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AGunshotSetsAnEnemyWithinHearingChasingAndLeavesOneOutOfRangeWaiting()
        {
            GameData data = StartTrialGame();
            data.m_ShortcutKey[0] = data.m_ItemsInPossession[0];
            HangedMan near = Prisoner(15f), far = Prisoner(25f);
            Vector3 nearAt = near.transform.position, farAt = far.transform.position;

            // A handgun shot into the floor: the prisoner 15 m away, within its 20 m, comes for the player.
            Run("hold UI/MOUSEPOS 960 0 mouse", "Game/Shortcut1 keyboard", "Game/Attack mouse", "wait 50");
            Assert.Contains("5 / 6", Screen());
            Assert.True(Vector3.Distance(near.transform.position, nearAt) > 0.5f, $"near prisoner at {near.transform.position}");
            Assert.Equal(farAt, far.transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MeleeSwingsWearTheUmbrellaUntilItBreaksAndGuardNeedsDurability()
        {
            GameData data = StartTrialGame();
            ItemVariableData umbrella = data.m_ItemsInPossession[2];
            ((ConsumableItemVariableData)umbrella).m_DurabilityValue = 10;
            data.m_ShortcutKey[1] = umbrella;
            HangedMan prisoner = Prisoner(2f);
            int hp = prisoner.m_CurHP;

            // Guarding, a swing is held back; released, it hits and wears the umbrella by 5.
            Run("Game/Shortcut2 keyboard", "hold Game/Guard keyboard", "Game/Attack mouse", "wait 30");
            Assert.Equal(hp, prisoner.m_CurHP);
            Run("release Game/Guard keyboard", "Game/Attack mouse", "wait 30");
            Assert.True(prisoner.m_CurHP < hp, $"HP {prisoner.m_CurHP} of {hp}");
            Assert.Equal(5, umbrella.GetDurabilityValue());

            // The next hit breaks it; a broken umbrella cannot guard.
            Run("Game/Guard keyboard", "Game/Attack mouse", "wait 30");
            Assert.Contains("Your melee weapon broke.", Screen());
            Run("wait 200", "hold Game/Guard keyboard");
            Assert.Contains("You cannot guard now.", Screen());
            Assert.False(PlayerManager.instance.Guard);
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void StatusMenuRaisesMaxHpCuresPoisonAndUsesAKeyOnItsLock()
        {
            GameData data = StartTrialGame();
            data.m_ItemsInPossession[3].Register(ItemName.交番1F備品保管室の鍵, 1);
            data.m_ItemsInPossession[4].Register(ItemName.パープルポーション, 1);
            data.m_ItemsInPossession[5].Register(ItemName.解毒剤, 1);
            data.m_Poison = true;
            // The storeroom's lock of the area, a metre before the player.
            Engine.Build(() =>
            {
                var door = new GameObject("StoreroomDoor");
                door.transform.position = PlayerManager.instance.transform.position + new Vector3(0f, 0f, 1f);
                UseKeyItem lockOfDoor = door.AddComponent<UseKeyItem>();
                lockOfDoor.m_ItemName = ItemName.交番1F備品保管室の鍵;
                lockOfDoor.m_Flag = Flag.交番1F備品保管室の鍵を開けた;
                KeyItemTargetContainer.instance.m_DataArray = new[] { new KeyItemTargetContainer.Data(door) };
            });
            Run("Game/OpenStatusMenu");

            // The purple potion (slot 4): max HP 100 up by 10.
            Pad("DOWN", "RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Run("wait 60");
            Assert.Contains("HP:100/110", Screen());

            // The antidote (slot 5): poison cured.
            Pad("RIGHT", "DECISION_GAMEPAD", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.False(data.m_Poison);

            // The key (slot 3): the lock opens and the key is used up.
            Pad("LEFT", "LEFT", "DECISION_GAMEPAD", "DECISION_GAMEPAD", "DECISION_GAMEPAD");
            Assert.True(BitCalculator.FlagCheck(Flag.交番1F備品保管室の鍵を開けた));
            Assert.Equal(new[] { "6/6", "50", "HP:100/110" }, Screen().SkipWhile(t => t != "6/6").Take(3));
            Assert.Equal(110, data.m_CurMaxHp);
            Assert.Empty(Engine.Errors);
        }
    }
}
