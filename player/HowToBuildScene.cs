// The "how to build a PC" scene, as much of it as the code asks for: the game controller in that mode, a camera and the shared UI.
using UnityEngine;
using static Player.SceneKit;

namespace Player
{
    public static class HowToBuildScene
    {
        public const string Name = "HowToBuildAPC_V2";

        public static void Build()
        {
            Obj("GameController").AddComponent<GameController>().m_gameMode = GameMode.HOW_TO_BUILD_A_PC;
            Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            MainMenuScene.SharedUI(Canvas("Canvas"), Prefabs(null));
        }
    }
}
