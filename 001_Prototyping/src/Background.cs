/*
 * A fixed-size GameObject that takes its position, size and tint in the constructor and builds its
 * draw rectangle from them at once, so it can be drawn before any Update call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Prototyping
{
    public class Background: GameObject
    {
        public Background(int x, int y, int sizeX, int sizeY, Color color)
        {
            position.X = x;
            position.Y = y;
            size.X = sizeX;
            size.Y = sizeY;
            this.color = color;
            rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
        }
    }
}
