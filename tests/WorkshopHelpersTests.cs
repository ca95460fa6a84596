// Scene helpers that the built files offer: a sliding door that opens for whoever walks into it, with its sounds; the workshop's lift and VR set.
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Both tests start a career in Workshop_V2 and move the player with input commands.
    /// </summary>
    public class WorkshopHelpersTests
    {
        [Fact]
        public void SlidingDoorOpensForAWalkerAndCloses()
        {
            using Game game = WorkshopTests.Start("PlayCareer", "Workshop_V2");
            GameObject door = GameObject.Find("SlidingDoor");
            // Holding MoveY walks the player into the door, and within a second its open sound is
            // playing.
            game.Do("hold MoveY", "wait 1s");
            Assert.Contains(door.GetComponentsInChildren<AudioSource>(), s => s.name.StartsWith("m_slidingDoorOpenSound") && s.isPlaying);
            // Walking on, then stopping and waiting, lets the door close, which ends with its hit
            // sound.
            game.Do("wait 2s", "release MoveY", "wait 2s");

            Assert.Contains(door.GetComponentsInChildren<AudioSource>(), s => s.name.StartsWith("m_slidingDoorHitSound") && s.isPlaying);
        }

        [Fact]
        public void ElevatorTakesThePlayerToTheOtherFloorAndTheVRSetGoesOnAndOff()
        {
            using Game game = WorkshopTests.Start("PlayCareer", "Workshop_V2");
            WorkshopTests.ReadHints(game);
            Transform player = WorkshopController.Get().PlayerController.transform;

            // Three seconds after using the lift, the player stands on that lift's Arrival point.
            game.Do("look Elevator", "press Action", "look", "wait 3s");
            Assert.Equal(Player.CommandRunner.Find("Elevator/Arrival").transform.position, player.position);
            game.Do("look Elevator Upstairs", "press Action", "look", "wait 3s");
            Assert.Equal(Player.CommandRunner.Find("Elevator Upstairs/Arrival").transform.position, player.position);
            // After both rides, input is on again.
            Assert.True(PCBSInput.m_isInputEnabled);

            game.Do("look SelteviaVRGlasses", "wait 1", "press Action", "look", "wait 1");
            // Using the glasses turns on the VR canvas and makes the VR camera the main one.
            Assert.True(GameObject.Find("VRCanvas").activeInHierarchy && Camera.main == GameObject.Find("VRCamera").GetComponent<Camera>());
            game.Do("press Exit", "wait 1");
            // Exit takes the set off: the canvas is gone and the walking state is back.
            Assert.Null(GameObject.Find("VRCanvas"));
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
        }
    }
}
