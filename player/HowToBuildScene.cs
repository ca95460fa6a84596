// The "how to build a PC" scene: a workshop in that mode, with the player, the workshop's panels (the inventory) and its pause menu.
using UnityEngine;
using static Player.SceneKit;

namespace Player
{
    public static class HowToBuildScene
    {
        public const string Name = "HowToBuildAPC_V2";

        public static void Build()
        {
            MainMenuScene.Persistent();
            Transform prefabs = Prefabs(null);
            Obj("GameController").AddComponent<GameController>().m_gameMode = GameMode.HOW_TO_BUILD_A_PC;
            MainMenuScene.Sounds();
            Transform canvas = Canvas("Canvas");
            MainMenuScene.SharedUI(canvas, prefabs);
            GameObject hub = Obj("WorkshopController");
            hub.AddComponent<SaveLoadSystem>();
            WorkshopController ctrl = hub.AddComponent<WorkshopController>();
            hub.AddComponent<CareerStatus>();
            WorkshopScene.PlayerRig(null);
            WorkshopScene.Panels(canvas, prefabs);
            WorkshopScene.Hud(canvas, prefabs, ctrl);
        }
    }
}
