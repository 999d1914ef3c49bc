/*
 * Builds small scenes of elevators and doors inside Engine.Build. It drives them by calling their
 * handlers or by sending trigger messages by name, then steps the engine. It checks door
 * positions, rotations and open flags, the game mode and where the player ends up. Every door
 * comes from one helper that gives it the same 1 m by 2 m box offset to +x, so each expected slide
 * distance and swing side can be read off against that shape. The elevator's floor data type is
 * not public, so its entries are made and filled by reflection.
 */
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 26: the elevator called and ridden, automatic doors, and doors that enemies push open.</summary>
    public class ElevatorAndDoorTests : GameTest
    {
        /// <summary>A door panel whose collider body lies to +x of its pivot, as the scene's door meshes do.</summary>
        static T Door<T>(string name, Vector3 pos, Transform parent = null) where T : Component
        {
            var door = new GameObject(name) { tag = "Furniture" };
            // When no parent is given the door stays at the root, so the local position set next
            // is its world position.
            door.transform.SetParent(parent, false);
            door.transform.localPosition = pos;
            MeshCollider collider = door.AddComponent<MeshCollider>();
            // The box spans local x 0 to 1 and y 0 to 2 and is 0.1 thick, so a door placed at x
            // -0.5 covers x -0.5 to 0.5.
            SerializedFields.Set(collider, "m_Center", new Vector3(0.5f, 1f, 0f));
            SerializedFields.Set(collider, "m_Size", new Vector3(1f, 2f, 0.1f));
            return door.AddComponent<T>();
        }

        [Fact]
        public void CalledElevatorOpensItsDoorsAndCarriesThePlayerToTheOtherFloor()
        {
            PlayerManager player = null;
            Transform car = null;
            ElevatorController call = null, ride = null;
            ElevatorDoorController groundOut = null, groundIn = null, upperIn = null;
            Engine.Build(() =>
            {
                EventTests.EventManagers();
                player = Player();
                // The car waits at the ground floor 3 m ahead; the upper floor is 10 m up.
                car = new GameObject("Car").transform;
                car.position = new Vector3(0f, 0f, 3f);
                // Parented with its local values kept, so the floor rides with the car.
                Add<Collider>("CarFloor", ("m_Size", new Vector3(2f, 0.2f, 2f))).transform.SetParent(car, false);
                var ground = new GameObject("Ground").transform;
                ground.position = car.position;
                var upper = new GameObject("Upper").transform;
                upper.position = new Vector3(0f, 10f, 3f);
                // Outside doors stand at z 1.8 and inside doors at 1.9, each set 0.5 to -x so its
                // 1 m panel is centred on x 0.
                groundOut = Door<ElevatorDoorController>("GroundOut", new Vector3(-0.5f, 0f, 1.8f));
                groundIn = Door<ElevatorDoorController>("GroundIn", new Vector3(-0.5f, 0f, 1.9f));
                var upperOut = Door<ElevatorDoorController>("UpperOut", new Vector3(-0.5f, 10f, 1.8f));
                upperIn = Door<ElevatorDoorController>("UpperIn", new Vector3(-0.5f, 10f, 1.9f));
                // The Data type is nested and non-public, so each floor entry is created by
                // reflection; Set returns the object it filled, which lets the three fields be
                // chained.
                object Floor(Transform pos, ElevatorDoorController outside, ElevatorDoorController inside) => SerializedFields.Set(
                    SerializedFields.Set(SerializedFields.Set(System.Activator.CreateInstance(typeof(ElevatorController).GetNestedType("Data", System.Reflection.BindingFlags.NonPublic)),
                    "m_Pos", pos), "m_OutsideDoors", new[] { outside }), "m_InsideDoors", new[] { inside });
                // The array is created with Data as its element type so that it can be stored in
                // the field; entry 0 is the ground floor and entry 1 the upper floor.
                var data = System.Array.CreateInstance(typeof(ElevatorController).GetNestedType("Data", System.Reflection.BindingFlags.NonPublic), 2);
                data.SetValue(Floor(ground, groundOut, groundIn), 0);
                data.SetValue(Floor(upper, upperOut, upperIn), 1);
                call = Add<ElevatorController>("CallButton", ("m_DataArray", data), ("m_ElevatorCar", car), ("m_Button", 0));
                ride = Add<ElevatorController>("FloorButton", ("m_DataArray", data), ("m_ElevatorCar", car), ("m_Button", 1));
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);
            Vector3 closed = groundOut.transform.position;

            call.Execute();
            Engine.Step(60);
            Assert.True(groundOut.m_Opened && groundIn.m_Opened);
            // A 1 m slide, the width of the panel's box, checked to two decimals.
            Assert.Equal(1f, Vector3.Distance(closed, groundOut.transform.position), 2);

            // The player walks in and presses the floor button.
            player.ForceMove(new Vector3(0f, 1f, 3f));
            Engine.Step(5);
            ride.Execute();
            Engine.Step(10);
            Assert.Equal(ModeManager.Mode.エレベーター移動, ModeManager.m_CurMode);
            Engine.Step(200);

            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Equal(10f, car.position.y, 3);
            Assert.Equal(11f, player.transform.position.y, 1); // standing on the car floor (0.1 m) at the upper floor
            // The ground inside door is shut as soon as the ride ends, and the upper inside door
            // opens only during the 60 steps after.
            Assert.False(groundIn.m_Opened);
            Engine.Step(60);
            Assert.True(upperIn.m_Opened);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ElevatorDoorOfATurnedHallOpensAwayFromTheShaftAndClosesBackWhenThePlayerLeaves()
        {
            PlayerManager player = null;
            ElevatorDoorController door = null;
            Engine.Build(() =>
            {
                Managers();
                player = Player();
                // The hall is turned a quarter about the vertical, so the door's body lies to -z of its pivot.
                var hall = new GameObject("Hall").transform;
                // A quarter turn about y maps local +x to world -z, so the panel reaches from its
                // pivot at z 3 back to z 2.
                hall.SetPositionAndRotation(new Vector3(2f, 0f, 3f), Quaternion.Euler(0f, 90f, 0f));
                door = Door<ElevatorDoorController>("Door", Vector3.zero, hall);
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);
            Vector3 closed = door.transform.position;

            door.Handler();
            Engine.Step(60);
            // The door must end 1 m to +z of its closed spot, on the side away from its body.
            Assert.Equal(0f, Vector3.Distance(closed + Vector3.forward, door.transform.position), 2);

            // The player walks away: the door closes by itself, and a press meanwhile does not send it back.
            player.ForceMove(new Vector3(0f, 0.9f, -6f));
            Engine.Step(10);
            door.Handler();
            Engine.Step(60);
            Assert.Equal(0f, Vector3.Distance(closed, door.transform.position), 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AutoDoorSlidesOpenForThePlayerAndClosesBehind()
        {
            SlideDoorController door = null;
            AutoDoorController sensor = null;
            PlayerManager player = null;
            Engine.Build(() =>
            {
                Managers();
                player = Player();
                door = Door<SlideDoorController>("Door", new Vector3(-0.5f, 0f, 3f));
                sensor = Add<AutoDoorController>("Sensor", ("m_Doors", new[] { door }));
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);
            Vector3 closed = door.transform.position;

            // The sensor's trigger callbacks are called by name, with the player's
            // CharacterController as the entering collider.
            TestPaths.Send(sensor, "OnTriggerEnter", player.GetComponent<CharacterController>());
            Engine.Step(60);
            // A slide of 1.1 m, a little more than the 1 m panel.
            Assert.Equal(1.1f, Vector3.Distance(closed, door.transform.position), 2);

            TestPaths.Send(sensor, "OnTriggerExit", player.GetComponent<CharacterController>());
            Engine.Step(60);
            Assert.Equal(closed, door.transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EnemyPushesItsDoorOpenAwayFromItselfAndItSwingsBack()
        {
            EnemyOnlyDoor door = null;
            EnemyDoorOpener enemy = null;
            Engine.Build(() =>
            {
                Managers();
                door = Door<EnemyOnlyDoor>("Door", new Vector3(0f, 0f, 3f));
                Add<EnemyTargetDoorContainer>("EnemyTargetDoorContainer").m_Controllers = new FurnitureController[] { door };
                var body = new GameObject("Enemy") { tag = "Enemy" };
                body.AddComponent<Rigidbody>();
                // The enemy stands at z 2, 1 m on the -z side of the door at z 3, and 0.5 to +x,
                // opposite the middle of the panel.
                body.transform.position = new Vector3(0.5f, 0f, 2f);
                enemy = body.AddComponent<EnemyDoorOpener>();
            });
            Engine.Step(2);
            Quaternion shut = door.transform.rotation;

            // The opener's trigger callback is called with the door's collider, as if the enemy
            // had walked into it.
            TestPaths.Send(enemy, "OnTriggerEnter", door.GetComponent<Collider>());
            Engine.Step(50);
            Assert.Equal(90f, Quaternion.Angle(shut, door.transform.rotation), 0);
            // The door swings away from the enemy: its free end moves to +z.
            Assert.True(door.GetComponent<Collider>().bounds.center.z > 3.3f);

            Engine.Step(60);
            // 60 steps later the door must be back at the rotation it had when shut.
            Assert.Equal(0f, Quaternion.Angle(shut, door.transform.rotation), 0);
            Assert.Empty(Engine.Errors);
        }
    }
}
