/*
 * Option lists for the start menu and the pause menu.
 */
namespace ShortCircuit.Models
{
    public enum StartMenu
    {
        NewGame, LevelSelect, Quit
    }
    public enum PauseMenu
    {
        Resume, MainMenu, Quit
    }
}
