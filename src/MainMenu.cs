/// <summary>
/// Where the main menu opens after a round. Static, so it outlives the scene load; MainMenuNew
/// reads it once and sets it back to None.
/// </summary>
public static class MainMenu
{
    public enum JumpMenu
    {
        None,
        NextMission,
        RestartMission
    }

    public static JumpMenu jumpMenu = JumpMenu.None;
}
