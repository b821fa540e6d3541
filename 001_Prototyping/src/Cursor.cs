/*
 * A sprite that follows the mouse. Each Update rebuilds its rectangle first and only then takes
 * the new size and pointer position, so the rectangle trails the pointer by one frame.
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
    public class Cursor: GameObject
    {
        public Cursor(int posX, int posY, float scale, Color color)
        {
            position = new Vector2(posX, posY);
            this.color = color;
            this.scale = scale;
        }
        public void Update(MouseState mState)
        {
            Update();
            // Needs a texture set before the first call.
            size.X = texture.Width * scale;
            size.Y = texture.Height * scale;
            position.X = mState.X;
            position.Y = mState.Y;
        }
    }
}
