/// <summary>
/// Scene names the game can load; only MainMenu is listed.
/// </summary>
public enum Scenes
{
    MainMenu
}
