/*
 * Sends the interact input at objects placed in the player's line of sight and checks the results:
 * a backpack that widens the bag, a door refused while locked, a door two enemies reach, an ammo
 * box that can only be partly taken, and a drawer. Most tests start a trial game, add objects with
 * Engine.Build, and then drive scripted input through Run, where "wait n" passes n frames.
 * DoorLeaf gives each door a leaf offset from its pivot so that it crosses the line of sight.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaLia.Start;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Job 14: a backpack, a locked door and a drawer placed in the running game scene, and an ammo box in the town, in the player's line of sight.</summary>
    public class InteractTests : GameTest
    {
        // The player stands at the first arrival point (x -6, z -4), looking along +z at eye height 1.7.

        [Fact]
        public void BackpackAddsTwoSlotsAndALockedDoorOpensOnlyOnceUnlocked()
        {
            StartTrialGame();
            // The slot count is read before the backpack is taken, so exactly two more can be
            // expected.
            int slots = GManager.instance.m_GameData.m_AvailableItemSlotNum;
            BackpackObject backpack = null;
            Rotation180DegreesDoorController door = null;
            FurnitureLocked lockedBy = null;
            Engine.Build(() =>
            {
                backpack = Add<BackpackObject>("Backpack");
                // At z -2.5 the backpack is 1.5 m ahead on the line of sight, nearer than the
                // door, so the first interact reaches it.
                backpack.transform.position = new Vector3(-6f, 1.7f, -2.5f);
                backpack.gameObject.AddComponent<Collider>();

                // Hinged at x -6.5, one metre wide across the way, three metres ahead.
                var obj = new GameObject("Door") { tag = "Furniture" };
                obj.transform.position = new Vector3(-6.5f, 1f, -1f);
                DoorLeaf(obj);
                lockedBy = obj.AddComponent<FurnitureLocked>();
                door = obj.AddComponent<Rotation180DegreesDoorController>();
                // The door is tied to the FurnitureLocked through m_Locked, and interacting is
                // refused while that lock holds.
                SerializedFields.Set(door, "m_Locked", lockedBy);
            });
            Quaternion closed = door.transform.rotation;

            Run("Game/Interact keyboard");
            Assert.Equal(slots + 2, GManager.instance.m_GameData.m_AvailableItemSlotNum);
            Assert.False(backpack.gameObject.activeSelf);

            // The 200-frame wait lets the pickup finish, so the next interact reaches the door
            // behind where the backpack was.
            Run("wait 200", "Game/Interact keyboard", "wait 50");
            Assert.Contains("It is locked.", Screen());
            Assert.Equal(closed, door.transform.rotation);

            // A key unlocks it.
            lockedBy.Unlock(false);
            // Once unlocked, the same input must swing the door a full 90 degrees.
            Run("wait 200", "Game/Interact keyboard", "wait 50");
            Assert.Equal(90f, Quaternion.Angle(closed, door.transform.rotation), 0);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADoorASecondEnemyReachesWhileItSwingsStillOpensFully()
        {
            Rotation180DegreesDoorController door = null;
            EnemyDoorOpener Enemy(string name)
            {
                var body = new GameObject(name) { tag = "Enemy" };
                body.AddComponent<Rigidbody>();
                body.transform.position = new Vector3(-6f, 1f, -2f);
                return body.AddComponent<EnemyDoorOpener>();
            }
            EnemyDoorOpener first = null, second = null;
            Engine.Build(() =>
            {
                var obj = new GameObject("Door") { tag = "Furniture" };
                obj.transform.position = new Vector3(-6.5f, 1f, -1f);
                DoorLeaf(obj);
                door = obj.AddComponent<Rotation180DegreesDoorController>();
                Add<EnemyTargetDoorContainer>("EnemyTargetDoorContainer").m_Controllers = new FurnitureController[] { door };
                first = Enemy("Enemy1");
                second = Enemy("Enemy2");
            });
            // Two frames let the door start before its closed rotation is recorded.
            Engine.Step(2);
            Quaternion closed = door.transform.rotation;

            // The enemies reach the door through a direct OnTriggerEnter; the second arrives ten
            // frames in, mid-swing, and the door must still end 90 degrees from closed.
            Send(first, "OnTriggerEnter", door.GetComponent<Collider>());
            Engine.Step(10);
            Send(second, "OnTriggerEnter", door.GetComponent<Collider>());
            Engine.Step(75);
            Assert.Equal(90f, Quaternion.Angle(closed, door.transform.rotation), 0);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The collider is 1 m wide, 2 m tall and 0.1 m thick, centred 0.5 m along x, so a door at
        /// x -6.5 covers x -6.5 to -5.5 and blocks the line at x -6.
        /// </summary>
        static void DoorLeaf(GameObject obj)
        {
            MeshCollider collider = obj.AddComponent<MeshCollider>();
            SerializedFields.Set(collider, "m_Center", new Vector3(0.5f, 0f, 0f));
            SerializedFields.Set(collider, "m_Size", new Vector3(1f, 2f, 0.1f));
        }

        [Fact]
        public void AnAmmoBoxPartlyTakenWithTheBagNearlyFullHoldsTheRestWhenTheAreaIsEnteredAgain()
        {
            GameData data = StartTrialGame();
            // Room for 5 more rounds, and no empty slot.
            data.m_ItemsInPossession[1].m_Number = 45;
            // Every empty slot (item name 0) gets a potion, so the leftover rounds cannot go into
            // a fresh slot.
            foreach (ItemVariableData slot in data.m_ItemsInPossession.Where(i => i.m_ItemName == 0)) slot.Register(ItemName.グリーンポーション, 1);
            // The town holds a box of 15 rounds before its first arrival point, listed in the area's item record.
            ItemObject box = null;
            Engine.RegisterScene("Town", () =>
            {
                GameScene.Build();
                box = Add<ItemObject>("AmmoBox", ("m_ItemName", ItemName.ハンドガンの弾), ("m_Number", 15));
                box.transform.position = new Vector3(-6f, 1.7f, -2f);
                box.gameObject.AddComponent<Collider>();
                // The box is listed in the area's ItemGetDataManager so its remaining count can be
                // restored when the area is entered again.
                Object.FindObjectOfType<ItemGetDataManager>().m_ItemObjects = new[] { box };
            });
            void EnterTown()
            {
                SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(SceneName.市街地, 0, false, true));
                // 200 frames let the load coroutine finish before any input is sent.
                Run("wait 200");
            }

            EnterTown();
            Run("Game/Interact keyboard");
            Assert.Equal((50, 10), (data.m_ItemsInPossession[1].m_Number, box.m_Number));

            EnterTown();
            // The rebuilt scene creates the box with 15 again, so the expected 10 shows the area's
            // record taking effect.
            Assert.Equal((true, 10), (box.gameObject.activeSelf, box.m_Number));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DrawerSlidesOutTowardsThePlayerAndBackIn()
        {
            StartTrialGame();
            DrawerController drawer = null;
            Engine.Build(() =>
            {
                var obj = new GameObject("Drawer") { tag = "Furniture" };
                obj.transform.position = new Vector3(-6f, 1.7f, -2f);
                // The collider centre sits 0.3 m towards the player; the drawer is expected to
                // slide 0.2 m that way, from z -2 to -2.2, and back on the second interact.
                SerializedFields.Set(obj.AddComponent<MeshCollider>(), "m_Center", new Vector3(0f, 0f, -0.3f));
                drawer = obj.AddComponent<DrawerController>();
            });
            // One frame lets the drawer start before the first interact.
            Run("wait 1");

            Run("Game/Interact keyboard", "wait 60");
            Assert.Equal(-2.2f, drawer.transform.position.z, 2);
            Run("Game/Interact keyboard", "wait 60");
            Assert.Equal(-2f, drawer.transform.position.z, 2);
            Assert.Empty(Engine.Errors);
        }
    }
}
