/*
 * Two enums with the same nine obstacle kinds in the same order.
 */
namespace ShortCircuit.Models.Objects
{
    public enum ObstacleType
    {
        Wall, Ceiling, Ground, Platform, Hazard, GameOver, Breakable, FireNozzle, Fire
    }

    public enum ObstacleType2
    {
        Wall, Ceiling, Ground, Platform, Hazard, GameOver, Breakable, FireNozzle, Fire
    }
}
