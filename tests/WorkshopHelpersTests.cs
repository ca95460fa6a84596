// Scene helpers that the built files offer: a sliding door that opens for whoever walks into it, with its sounds; the workshop's lift and VR set.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorkshopHelpersTests
    {
        // A sound group as the scene holds it: a holder with one AudioSource child a variant.
        private static Transform SoundGroup(string _name, Transform _parent)
        {
            GameObject group = new GameObject(_name);
            group.transform.SetParent(_parent);
            GameObject variant = new GameObject(_name + "1");
            variant.transform.SetParent(group.transform);
            variant.AddComponent<AudioSource>().clip = new AudioClip();
            return group.transform;
        }

        [Fact]
        public void SlidingDoorOpensForAWalkerAndCloses()
        {
            using Game game = new Game(false);
            GameObject sounds = new GameObject("Sounds");
            sounds.SetActive(false);
            SoundPlayer player = sounds.AddComponent<SoundPlayer>();
            player.m_slidingDoorOpenSound = SoundGroup("Open", sounds.transform);
            player.m_slidingDoorCloseSound = SoundGroup("Close", sounds.transform);
            player.m_slidingDoorHitSound = SoundGroup("Hit", sounds.transform);
            sounds.SetActive(true);
            GameObject doorObject = new GameObject("Door");
            AutomaticDoor door = doorObject.AddComponent<AutomaticDoor>();
            door.m_animator = doorObject.AddComponent<Animator>();
            int opened = 0, closed = 0;
            door.m_onOpened.AddListener(() => opened++);
            door.m_onClosed.AddListener(() => closed++);
            BoxCollider doorway = doorObject.AddComponent<BoxCollider>();
            doorway.isTrigger = true;
            doorway.size = new Vector3(2f, 3f, 2f);
            GameObject visitor = new GameObject("Visitor");
            visitor.AddComponent<CharacterController>();
            visitor.transform.position = new Vector3(10f, 0f, 0f);
            game.Do("wait 2");

            visitor.transform.position = new Vector3(0.5f, 0f, 0f);
            game.Do("wait 1s");
            Assert.Equal(1, opened);
            Assert.True(doorObject.GetComponentInChildren<AudioSource>().isPlaying);
            visitor.transform.position = new Vector3(0f, 0f, 10f);
            game.Do("wait 2s");

            Assert.Equal(1, closed);
            Assert.Contains(doorObject.GetComponentsInChildren<AudioSource>(), s => s.name.StartsWith("Hit1") && s.isPlaying);
        }

        [Fact]
        public void ElevatorTakesThePlayerToTheOtherFloorAndTheVRSetGoesOnAndOff()
        {
            using Game game = WorkshopTests.Start("PlayCareer", "Workshop_V2");
            WorkshopTests.ReadHints(game);
            Transform player = WorkshopController.Get().PlayerController.transform;

            game.Do("look Elevator", "press Action", "look", "wait 3s");
            Assert.Equal(Player.CommandRunner.Find("Elevator/Arrival").transform.position, player.position);
            game.Do("look Elevator Upstairs", "press Action", "look", "wait 3s");
            Assert.Equal(Player.CommandRunner.Find("Elevator Upstairs/Arrival").transform.position, player.position);
            Assert.True(PCBSInput.m_isInputEnabled);

            game.Do("look SelteviaVRGlasses", "wait 1", "press Action", "look", "wait 1");
            Assert.True(GameObject.Find("VRCanvas").activeInHierarchy && Camera.main == GameObject.Find("VRCamera").GetComponent<Camera>());
            game.Do("press Exit", "wait 1");
            Assert.Null(GameObject.Find("VRCanvas"));
            Assert.Equal(PCBS.GameState.WalkingState, GameController.Get().GetCurrentGameState());
        }
    }
}
