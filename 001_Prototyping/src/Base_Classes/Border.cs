/*
 * A GameObject subclass whose constructor sets nothing beyond the base defaults.
 */
namespace Prototyping.Base_Classes
{
    public class Border: GameObject
    {
        public Border()
        {
           
        }
    }
}
