/*
 * Names the two top-level game modes: the menu and active play.
 */
namespace ShortCircuit
{
    public enum GameState
    {
        Menu,
        Play
    }
}
