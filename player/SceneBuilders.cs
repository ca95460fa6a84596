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
            Engine.RegisterScene("Workshop", WorkshopScene.BuildV1);
            Engine.RegisterScene("Workshop_V2", WorkshopScene.BuildV2);
            EsportsScenes.Register();
            Engine.RegisterScene(HowToBuildScene.Name, HowToBuildScene.Build);
            ITSupportScenes.Register();
        }
    }
}
