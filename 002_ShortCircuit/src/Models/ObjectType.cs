/*
 * Tags kinds of level objects. NONE is the zero default, and Enemy and Laser set ENEMY and LASER.
 */
namespace ShortCircuit.Models
{
    public enum ObjectType
    {
        NONE, TILE, HAZARD, PLAYER, ENEMY, BOOST, SHOOT, SLIDE, TELEPORT, EXIT, SAVE, CAMERA_ADJUST, 
        SWAP, DUPLICATE, LASER, CHIP, SNAPSHOT, ENTRY
    }
}
