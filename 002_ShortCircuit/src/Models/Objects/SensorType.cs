/*
 * Names the kinds of sensor, with NONE as the zero default.
 */
namespace ShortCircuit.Models.Objects
{
    public enum SensorType
    {
        NONE, BOOST, SHOOT, SLIDE, TELEPORT, GRAPPLE, EXIT, ENTRY, SAVE, CAMERA_ADJUST, SWAP, CHECKPOINT, SNAPSHOT, 
        IMAGE, DUPLICATE
    }
}
