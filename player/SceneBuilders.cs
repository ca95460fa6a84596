// The scenes the game loads, each built as its scene file would hold it (no scene files exist).
using UnityStandIn;

namespace Player
{
    public static class SceneBuilders
    {
        public const string MainMenu = "MainMenu";

        public static void RegisterAll()
        {
            Engine.RegisterScene(MainMenu, MainMenuScene.Build);
            Engine.RegisterScene(HowToBuildScene.Name, HowToBuildScene.Build);
        }
    }
}
