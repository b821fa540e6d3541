/*
 * Names the states the menu logic can be in, from start to exit.
 */
namespace ShortCircuit.Models
{
    public enum MenuState
    {
        Start, LevelSelect, WorldSelect, Transition, Pause, Play, Exit, Snapshot, MysteryImage
    }
}
