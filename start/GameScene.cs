/*
 * Builds the play scene's objects in a fixed order. World first makes the floor and the arrival
 * points. The player is placed on the first point, and CommonUi.Build takes all the points as
 * SceneManager's arrival list. Pools and registries follow, then the HUD and every menu under the
 * common canvas. Each menu builder follows one pattern: it lays out hidden panels and
 * "SelectTargets" parents whose child order is the order the controller and its gamepad grid
 * count. It then adds the controller, fills its private nested sections through
 * SerializedFields.Get and Set, and leaves it disabled until something opens it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ZaldaLia.Start.SceneKit;

namespace ZaldaLia.Start
{
    /// <summary>
    /// The game scene, one builder serving every play area's name: the common objects, a floor
    /// with arrival points, the player with the weapons it equips, the HUD, the in-game menus
    /// (status, pause, map, save, item box, shop), the screens scripted events open (choices,
    /// keypad, background, movie) and the scene-wide containers the player's code calls. The
    /// areas' own contents (rooms, enemies, items, events) are engine scenes that are not
    /// written, so the containers of those contents are empty.
    /// </summary>
    public static class GameScene
    {
        /// <summary>Where the player may arrive (SceneManager.m_InitPos, by the saved position number).</summary>
        const int ArrivalPoints = 8;

        /// <summary>Half the floor's width: the floor and the map span -HalfSize..HalfSize on x and z.</summary>
        const float HalfSize = 25f;

        /// <summary>Rows and columns of the fog tiles over the map.</summary>
        const int FogTiles = 4;

        /// <summary>The item box's slots (GameData.m_ItemsInStorage) and the save slots (DataManager's ten).</summary>
        const int StorageSlots = 50, SaveSlots = 10;

        /// <summary>The keypad's panels, in PasswordInputManager's order (a 4 x 3 grid).</summary>
        static readonly string[] s_Keys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "Clear", "0", "Enter" };

        public static void Build()
        {
            // World must run before both the player and CommonUi, because the array it returns
            // positions the player and also becomes SceneManager.m_InitPos.
            Transform[] arrivals = World();
            // The player starts before the SceneManager, which places it on arrival.
            Player(arrivals[0]);
            // Only the arrival points are passed, so the scene starts with an empty event list and
            // the default achievement (なし), granting none on load.
            CommonUi.Parts common = CommonUi.Build(arrivals);
            // Every HUD element, menu and event screen below is parented under this one canvas.
            Transform canvas = common.Canvas;

            // The containers are built before the HUD and menus but depend on none of them; each
            // is its own object, not under the canvas.
            Containers();
            // The HUD's controllers stay enabled; from here on every menu builder disables its
            // controller.
            Hud(canvas);
            StatusMenu(canvas);
            PauseMenu(canvas);
            MapMenu(canvas);
            SaveMenu(canvas);
            ItemBoxMenu(canvas);
            ShopMenus(canvas);
            EventScreens(canvas);
        }

        #region 床と到着地点

        /// <summary>A concrete floor and the arrival points spread over it, facing +z.</summary>
        static Transform[] World()
        {
            // A collider 50 x 1 x 50 (twice HalfSize on x and z), so its extent matches the
            // ±HalfSize corners MapWarFog maps onto the map image.
            Collider floor = Add<Collider>("Floor", null, ("m_Size", new Vector3(2f * HalfSize, 1f, 2f * HalfSize)));
            // Lowered by half its height of 1, so its top face lies at y = 0, where the arrival
            // points' height is measured from.
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            floor.tag = "Ground_Concrete";
            // A user layer of its own: rays find the floor, but the grenades' cover mask (the walls' Default layer) leaves it out.
            floor.gameObject.layer = 8;

            Transform parent = Obj("ArrivalPoints").transform;
            // One transform per saved position number, so valid numbers are 0 to ArrivalPoints - 1
            // (0..7).
            var points = new Transform[ArrivalPoints];
            for (int i = 0; i < ArrivalPoints; i++)
            {
                points[i] = Obj("ArrivalPoint" + i, parent).transform;
                // A 4 x 2 grid: x = 4·(i mod 4) − 6 gives −6, −2, 2, 6; z = 8·(i div 4) − 4 gives
                // −4 or 4. For example, i = 5 lands at (−2, 0.9, 4). The height 0.9 is half the
                // player's 1.8 controller height, so a controller centred on the point rests on
                // the floor top at y = 0.
                points[i].position = new Vector3(4f * (i % 4) - 6f, 0.9f, 8f * (i / 4) - 4f);
            }
            return points;
        }

        #endregion

        #region シーン共通のコンテナ

        /// <summary>
        /// The scene-wide pools and registries the player's weapons and items call: pools of
        /// casings, decals and blood particles, and the (here empty) registries of the area's
        /// enemies, explosive props, thrown enemy weapons, key-item targets and field items.
        /// </summary>
        static void Containers()
        {
            // A pool of ten spent casings, each kept inactive until the guns' discharge points use
            // one.
            Transform casings = Obj("EmptyCartridgeContainer").transform;
            var casingArray = new EmptyCartridge[10];
            for (int i = 0; i < casingArray.Length; i++)
            {
                GameObject casing = Obj("EmptyCartridge", casings, false);
                // Each casing gets its own audio source with a blank clip, and a kinematic
                // rigidbody so it stays still while it waits.
                AudioSource audio = Add<AudioSource>(casing, ("m_Clip", new AudioClip()));
                Rigidbody rb = Add<Rigidbody>(casing, ("m_IsKinematic", true));
                casingArray[i] = Add<EmptyCartridge>(casing, ("m_AudioSource", audio), ("m_Rb", rb));
            }
            // The container receives the array in creation order; it matches the children's order
            // under the same parent.
            Add<EmptyCartridgeContainer>(casings.gameObject, ("m_EmptyCartridgeArray", casingArray));

            // 弾痕・血痕(使われていない投影は無効)
            Transform projectors = Obj("ProjectorContainer").transform;
            // Builds ten projectors of one kind. The Projector component and its controller are
            // both disabled, so nothing is drawn until a hit turns one on.
            ProjectorController[] Projectors(string name)
            {
                var array = new ProjectorController[10];
                for (int i = 0; i < array.Length; i++)
                {
                    GameObject go = Obj(name, projectors);
                    Projector projector = go.AddComponent<Projector>();
                    projector.enabled = false;
                    array[i] = Add<ProjectorController>(go, ("m_Projector", projector));
                    array[i].enabled = false;
                }
                return array;
            }
            // Arguments run left to right, so the ten blood projectors are the container's first
            // ten children and the ten bullet projectors the next ten.
            Add<ProjectorContainer>(projectors.gameObject, ("m_Bloods", Projectors("BloodProjector")), ("m_Bullets", Projectors("BulletProjector")));

            // 血のパーティクル: 子1～3が各種類の置き場(Effect が終わった粒子を子の番号で戻す)
            Transform particles = Obj("ParticleSystemContainer").transform;
            // "Effects" must stay the first child, so the three pools created below become
            // children 1, 2 and 3 in the order Pool is called at the Add: splatter, spreading,
            // heavy bleed.
            Obj("Effects", particles);
            // Makes a named home under the container and five inactive particle systems in it, all
            // with the given duration: 1 second for the splatter and 3 for the two spreading
            // kinds.
            ParticleSystem[] Pool(string name, float duration)
            {
                Transform home = Obj(name, particles).transform;
                var array = new ParticleSystem[5];
                for (int i = 0; i < array.Length; i++)
                    array[i] = Add<ParticleSystem>(Obj(name, home, false), ("m_Duration", duration));
                return array;
            }
            Add<ParticleSystemContainer>(particles.gameObject,
                ("m_BloodSplatterArray", Pool("BloodSplatter", 1f)),
                ("m_SpreadingBloodArray", Pool("SpreadingBlood", 3f)),
                ("m_HeavyBleedArray", Pool("HeavyBleed", 3f)));

            // These registries get no fields and no children here; the scene's contents fill them.
            Add<EnemyDamageReceiverContainer>("EnemyDamageReceiverContainer");
            Add<ExplosionObjectContainer>("ExplosionObjectContainer");
            Add<EnemyThrowingWeaponContainer>("EnemyThrowingWeaponContainer");
            Add<KeyItemTargetContainer>("KeyItemTargetContainer");
            Add<ItemGetDataManager>("ItemGetDataManager");
            // Kept across scenes by its first copy; a later copy destroys itself.
            Add<EnemyAnimationHashContainer>("EnemyAnimationHashContainer");
        }

        #endregion

        #region HUD

        /// <summary>
        /// What stays on screen in play: the white dot, the trial's remaining time, the held
        /// weapon's icon and ammo, game messages, the karma gained from a kill, guide marks, the
        /// damage flash and the rifle scope.
        /// </summary>
        static void Hud(Transform canvas)
        {
            // A plain parent for all HUD pieces, so they are drawn with the canvas and never stand
            // alone.
            Transform hud = Obj("Hud", canvas).transform;

            // The only overlay created enabled at the centre; WhiteDotManager sits on the same
            // object as its image.
            Image dot = Overlay("WhiteDot", hud, new Vector2(960f, 540f), true);
            dot.gameObject.AddComponent<WhiteDotManager>();

            // 体験版の残り時間(1時間で終了してタイトルへ)
            TextMeshProUGUI time = Text("TrialTime", hud, new Vector2(1820f, 1040f));
            time.raycastTarget = false;
            // Hidden at the start and handed to TrialTimeCounter along with the release text,
            // which is also disabled.
            Image keyVisual = Overlay("KeyVisual", hud, new Vector2(960f, 540f), false);
            TextMeshProUGUI release = Text("Release", hud, new Vector2(960f, 700f));
            release.enabled = false;
            release.raycastTarget = false;
            // The looping time-limit sound lives on the HUD parent itself, not on the
            // TrialTimeCounter object it is handed to.
            AudioSource timeLimit = Add<AudioSource>(hud.gameObject, ("m_Clip", new AudioClip()), ("m_Loop", true));
            Add<TrialTimeCounter>("TrialTimeCounter", hud,
                ("m_TrialTimeText", time), ("m_KeyVisualImage", keyVisual), ("m_ReleaseText", release), ("m_AudioSource", timeLimit));

            // 武器の情報
            Image icon = Overlay("WeaponIcon", hud, new Vector2(1640f, 120f), false);
            // The ammo text sits 140 px right of the icon, on the same line at y = 120.
            TextMeshProUGUI capacity = Text("WeaponCapacity", hud, new Vector2(1780f, 120f));
            capacity.raycastTarget = false;
            GameObject durability = Obj("WeaponDurability", hud);
            durability.transform.position = new Vector2(1640f, 80f);
            Slider slider = durability.AddComponent<Slider>();
            // The fill image is a child of the durability slider's object and shares its position,
            // so moving the slider moves the fill.
            Image sliderImage = Overlay("WeaponDurabilityFill", durability.transform, new Vector2(1640f, 80f), false);
            Add<WeaponPropertyDisplay>("WeaponPropertyDisplay", hud,
                ("m_WeaponItemIconImage", icon), ("m_CapText", capacity), ("m_Slider", slider), ("m_SliderImage", sliderImage));

            // メッセージ
            Image messageBack = Overlay("MessageBack", hud, new Vector2(960f, 330f), false);
            // Text and backing image share (960, 330), so the text is drawn over its background.
            TextMeshProUGUI message = Text("Message", hud, new Vector2(960f, 330f));
            message.raycastTarget = false;
            Add<GameMessageManager>("GameMessageManager", hud,
                ("m_Image", messageBack), ("m_Text_Message", message), ("m_TextAssets_Message", PerLanguage("GameMessage.txt")));

            // The karma display is built by a public method, so the same layout can be made from
            // outside this class.
            KarmaGained(hud);

            // ガイドマーク(画面中央を原点とする親の中で動く)
            var markParent = new GameObject("GuideMarks", typeof(RectTransform));
            markParent.transform.SetParent(hud, false);
            markParent.transform.position = new Vector2(960f, 540f);
            // The mark starts at its parent's origin, the view's centre; GuideMarkDisplayManager
            // moves it inside that parent.
            var mark = new GameObject("GuideMark", typeof(RectTransform));
            mark.transform.SetParent(markParent.transform, false);
            Image markImage = mark.AddComponent<Image>();
            markImage.raycastTarget = false;
            // The item icon and its count sit 100 and 160 px right of centre, at y = 480.
            Image itemIcon = Overlay("GuideItemIcon", hud, new Vector2(1060f, 480f), false);
            TextMeshProUGUI itemNum = Text("GuideItemNumber", hud, new Vector2(1120f, 480f));
            itemNum.raycastTarget = false;
            Add<GuideMarkDisplayManager>("GuideMarkDisplayManager", hud,
                ("m_Rect_GuideMark", (RectTransform)mark.transform), ("m_Parent_GuideMark", (RectTransform)markParent.transform),
                ("m_Image_GuideMark", markImage), ("m_Image_ItemIcon", itemIcon), ("m_Text_ItemNum", itemNum));

            // 被弾時の画面効果
            Image damage = Overlay("DamageEffect", hud, new Vector2(960f, 540f), false);
            // Three blank sprites for the damage flash to cycle through, on the same image it is
            // handed.
            Add<PlayerDamageEffect>(damage.gameObject, ("m_Sprites", new[] { new Sprite(), new Sprite(), new Sprite() }), ("m_Image", damage));

            // ライフルのスコープ
            Image scope = Overlay("RifleScope", hud, new Vector2(960f, 540f), false);
            // The scope overlay is disabled; RifleScopeImage sits on that same object.
            scope.gameObject.AddComponent<RifleScopeImage>();
        }

        /// <summary>敵を倒して得た所持金 (MoneyGetDisplayAtEnemyDefeat on its text).</summary>
        public static void KarmaGained(Transform hud)
        {
            // The text sits near the top right, at (1780, 980), and the pointer passes through it.
            TextMeshProUGUI karma = Text("KarmaGained", hud, new Vector2(1780f, 980f));
            karma.raycastTarget = false;
            Add<MoneyGetDisplayAtEnemyDefeat>(karma.gameObject, ("m_Text", karma));
        }

        /// <summary>An image laid over the view that the pointer passes through.</summary>
        static Image Overlay(string name, Transform parent, Vector2 position, bool enabled)
        {
            // Creates the image through the shared Image helper and only switches off
            // raycastTarget, so pointer hits reach what lies beneath.
            Image image = Image(name, parent, position, enabled);
            image.raycastTarget = false;
            return image;
        }

        #endregion

        #region プレイヤー

        /// <summary>
        /// The player at the first arrival point: character controller, camera (tagged MainCamera)
        /// with the flashlight, the rifle scope's camera and the weapons, and the parts PlayerManager
        /// drives; the damage receiver and game over beside it.
        /// </summary>
        static void Player(Transform arrival)
        {
            // A root object tagged Player, so code that looks the player up by tag finds this
            // object.
            GameObject player = Obj("Player", null, true, "Player");
            // Uses the arrival point's rotation too, so the player faces +z like every arrival
            // point.
            player.transform.SetPositionAndRotation(arrival.position, arrival.rotation);
            // Only the height is set; with its centre at the object's origin, the 1.8 capsule
            // spans ±0.9 around the arrival point.
            CharacterController controller = Add<CharacterController>(player, ("m_Height", 1.8f));
            // Three separate audio sources: footsteps and landing without clips, and the heartbeat
            // with a blank looping clip for the damage receiver. Each is passed explicitly, so
            // their order on the object does not matter.
            AudioSource footsteps = player.AddComponent<AudioSource>();
            AudioSource landing = player.AddComponent<AudioSource>();
            AudioSource heartbeat = Add<AudioSource>(player, ("m_Clip", new AudioClip()), ("m_Loop", true));

            GameObject eye = Obj("Main Camera", player.transform, true, "MainCamera");
            // 0.8 above the player's centre, which puts the eye 1.7 above the floor at an arrival
            // point (0.9 + 0.8).
            eye.transform.localPosition = new Vector3(0f, 0.8f, 0f);
            Camera camera = eye.AddComponent<Camera>();
            AudioListener listener = eye.AddComponent<AudioListener>();

            // スコープ時に切り替わるカメラ(ライフルは Camera.main で狙うので同じタグ)
            GameObject scopeEye = Obj("RifleScopeCamera", eye.transform, true, "MainCamera");
            Camera scopeCamera = scopeEye.AddComponent<Camera>();
            scopeCamera.enabled = false;
            AudioListener scopeListener = scopeEye.AddComponent<AudioListener>();
            scopeListener.enabled = false;
            RifleScopeCamera rifleScope = player.AddComponent<RifleScopeCamera>();
            // m_Normal and m_RifleScope each get a camera and listener pair, the two pairs
            // RifleScopeCamera switches between.
            Set(SerializedFields.Get(rifleScope, "m_Normal"), ("m_Camera", camera), ("m_Listener", listener));
            Set(SerializedFields.Get(rifleScope, "m_RifleScope"), ("m_Camera", scopeCamera), ("m_Listener", scopeListener));

            // Parented to the eye, so the flashlight turns with the view.
            Light flashLight = Obj("FlashLight", eye.transform).AddComponent<Light>();

            // Built under the eye before PlayerManager, because the weapon section below needs the
            // finished array.
            WeaponController[] weapons = Weapons(eye.transform);

            // PlayerManager's public sections (m_Look, m_Move, m_FootStep) are filled directly,
            // and its private ones through SerializedFields.Get.
            PlayerManager manager = Add<PlayerManager>(player, ("m_CharacterController", controller));
            Set(manager.m_Look, ("m_PlayerObj", player.transform));
            Set(manager.m_Move, ("m_CharacterController", controller));
            // Two blank clips for each of the five ground kinds, made by Clips.
            Set(manager.m_FootStep,
                ("m_Concrete", Clips(2)), ("m_Sand", Clips(2)), ("m_Grass", Clips(2)), ("m_Flooring", Clips(2)), ("m_Water", Clips(2)),
                ("m_PlayerObj", player.transform), ("m_AudioSource", footsteps), ("m_CharacterController", controller));
            Set(SerializedFields.Get(manager, "m_Landing"), ("m_AudioSource", landing), ("m_LandingSound", new AudioClip()));
            Set(SerializedFields.Get(manager, "m_FlashLight"), ("m_Light", flashLight));
            Set(SerializedFields.Get(manager, "m_Weapon"), ("m_Weapons", weapons));

            // The damage receiver gets the looping heartbeat source; the game over gets the eye,
            // the transform it moves.
            Add<PlayerDamageReceiver>(player, ("m_AudioSource", heartbeat));
            Add<PlayerGameOver>(player, ("m_Camera", eye.transform));
        }

        /// <summary>
        /// Returns count new blank clips; count 2 gives a two-element array of separate clips.
        /// </summary>
        static AudioClip[] Clips(int count)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = new AudioClip();
            return clips;
        }

        /// <summary>
        /// The weapons PlayerWeaponManager equips, by its indices: 0 none, 1 handgun, 2 shotgun,
        /// 3 submachine gun, 4 rifle, 5 magnum, 6 umbrella, 7 survival knife, 8 iron pipe, 9 sword,
        /// 10 grenade. Each held weapon's model is its controller's parent, hidden until held; the
        /// grenades wait in the throwing hand's pool.
        /// </summary>
        static WeaponController[] Weapons(Transform eye)
        {
            // The hand sits 0.3 right, 0.3 down and 0.5 ahead of the eye, and every weapon's model
            // hangs under it.
            Transform hand = Obj("Weapons", eye).transform;
            hand.localPosition = new Vector3(0.3f, -0.3f, 0.5f);

            // Each held weapon is two objects: an inactive model under the hand and an active
            // controller child. The controller is live in the scene only while its model is shown.
            T Held<T>(string name) where T : WeaponController
            {
                GameObject model = Obj(name + "Model", hand, false);
                GameObject go = Obj(name, model.transform);
                // Its animator: a shot or swing ends back in the hold pose; the guard and the empty
                // gun's click stay until the weapon's code changes them.
                Add<Animator>(go, ("m_ExitTransitions", new[] { "Attack>Hold" }));
                // The controller component is added last, on the object that carries the animator.
                return go.AddComponent<T>();
            }

            // Adds a gun on Held's layout, with a discharge point 0.05 right and 0.05 up from the
            // controller for ejected casings.
            T Gun<T>(string name, ItemName gun, ItemName bullet) where T : GunController
            {
                T controller = Held<T>(name);
                Transform discharge = Obj("EmptyCartridgeDischargePos", controller.transform).transform;
                discharge.localPosition = new Vector3(0.05f, 0.05f, 0f);
                // The animator handed over is the one Held added; the mask ~0 takes every layer,
                // the floor's layer 8 included.
                return Set(controller, ("m_GunName", gun), ("m_BulletName", bullet),
                    ("m_Anim", controller.GetComponent<Animator>()), ("m_EmptyCartridgeDischargePos", discharge), ("m_LayerMask", (LayerMask)~0));
            }

            // 近接武器: 振りと構えは無音、命中音は刃物が斬る音、鈍器が殴る音
            MeleeController Melee(string name, SE hit)
            {
                // The melee controller object is built like a gun's, on Held's
                // model-and-controller layout.
                MeleeController controller = Held<MeleeController>(name);
                // The blade (its up axis, along which a swing finds its hit) points ahead.
                controller.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                // Only the hit sound depends on the weapon; the hold and swing sounds are both 無音.
                return Set(controller, ("m_Anim", controller.GetComponent<Animator>()),
                    ("m_HoldSE", SE.無音), ("m_AttackSE", SE.無音), ("m_HitSE", hit));
            }

            // 投擲: 手の位置で待つ手榴弾(子0が爆発の効果)
            GameObject throwing = Obj("Grenade", hand);
            // Three grenades, each inactive and kinematic until thrown.
            var grenades = new ThrowingWeapon[3];
            for (int i = 0; i < grenades.Length; i++)
            {
                GameObject grenade = Obj("GrenadeObject", throwing.transform, false);
                Add<Rigidbody>(grenade, ("m_IsKinematic", true));
                // The explosion is created as the grenade's first child, with its own sound, a 2
                // second particle system and ExplosionEffect.
                GameObject explosion = Obj("Explosion", grenade.transform);
                Add<AudioSource>(explosion, ("m_Clip", new AudioClip()));
                Add<ParticleSystem>(explosion, ("m_Duration", 2f));
                explosion.AddComponent<ExplosionEffect>();
                // The mask holds only the CustomLayer.Default bit, so the floor on layer 8 never
                // counts as cover for the blast.
                grenades[i] = Add<ThrowingWeapon>(grenade, ("m_LayerMask", (LayerMask)(1 << (int)CustomLayer.Default)));
            }
            // The pool goes to the controller on the "Grenade" object, which itself stays active
            // under the hand.
            ThrowingController thrower = Add<ThrowingController>(throwing, ("m_Weapons", grenades));
            // Enabled only for the cool time after a throw.
            thrower.enabled = false;

            // The array's order is the index order PlayerWeaponManager uses: 11 entries, 0 a bare
            // WeaponController on "Unarmed" and 10 the grenade controller. Inserting or reordering
            // an entry shifts every later index.
            return new WeaponController[]
            {
                Obj("Unarmed", hand).AddComponent<WeaponController>(),
                Gun<HandgunController>("Handgun", ItemName.ハンドガン, ItemName.ハンドガンの弾),
                Gun<ShotgunController>("Shotgun", ItemName.ショットガン, ItemName.ショットガンの弾),
                Gun<SubmachineGunController>("SubmachineGun", ItemName.サブマシンガン, ItemName.サブマシンガンの弾),
                Gun<RifleController>("Rifle", ItemName.ライフル, ItemName.ライフルの弾),
                Gun<MagnumController>("Magnum", ItemName.マグナム, ItemName.マグナムの弾),
                Melee("Umbrella", SE.殴られる),
                Melee("SurvivalKnife", SE.斬られる),
                Melee("IronPipe", SE.殴られる),
                Melee("Sword", SE.斬られる),
                thrower,
            };
        }

        #endregion

        #region メニュー共通

        /// <summary>A menu's screen, hidden until its menu opens it.</summary>
        static Transform Panel(string name, Transform parent) => Obj(name, parent, false).transform;

        /// <summary>A highlight image under the given screen, handed to its HighlightController.</summary>
        static HighlightController HighlightIn(Transform parent) => Set(new HighlightController(), ("m_Image", Highlight(parent)));

        /// <summary>Yes and No side by side (a one-row gamepad grid).</summary>
        static Transform YesNoRow(Transform parent, Vector2 at)
        {
            // Yes is child 0 and No child 1, 160 px to its right; both labels are translated.
            Transform targets = Obj("SelectTargets", parent).transform;
            Text("Yes", targets, at, "Yes", true);
            Text("No", targets, at + new Vector2(160f, 0f), "No", true);
            return targets;
        }

        /// <summary>Yes above No (a one-column gamepad grid).</summary>
        static Transform YesNoColumn(Transform parent, Vector2 at)
        {
            // Column lays out Yes and No downward from the given point, Yes first.
            Transform targets = Obj("SelectTargets", parent).transform;
            Column(targets, at, "Yes", "No");
            return targets;
        }

        /// <summary>Quantity buttons: lower by 10 and 1, the action, raise by 1 and 10.</summary>
        static Transform QuantityButtons(Transform parent, Vector2 at, string action)
        {
            // Five buttons 110 px apart. From (700, 200) they sit at 700, 810, 920, 1030 and 1140;
            // the middle one is the action, so the number text each menu puts at x = 920 stands
            // over it.
            Transform targets = Obj("SelectTargets", parent).transform;
            string[] names = { "-10", "-1", action, "+1", "+10" };
            for (int i = 0; i < names.Length; i++)
            {
                // Only the action label goes through translation; the four step labels are shown
                // as written.
                bool translated = i == 2;
                Text(names[i], targets, at + new Vector2(110f * i, 0f), names[i], translated);
            }
            return targets;
        }

        /// <summary>
        /// An item slot of the carried items (ItemSlot's layout): the icon, then the equipped mark,
        /// the shortcut mark, the number and the durability gauge.
        /// </summary>
        static void PossessionSlot(Transform parent, Vector2 at)
        {
            // The slot's own image is the selectable one; its children come in a fixed order:
            // Equipped 0, Shortcut 1, Number 2, Durability 3. The two marks start hidden.
            Transform slot = Image("ItemSlot", parent, at).transform;
            Overlay("Equipped", slot, at, false);
            Overlay("Shortcut", slot, at, false);
            Text("Number", slot, at).raycastTarget = false;
            Obj("Durability", slot).AddComponent<Slider>();
        }

        /// <summary>Carried-item slots in rows of three, row-major as the gamepad grids count them.</summary>
        static Transform PossessionSlots(Transform parent, Vector2 topLeft)
        {
            Transform slots = Obj("PossessionSlots", parent).transform;
            // One slot per GameData.m_MaxAvailableItemSlot, three per row, 130 px apart and 90 px
            // down per row. For example, i = 4 gives column 1, row 1, so topLeft + (130, −90).
            for (int i = 0; i < GameData.m_MaxAvailableItemSlot; i++)
                PossessionSlot(slots, topLeft + new Vector2(130f * (i % 3), -90f * (i / 3)));
            return slots;
        }

        #endregion

        #region ステータス画面

        static void StatusMenu(Transform canvas)
        {
            // Everything under this panel stays hidden while the controller is disabled.
            Transform menu = Panel("StatusMenu", canvas);
            // The slots' parent is the main section's selection parent, so slot order is selection
            // order.
            Transform slots = PossessionSlots(menu, new Vector2(240f, 900f));
            TextMeshProUGUI explanation = Text("ItemExplanation", menu, new Vector2(1300f, 300f));
            explanation.raycastTarget = false;

            // 体力・状態・所持金
            TextMeshProUGUI hp = Text("Hp", menu, new Vector2(1300f, 950f));
            hp.raycastTarget = false;
            Slider hpSlider = Obj("HpSlider", menu).AddComponent<Slider>();
            Image hpImage = Overlay("HpGauge", hpSlider.transform, new Vector2(1300f, 920f), true);
            Image condition = Overlay("Condition", menu, new Vector2(1300f, 890f), true);
            TextMeshProUGUI money = Text("Money", menu, new Vector2(1300f, 850f));
            money.raycastTarget = false;

            // アイテムの3Dモデル表示(表示先は画面の中、制御はシーン開始時から起きている所に置く)
            RawImage model = Obj("ItemModel", menu).AddComponent<RawImage>();
            model.transform.position = new Vector2(1300f, 600f);
            model.raycastTarget = false;
            // Its render texture is created here and handed over alongside the image.
            Add<ItemViewerRawImage>("ItemViewerRawImage", canvas, ("m_RawImage", model), ("m_RenderTexture", new RenderTexture()));
            // The viewer is a separate root object, not part of the UI.
            ItemViewer();

            // アクション選択(項目の番号は StatusMenuSelectTargetSetting の順)
            Transform action = Panel("ActionSelect", menu);
            Transform actions = Obj("SelectTargets", action).transform;
            // Eight actions, top to bottom, in StatusMenuStatusMenuSelectTargetSetting's
            // numbering: Use is 0 and Cancel is 7.
            Column(actions, new Vector2(700f, 900f), "Use", "Equip", "Unequip", "Investigate", "Combine", "Replace", "ShortcutKeyRegistration", "Cancel");

            Transform use = Panel("UseConfirm", menu);
            Text("Use?", use, new Vector2(700f, 540f), "Use?", true).raycastTarget = false;
            // The Yes/No column starts 40 px below the question.
            Transform useTargets = YesNoColumn(use, new Vector2(700f, 500f));

            Transform combine = Panel("CombineConfirm", menu);
            Text("Combine?", combine, new Vector2(700f, 540f), "Combine?", true).raycastTarget = false;
            Transform combineTargets = YesNoColumn(combine, new Vector2(700f, 500f));

            // This panel holds only two labels and has no selection targets of its own.
            Transform shortcut = Panel("ShortcutRegistration", menu);
            Text("ShortcutKeyRegistration", shortcut, new Vector2(700f, 540f), "ShortcutKeyRegistration", true).raycastTarget = false;
            Text("ShortcutKey", shortcut, new Vector2(700f, 500f), "ShortcutKey", true).raycastTarget = false;

            // The main panel goes to the controller itself; its nested sections are filled below.
            StatusMenuController status = Add<StatusMenuController>("StatusMenuController", canvas, ("m_Menu", menu.gameObject));
            // The main section selects among the possession slots and writes the item's
            // explanation text.
            Set(SerializedFields.Get(status, "m_Main"), ("m_SelectTargetsParent", slots), ("m_Text", explanation), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(status, "m_ActionSelect"), ("m_Menu", action.gameObject), ("m_SelectTargetsParent", actions), ("m_Highlight", HighlightIn(action)));
            Set(SerializedFields.Get(status, "m_UseConfirm"), ("m_Menu", use.gameObject), ("m_SelectTargetsParent", useTargets), ("m_Highlight", HighlightIn(use)));
            // The combine selection and the replace step each get only their own highlight image
            // under the main panel, with no panel or targets of their own.
            Set(SerializedFields.Get(status, "m_CombineSelect"), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(status, "m_CombineConfirm"), ("m_Menu", combine.gameObject), ("m_SelectTargetsParent", combineTargets), ("m_Highlight", HighlightIn(combine)));
            Set(SerializedFields.Get(status, "m_Replace"), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(status, "m_Shortcut"), ("m_Menu", shortcut.gameObject));
            // The HP gauge and condition sections are public fields, filled directly; the money
            // text is a field of the controller.
            Set(status.m_HpGauge, ("m_Text", hp), ("m_Slider", hpSlider), ("m_Image", hpImage));
            Set(status.m_HealthDisp, ("m_Image", condition));
            Set(status, ("m_MoneyText", money));
            // Closed until the status key opens it.
            status.enabled = false;
        }

        /// <summary>
        /// The camera and light that show the examined item's model: the camera's first child holds
        /// one model per item name, in the order of ItemName.
        /// </summary>
        static void ItemViewer()
        {
            // Placed 100 units below the origin, far under the floor's top at y = 0, so its models
            // are not among the play area's objects.
            GameObject viewer = Obj("ItemViewer");
            viewer.transform.position = new Vector3(0f, -100f, 0f);
            Camera camera = Obj("ItemViewerCamera", viewer.transform).AddComponent<Camera>();
            Transform models = Obj("Models", camera.transform).transform;
            // The models' parent sits 1 unit in front of the camera, where the examined model is
            // shown.
            models.localPosition = new Vector3(0f, 0f, 1f);
            // Enum.GetValues returns the values in ascending order, so the children follow the
            // enum's value order, one per name, each named by ToString.
            foreach (ItemName item in Enum.GetValues(typeof(ItemName)))
                Obj(item.ToString(), models);
            // The viewer's light is created on its own child of the viewer, not on the camera.
            Light light = Obj("ItemViewerLight", viewer.transform).AddComponent<Light>();
            Add<ItemViewer>(viewer, ("m_Camera", camera), ("m_Light", light));
        }

        #endregion

        #region ポーズ画面

        static void PauseMenu(Transform canvas)
        {
            // メイン(項目の番号は PauseMenu_Main.Event の順)
            Transform main = Panel("PauseMain", canvas);
            // The title is a label only; the selectable entries are under "SelectTargets".
            Text("Pause", main, new Vector2(960f, 980f), "Pause", true).raycastTarget = false;
            Transform entries = Obj("SelectTargets", main).transform;
            // Five entries, in the order PauseMenu_Main.Event numbers them: Restart 0 to Quit 4.
            Column(entries, new Vector2(960f, 860f), "Restart", "Setting", "HowToPlay", "ReturnToTitle", "Quit");
            // The three statistics texts stand in a column to the right of the entries, 40 px
            // apart.
            TextMeshProUGUI total = Text("TotalPlayTime", main, new Vector2(1500f, 860f));
            TextMeshProUGUI play = Text("PlayTime", main, new Vector2(1500f, 820f));
            TextMeshProUGUI kills = Text("EnemyDefeatCount", main, new Vector2(1500f, 780f));

            // 設定(言語はタイトルのみ)
            Transform setting = Panel("PauseSetting", canvas);
            Text("Setting", setting, new Vector2(960f, 1020f), "Setting", true).raycastTarget = false;
            // The rows start at (660, 960) and step down 50 px each.
            Transform rows = SettingRows(setting, new Vector2(660f, 960f));

            // 操作説明(1ページ目に17項目、3列)
            Transform howTo = Panel("PauseHowToPlay", canvas);
            // Returns both pages and sets controls to the first page's selection parent.
            GameObject[] pages = HowToPlayPages(howTo, out Transform controls);

            Transform toTitle = Panel("PauseReturnToTitle", canvas);
            Text("ReturnToTitle?", toTitle, new Vector2(960f, 600f), "ReturnToTitle?", true).raycastTarget = false;
            Text("AnyUnsavedDataWillBeLost", toTitle, new Vector2(960f, 560f), "AnyUnsavedDataWillBeLost", true).raycastTarget = false;
            // Yes at (880, 500) and No at (1040, 500), on either side of the centre.
            Transform toTitleTargets = YesNoRow(toTitle, new Vector2(880f, 500f));

            Transform quit = Panel("PauseQuit", canvas);
            Text("Quit?", quit, new Vector2(960f, 600f), "Quit?", true).raycastTarget = false;
            Transform quitTargets = YesNoRow(quit, new Vector2(880f, 500f));

            // This controller has no field of its own set; all its screens are nested sections.
            PauseMenuController pause = Add<PauseMenuController>("PauseMenuController", canvas);
            Set(SerializedFields.Get(pause, "m_Main"), ("m_Menu", main.gameObject), ("m_SelectTargetsParent", entries),
                ("m_TotalPlayTimeText", total), ("m_PlayTimeText", play), ("m_EnemyDefeatCountText", kills), ("m_Highlight", HighlightIn(main)));
            // The settings screen is a section nested in another section, both named m_Setting, so
            // it is fetched twice.
            Set(SerializedFields.Get(SerializedFields.Get(pause, "m_Setting"), "m_Setting"),
                ("m_Menu", setting.gameObject), ("m_SelectTargetsParent", rows), ("m_Highlight", HighlightIn(setting)));
            // The highlight goes on the first page, the one with selectable entries.
            Set(SerializedFields.Get(pause, "m_HowToPlay"), ("m_Menu", howTo.gameObject), ("m_PageArray", pages),
                ("m_SelectTargetParent", controls), ("m_Highlight", HighlightIn(pages[0].transform)));
            Set(SerializedFields.Get(pause, "m_ReturnToTitle"), ("m_Menu", toTitle.gameObject), ("m_SelectTargetsParent", toTitleTargets), ("m_Highlight", HighlightIn(toTitle)));
            Set(SerializedFields.Get(pause, "m_Quit"), ("m_Menu", quit.gameObject), ("m_SelectTargetsParent", quitTargets), ("m_Highlight", HighlightIn(quit)));
            // Closed until the pause key opens it.
            pause.enabled = false;
        }

        /// <summary>
        /// The rows of the settings screen, each a label named as SettingMenu and UiExplainer know
        /// it (the pause menu has no language row); a value row holds 0 lower, 1 raise and 2 the
        /// value: a text, or a slider over the setting's range (brightness and the gamepad's
        /// sensitivity go to 2).
        /// </summary>
        static Transform SettingRows(Transform parent, Vector2 top)
        {
            (string name, float slider)[] rows =
            {
                ("Resolution", 0f), ("FullScreen", 0f), ("Vsync", 0f), ("Brightness", 2f), ("BGM", 1f), ("SE", 1f),
                ("MovieVolume", 1f), ("Sensitivity(Mouse)", 1f), ("Sensitivity(Gamepad)", 2f), ("AmbientOcclusion", 0f),
                ("Bloom", 0f), ("VolumeFog", 0f), ("WhiteDot", 0f), ("GuideDisplay", 0f), ("Reset", -1f),
            };
            // Fifteen rows, each a label under one selection parent, so row order is selection
            // order.
            Transform targets = Obj("SelectTargets", parent).transform;
            for (int i = 0; i < rows.Length; i++)
            {
                var (name, slider) = rows[i];
                // Each row sits 50 px below the last; for example, Brightness (i = 3) sits at
                // (660, 810).
                Vector2 at = top + new Vector2(0f, -50f * i);
                // BGM and SE have no line of their own in the UI text; their labels stay as written.
                Transform row = Text(name, targets, at, name, name != "BGM" && name != "SE").transform;
                // Only Reset has a negative range, so it stays a bare label with no children.
                if (slider < 0f) continue;
                // The arrows sit 300 and 600 px right of the label; the value goes midway, at 450.
                Text("Lower", row, at + new Vector2(300f, 0f), "<");
                Text("Raise", row, at + new Vector2(600f, 0f), ">");
                // A range of 0 means a setting that shows a text value; any positive range gets a
                // slider instead.
                if (slider == 0f)
                {
                    Text("Value", row, at + new Vector2(450f, 0f));
                }
                else
                {
                    GameObject value = Obj("Value", row);
                    value.transform.position = at + new Vector2(450f, 0f);
                    // A new Slider's minimum is 0, so the range is 0 to 1 for volumes and mouse
                    // sensitivity, and 0 to 2 for brightness and gamepad sensitivity.
                    value.AddComponent<Slider>().maxValue = slider;
                }
            }
            return targets;
        }

        /// <summary>
        /// The how-to-play pages: the controls, whose 17 entries PauseMenu_HowToPlay walks in rows
        /// of three, and the conditions.
        /// </summary>
        static GameObject[] HowToPlayPages(Transform parent, out Transform controls)
        {
            // Both pages start inactive; the pause menu's how-to-play section shows them.
            GameObject first = Obj("ControlsPage", parent, false);
            Text("HowToPlayMenuTitle1", first.transform, new Vector2(960f, 980f), "HowToPlayMenuTitle1", true).raycastTarget = false;
            controls = Obj("SelectTargets", first.transform).transform;
            string[] names =
            {
                "Switch", "View", "PlayerMove", "Run", "Crouch", "QuickTurn", "FlashLight", "HoldWeapon", "Attack",
                "Reload", "Scope", "Guard", "ShortcutKey", "Action", "OpenStatusMenu", "OpenPauseMenu", "OpenMapMenu",
            };
            // Three columns 360 px apart and rows 60 px apart. For example, entry 16 (OpenMapMenu)
            // is at column 1, row 5, so (960, 580).
            for (int i = 0; i < names.Length; i++)
                Text(names[i], controls, new Vector2(600f + 360f * (i % 3), 880f - 60f * (i / 3)), names[i], true);

            GameObject second = Obj("ConditionsPage", parent, false);
            Text("HowToPlayMenuTitle2", second.transform, new Vector2(960f, 980f), "HowToPlayMenuTitle2", true).raycastTarget = false;
            // The conditions page has no selection targets; its four labels only describe.
            string[] conditions = { "NormalCondition", "PoisonCondition", "BleedCondition", "WeakenCondition" };
            for (int i = 0; i < conditions.Length; i++)
                Text(conditions[i], second.transform, new Vector2(960f, 880f - 60f * i), conditions[i], true).raycastTarget = false;

            // Page order is the order of m_PageArray: controls first, conditions second.
            return new[] { first, second };
        }

        #endregion

        #region マップ画面

        /// <summary>
        /// The map of the area being played (the Map of the scene's name), with fog tiles over it
        /// and the player's mark; MapWarFog lifts the fog where the player walks on the floor. An
        /// area without a map of its own has the map disabled.
        /// </summary>
        static void MapMenu(Transform canvas)
        {
            // Without GManager the default SceneName is used; the map is then chosen from that
            // default's name.
            SceneName scene = GManager.instance != null ? GManager.instance.m_GameData.m_CurScene : default;
            // The trial suffix is stripped, so a trial scene and its full counterpart parse to the
            // same Map value. When parsing fails, map keeps its default and hasMap is false, which
            // disables the map.
            bool hasMap = Enum.TryParse(scene.ToString().Replace("_体験版", ""), out Map map);

            Transform menu = Panel("MapMenu", canvas);
            Image mapImage = Overlay("Map", menu, new Vector2(960f, 540f), true);
            Transform fogParent = Obj("Fog", menu).transform;
            fogParent.position = new Vector2(960f, 540f);
            // Fog tiles are 100 px squares laid on a 4 x 4 grid.
            const float tile = 100f;
            var fog = new Image[FogTiles * FogTiles];
            for (int i = 0; i < fog.Length; i++)
            {
                fog[i] = Overlay("FogTile", fogParent, Vector2.zero, true);
                // Each tile is centred on (i mod 4 − 1.5, i div 4 − 1.5) times 100. So i = 0 sits
                // at (−150, −150) and i = 15 at (150, 150), and the tiles together cover −200..200
                // around the map's centre.
                fog[i].transform.localPosition = new Vector2(tile * (i % FogTiles - (FogTiles - 1) * 0.5f), tile * (i / FogTiles - (FogTiles - 1) * 0.5f));
            }
            // The player mark shares the fog's parent, so its local coordinates use the same
            // centre as the tiles.
            Image mark = Overlay("PlayerMark", fogParent, Vector2.zero, false);

            MapMenuController controller = Add<MapMenuController>("MapMenuController", canvas,
                ("m_Menu", menu.gameObject), ("m_MapImage", mapImage), ("m_FogArray", fog), ("m_PlayerMark", mark), ("m_Disabled", !hasMap));
            // Data is a non-public type nested in MapMenuController, so it is created through
            // reflection rather than with new.
            object data = Activator.CreateInstance(typeof(MapMenuController).GetNestedType("Data", System.Reflection.BindingFlags.NonPublic));
            Set(data, ("m_Map", map), ("m_Sprite", new Sprite()));
            // Holds one entry, for this area's map, with a blank sprite.
            Set(controller, ("m_DataArray", new[] { data }));
            // Closed until the map key opens it.
            controller.enabled = false;

            // Half the fog's span, 100 · 4 · 0.5 = 200 px. Mapping −25..25 on the floor onto
            // −200..200 on the map gives 8 px per world unit.
            float half = tile * FogTiles * 0.5f;
            // One entry at axis height 0, the floor's top; the 3D corners are the floor's edges
            // and the 2D corners the fog's.
            Add<MapWarFog>("MapWarFog", null,
                ("m_DataArray", new[] { new MapWarFog.Data { m_Map = map, m_AxisY = 0 } }),
                ("m_3D_LowerLeft", new Vector3(-HalfSize, 0f, -HalfSize)), ("m_3D_UpperRight", new Vector3(HalfSize, 0f, HalfSize)),
                ("m_2D_LowerLeft", new Vector2(-half, -half)), ("m_2D_UpperRight", new Vector2(half, half)));
        }

        #endregion

        #region セーブ画面

        static void SaveMenu(Transform canvas)
        {
            // The save list sits inside this panel, with the confirm panel nested in it.
            Transform menu = Panel("SaveMenu", canvas);
            Text("Save", menu, new Vector2(960f, 980f), "Save", true).raycastTarget = false;
            Transform slots = Obj("SelectTargets", menu).transform;
            // Ten slot texts 60 px apart, from y = 900 down to 360 for slot 9; they are not
            // translated.
            for (int i = 0; i < SaveSlots; i++)
                Text("SaveSlot" + i, slots, new Vector2(760f, 900f - 60f * i));

            // The confirmation sits inside the save panel, to the right of the list at x = 1400.
            Transform confirm = Panel("SaveConfirm", menu);
            Text("Save?", confirm, new Vector2(1400f, 600f), "Save?", true).raycastTarget = false;
            Transform confirmTargets = YesNoColumn(confirm, new Vector2(1400f, 560f));

            // The controller holds the outer panel; its select and confirm sections are filled
            // next.
            SaveMenuController save = Add<SaveMenuController>("SaveMenuController", canvas, ("m_Menu", menu.gameObject));
            Set(SerializedFields.Get(save, "m_Select"), ("m_SelectTargetParent", slots), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(save, "m_Confirm"), ("m_Menu", confirm.gameObject), ("m_SelectTargetParent", confirmTargets), ("m_Highlight", HighlightIn(confirm)));
            // Closed until a save point opens it.
            save.enabled = false;
        }

        #endregion

        #region アイテムボックス画面

        static void ItemBoxMenu(Transform canvas)
        {
            Transform menu = Panel("ItemBoxMenu", canvas);
            // The two labels are the item box's top-level highlight targets, index 0 storage and 1
            // possession.
            GameObject storageLabel = Text("Storage", menu, new Vector2(1200f, 1000f), "Storage", true).gameObject;
            GameObject possessionLabel = Text("Possession", menu, new Vector2(400f, 1000f), "Possession", true).gameObject;

            // 保管スロット(5列、子0が数、子1が耐久値)
            Transform storage = Obj("StorageSlots", menu).transform;
            // Fifty slots in five columns and ten rows, 110 px across and 80 px down. For example,
            // i = 49 lands at (1440, 220).
            for (int i = 0; i < StorageSlots; i++)
            {
                Vector2 at = new Vector2(1000f + 110f * (i % 5), 940f - 80f * (i / 5));
                Transform slot = Image("StorageSlot", storage, at).transform;
                Text("Number", slot, at).raycastTarget = false;
                Obj("Durability", slot).AddComponent<Slider>();
            }
            // The storage list's scrollbar goes to the storage selection section.
            Scrollbar scrollbar = Obj("Scrollbar", menu).AddComponent<Scrollbar>();

            // The carried-item slots reuse the status menu's layout, so their child order is the
            // same.
            Transform possession = PossessionSlots(menu, new Vector2(280f, 900f));

            // The take-out amount panel, hidden inside the box panel, with its quantity row and
            // current number.
            Transform takeOut = Panel("TakeOutVolume", menu);
            Transform takeOutTargets = QuantityButtons(takeOut, new Vector2(700f, 200f), "TakeOut");
            TextMeshProUGUI takeOutNumber = Text("TakeOutNumber", takeOut, new Vector2(920f, 250f));

            Transform store = Panel("StorageVolume", menu);
            Transform storeTargets = QuantityButtons(store, new Vector2(700f, 200f), "Storage");
            TextMeshProUGUI storeNumber = Text("StorageNumber", store, new Vector2(920f, 250f));

            // The box highlight moves between the two labels; the slot sections each get their own
            // highlight below.
            ItemBoxMenuController box = Add<ItemBoxMenuController>("ItemBoxMenuController", canvas,
                ("m_Menu", menu.gameObject), ("m_Highlight", HighlightIn(menu)), ("m_HighlightTargetArray", new[] { storageLabel, possessionLabel }));
            Set(SerializedFields.Get(box, "m_StorageSlotSelect"), ("m_StorageParent", storage), ("m_Scrollbar", scrollbar), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(box, "m_PossessionSlotSelect"), ("m_PossessionParent", possession), ("m_Highlight", HighlightIn(menu)));
            // The take-out section is fetched once and used twice: for its panel and targets, then
            // for its nested helper's number text.
            object takeOutVolume = SerializedFields.Get(box, "m_TakeOutVolume");
            Set(takeOutVolume, ("m_Menu", takeOut.gameObject), ("m_SelectTargetParent", takeOutTargets));
            Set(SerializedFields.Get(takeOutVolume, "m_Helper"), ("m_Text", takeOutNumber));
            // The storing section is filled the same way as the take-out one, with its own panel,
            // buttons and number.
            object storeVolume = SerializedFields.Get(box, "m_StorageVolume");
            Set(storeVolume, ("m_Menu", store.gameObject), ("m_SelectTargetParent", storeTargets));
            Set(SerializedFields.Get(storeVolume, "m_Helper"), ("m_Text", storeNumber));
            // Closed until an item box opens it.
            box.enabled = false;
        }

        #endregion

        #region ショップ

        /// <summary>
        /// The merchant's menus, shared by every merchant of the area (Merchant hands each its
        /// goods and rates when the shop opens): the shop select menu, buy, sell, upgrade, repair.
        /// </summary>
        static void ShopMenus(Transform canvas)
        {
            // ショップ選択(項目の番号は ShopSelectMenuController の順)
            Transform shop = Panel("ShopSelectMenu", canvas);
            // Four entries in ShopSelectMenuController's numbering: Purchase 0, Sell 1,
            // Reinforcement 2, Repair 3.
            Transform shopTargets = Obj("SelectTargets", shop).transform;
            Column(shopTargets, new Vector2(960f, 800f), "Purchase", "Sell", "Reinforcement", "Repair");
            TextMeshProUGUI shopMoney = Text("Money", shop, new Vector2(1500f, 1000f));
            // The controller is added and disabled in one expression, without being kept in a
            // variable.
            Add<ShopSelectMenuController>("ShopSelectMenuController", canvas,
                ("m_Menu", shop.gameObject), ("m_SelectTargetsParent", shopTargets), ("m_MoneyText", shopMoney), ("m_Highlight", HighlightIn(shop)))
                .enabled = false;

            // The four shop screens are separate canvas children; nothing here links them to the
            // select menu.
            PurchaseMenu(canvas);
            SellMenu(canvas);
            ReinforcementMenu(canvas);
            RepairMenu(canvas);
        }

        static void PurchaseMenu(Transform canvas)
        {
            Transform menu = Panel("PurchaseMenu", canvas);
            TextMeshProUGUI money = Text("Money", menu, new Vector2(1500f, 1000f));

            // 商品(4列、子が単価)
            Transform goods = Obj("SelectTargets", menu).transform;
            // Twenty goods in four columns and five rows, 150 px across and 90 px down. For
            // example, i = 19 is at (1150, 540).
            for (int i = 0; i < 20; i++)
            {
                Vector2 at = new Vector2(700f + 150f * (i % 4), 900f - 90f * (i / 4));
                // The price text is the goods image's only child.
                Text("Price", Image("Goods", goods, at).transform, at).raycastTarget = false;
            }
            Scrollbar scrollbar = Obj("Scrollbar", menu).AddComponent<Scrollbar>();
            TextMeshProUGUI explanation = Text("ItemExplanation", menu, new Vector2(960f, 380f));

            // The amount panel sits inside the purchase panel, with number and price side by side
            // above the buttons.
            Transform volume = Panel("PurchaseVolume", menu);
            Transform volumeTargets = QuantityButtons(volume, new Vector2(700f, 200f), "Purchase");
            TextMeshProUGUI number = Text("Number", volume, new Vector2(920f, 250f));
            TextMeshProUGUI price = Text("Price", volume, new Vector2(1100f, 250f));

            // 所持品(子0が数)
            Transform carried = Obj("PossessionSlots", menu).transform;
            // A compact copy of the carried slots, three per row, 100 px across and 80 px down,
            // each holding only its count.
            for (int i = 0; i < GameData.m_MaxAvailableItemSlot; i++)
            {
                Vector2 at = new Vector2(150f + 100f * (i % 3), 900f - 80f * (i / 3));
                Text("Number", Image("ItemSlot", carried, at).transform, at).raycastTarget = false;
            }

            PurchaseMenuController purchase = Add<PurchaseMenuController>("PurchaseMenuController", canvas, ("m_Menu", menu.gameObject), ("m_MoneyText", money));
            Set(SerializedFields.Get(purchase, "m_Select"), ("m_SelectTargetParent", goods), ("m_Scrollbar", scrollbar),
                ("m_Highlight", HighlightIn(menu)), ("m_Text_ItemExplain", explanation));
            // The trading section holds another section also named m_TradingVolume, which owns the
            // number and price texts.
            object trading = SerializedFields.Get(purchase, "m_TradingVolume");
            Set(trading, ("m_Menu", volume.gameObject), ("m_SelectTargetParent", volumeTargets));
            Set(SerializedFields.Get(trading, "m_TradingVolume"), ("m_NumberText", number), ("m_PriceText", price));
            Set(SerializedFields.Get(purchase, "m_ItemSlotDisplay"), ("m_ItemSlotParent", carried));
            purchase.enabled = false;
        }

        static void SellMenu(Transform canvas)
        {
            Transform menu = Panel("SellMenu", canvas);
            TextMeshProUGUI money = Text("Money", menu, new Vector2(1500f, 1000f));

            // 所持品(5列、子0が数、子1が単価)
            Transform targets = Obj("SelectTargets", menu).transform;
            // One selectable slot per carried item, five per row, 180 px across and 120 px down.
            for (int i = 0; i < GameData.m_MaxAvailableItemSlot; i++)
            {
                Vector2 at = new Vector2(500f + 180f * (i % 5), 850f - 120f * (i / 5));
                Transform target = Image("SellItem", targets, at).transform;
                Text("Number", target, at).raycastTarget = false;
                // The unit price sits 35 px below the count, as the slot's second child.
                Text("UnitPrice", target, at + new Vector2(0f, -35f)).raycastTarget = false;
            }

            Transform volume = Panel("SellVolume", menu);
            Transform volumeTargets = QuantityButtons(volume, new Vector2(700f, 200f), "Sell");
            TextMeshProUGUI number = Text("Number", volume, new Vector2(920f, 250f));
            TextMeshProUGUI price = Text("Price", volume, new Vector2(1100f, 250f));

            // The controller gets the sell panel and money text; its select and trading sections
            // are filled next.
            SellMenuController sell = Add<SellMenuController>("SellMenuController", canvas, ("m_Menu", menu.gameObject), ("m_MoneyText", money));
            Set(SerializedFields.Get(sell, "m_Select"), ("m_SelectTargetParent", targets), ("m_Highlight", HighlightIn(menu)));
            object trading = SerializedFields.Get(sell, "m_TradingVolume");
            Set(trading, ("m_Menu", volume.gameObject), ("m_SelectTargetParent", volumeTargets));
            Set(SerializedFields.Get(trading, "m_TradingVolume"), ("m_NumberText", number), ("m_PriceText", price));
            sell.enabled = false;
        }

        static void ReinforcementMenu(Transform canvas)
        {
            Transform menu = Panel("ReinforcementMenu", canvas);
            TextMeshProUGUI money = Text("Money", menu, new Vector2(1500f, 1000f));

            // 銃の切替(子0が前、子1が次)
            Image gunImage = Overlay("Gun", menu, new Vector2(960f, 900f), true);
            TextMeshProUGUI gunName = Text("GunName", menu, new Vector2(960f, 950f));
            Transform gunTargets = Obj("GunSelect", menu).transform;
            // The previous arrow is child 0 and the next arrow child 1 of the gun selection
            // parent.
            Text("<", gunTargets, new Vector2(760f, 900f), "<");
            Text(">", gunTargets, new Vector2(1160f, 900f), ">");

            // 性能(攻撃力、連射速度、射程距離、クリティカル率、最大装弾数; 各5段階と費用)
            Transform parameters = Obj("SelectTargets", menu).transform;
            Transform costs = Obj("Costs", menu).transform;
            var levels = new Transform[5];
            // For each of the five stats the loop adds one selectable image, one "Levels" parent
            // with five marks and one cost text, all on the same line.
            for (int p = 0; p < 5; p++)
            {
                Vector2 at = new Vector2(600f, 780f - 70f * p);
                // The names are indexed by p, so p = 0..4 are Atk, Spd, Ran, Cri, Cap; the same
                // order picks levels[p] in the section below.
                Image(new[] { "Atk", "Spd", "Ran", "Cri", "Cap" }[p], parameters, at);
                levels[p] = Obj("Levels", menu).transform;
                // Level marks sit 150 px past the stat and 60 px apart. For example, for p = 2 the
                // line is at y = 640, the marks at x = 750..990 and the cost at x = 1200.
                for (int lv = 0; lv < 5; lv++)
                    Overlay("Level", levels[p], at + new Vector2(150f + 60f * lv, 0f), true);
                Text("Cost", costs, at + new Vector2(600f, 0f)).raycastTarget = false;
            }

            Transform confirm = Panel("ReinforcementConfirm", menu);
            Text("Reinforcement?", confirm, new Vector2(960f, 400f), "Reinforcement?", true).raycastTarget = false;
            Transform confirmTargets = YesNoRow(confirm, new Vector2(880f, 340f));

            // The controller is given its panel and money text; the gun, parameter and confirm
            // sections follow.
            ReinforcementMenuController reinforcement = Add<ReinforcementMenuController>("ReinforcementMenuController", canvas,
                ("m_Menu", menu.gameObject), ("m_MoneyText", money));
            Set(SerializedFields.Get(reinforcement, "m_Gun"), ("m_GunImage", gunImage),
                ("m_GunSprites", new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() }),
                ("m_GunText", gunName), ("m_SelectTargetParent", gunTargets));
            Set(SerializedFields.Get(reinforcement, "m_Parameter"), ("m_SelectTargetParent", parameters),
                ("m_AtkParamsParent", levels[0]), ("m_SpdParamsParent", levels[1]), ("m_RanParamsParent", levels[2]),
                ("m_CriParamsParent", levels[3]), ("m_CapParamsParent", levels[4]), ("m_CostTextParent", costs), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(reinforcement, "m_Confirm"), ("m_Menu", confirm.gameObject), ("m_SelectTargetParent", confirmTargets), ("m_Highlight", HighlightIn(confirm)));
            reinforcement.enabled = false;
        }

        static void RepairMenu(Transform canvas)
        {
            Transform menu = Panel("RepairMenu", canvas);
            TextMeshProUGUI money = Text("Money", menu, new Vector2(1500f, 1000f));

            // 修理対象(選択対象と、その表示: 子0がアイコン、子1が耐久値、子2が費用)
            Transform targets = Obj("SelectTargets", menu).transform;
            // Two parallel lists: child i of targets and child i of data describe the same item.
            Transform data = Obj("RepairTargets", menu).transform;
            for (int i = 0; i < GameData.m_MaxAvailableItemSlot; i++)
            {
                // One entry per carried-item slot, 55 px apart downward from y = 950.
                Vector2 at = new Vector2(760f, 950f - 55f * i);
                Image("RepairTarget", targets, at);
                Transform shown = Obj("RepairData", data).transform;
                // Inside each data entry the order is icon 0, durability 1, cost 2, as the section
                // reads them.
                Overlay("Icon", shown, at + new Vector2(-200f, 0f), true);
                Obj("Durability", shown).AddComponent<Slider>();
                Text("Cost", shown, at).raycastTarget = false;
            }
            // The scrollbar goes to the select section with both lists.
            Scrollbar scrollbar = Obj("Scrollbar", menu).AddComponent<Scrollbar>();

            // The confirm panel sits inside the repair panel, to the right of the list.
            Transform confirm = Panel("RepairConfirm", menu);
            Text("Repair?", confirm, new Vector2(1300f, 400f), "Repair?", true).raycastTarget = false;
            Transform confirmTargets = YesNoRow(confirm, new Vector2(1220f, 340f));

            // The repair controller holds the panel and the money text; the select section gets
            // both lists.
            RepairMenuController repair = Add<RepairMenuController>("RepairMenuController", canvas, ("m_Menu", menu.gameObject), ("m_MoneyText", money));
            Set(SerializedFields.Get(repair, "m_Select"), ("m_DataParent", data), ("m_SelectTargetParent", targets),
                ("m_Scrollbar", scrollbar), ("m_Highlight", HighlightIn(menu)));
            Set(SerializedFields.Get(repair, "m_Confirm"), ("m_Menu", confirm.gameObject), ("m_SelectTargetsParent", confirmTargets), ("m_Highlight", HighlightIn(confirm)));
            repair.enabled = false;
        }

        #endregion

        #region イベントの画面

        /// <summary>
        /// The screens GameEventController's events open: the choices (SelectionMenuController),
        /// the keypad (PasswordInputManager), the background (BackgroundController) and the movie
        /// (MovieManager).
        /// </summary>
        static void EventScreens(Transform canvas)
        {
            // 選択肢(上から順、ボタンの画像をマウスで選ぶ)
            Transform choices = Panel("SelectionMenu", canvas);
            // Four choices, top to bottom, 80 px apart from y = 640.
            var selections = new SelectionMenuController.Selection[4];
            for (int i = 0; i < selections.Length; i++)
            {
                Vector2 at = new Vector2(960f, 640f - 80f * i);
                Image button = Image("Selection", choices, at);
                TextMeshProUGUI label = Text("Label", button.transform, at);
                label.raycastTarget = false;
                // Selection is a public nested type, so each entry is built directly with its
                // button object, image and label.
                selections[i] = new SelectionMenuController.Selection { m_SelectionObj = button.gameObject, m_Image = button, m_Text = label };
            }
            // Added and disabled in one expression, like the other event screens.
            Add<SelectionMenuController>("SelectionMenuController", canvas, ("m_Menu", choices.gameObject), ("m_Selections", selections)).enabled = false;

            // パスワード入力(4行3列)
            Transform keypad = Panel("PasswordInput", canvas);
            // Twelve keys in s_Keys order, three per row.
            Transform keys = Obj("SelectTargets", keypad).transform;
            for (int i = 0; i < s_Keys.Length; i++)
                Text(s_Keys[i], keys, new Vector2(860f + 100f * (i % 3), 700f - 100f * (i / 3)), s_Keys[i]);
            // The entered digits show above the keypad at y = 820.
            TextMeshProUGUI entered = Text("Password", keypad, new Vector2(960f, 820f));
            entered.raycastTarget = false;
            // The keypad's controller holds the panel, key parent, entered text and its highlight,
            // and starts disabled.
            Add<PasswordInputManager>("PasswordInputManager", canvas,
                ("m_Menu", keypad.gameObject), ("m_SelectTargetParent", keys), ("m_Text", entered), ("m_Highlight", HighlightIn(keypad)))
                .enabled = false;

            // The image itself is enabled, but its object starts inactive; BackgroundController
            // turns it on.
            GameObject background = Overlay("Background", canvas, new Vector2(960f, 540f), true).gameObject;
            background.SetActive(false);
            // Unlike the other event screens, this controller is left enabled.
            Add<BackgroundController>("BackgroundController", canvas, ("m_Background", background));

            // The movie canvas gets no clip; the returned canvas is not kept here.
            BootScene.Movie(canvas);
        }

        #endregion
    }
}
