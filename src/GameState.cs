/// <summary>
/// Names the game's menus and its play, pause and win phases.
/// </summary>
public enum GameState
{
    MainMenu,
    PlayMenu,
    DailyMenu,
    Game,
    Pause,
    WinMenu,
    ChartsMenu,
    SettingsMenu,
    HelpMenu
}
