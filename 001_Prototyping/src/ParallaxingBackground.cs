/*
 * Scrolls a tiled backdrop downward. Eight half-size tiles in two columns and four rows cover the
 * range from -SizeY to SizeY. Each tile moves 2 pixels per Update, and a tile that passes below
 * SizeY jumps back to the top. setTextures must run before Update, because each tile's rectangle
 * rebuild reads its texture.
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
    public class ParallaxingBackground
    {
        private Color color;
        private int X = 0;
        private int Y = 0;
        private int SizeX = 0;
        private int SizeY = 0;
        public Background[] background = new Background[8];
        public ParallaxingBackground(int x, int y, int sizeX, int sizeY, Color color)
        {
            X = x;
            Y = y;
            SizeX = sizeX;
            SizeY = sizeY;
            this.color = color;
            for (int i = 0; i < 8; i++)
            {
                background[i] = new Background(0, 0, 0, 0, Color.White);
            }
            background[0].position.X = X;
            background[0].position.Y = Y;
            // Tile 0 takes the given x and y, while the rest use fixed offsets from the origin.
            // With x and y at 0, the rows sit at -SizeY, -SizeY/2, 0 and SizeY/2.
            background[1].position.X = SizeX / 2;
            background[1].position.Y = 0;
            background[2].position.X = 0;
            background[2].position.Y = SizeY / 2;
            background[3].position.X = SizeX / 2;
            background[3].position.Y = SizeY / 2;
            background[4].position.X = 0;
            background[4].position.Y = -SizeY;
            background[5].position.X = SizeX / 2;
            background[5].position.Y = -SizeY;
            background[6].position.X = 0;
            background[6].position.Y = -(SizeY / 2);
            background[7].position.X = SizeX / 2;
            background[7].position.Y = -(SizeY / 2);
            for (int i = 0; i < 8; i++)
            {
                // The halves use integer division: a SizeX of 1025 gives tiles 512 wide.
                background[i].size.X = SizeX / 2;
                background[i].size.Y = SizeY / 2;
            }
        }
        public void setTextures(Texture2D textureL)
        {
            for (int i = 0; i < 8; i++)
            {
                background[i].texture = textureL;
            }
        }
        public void Update()
        {
            for (int i = 0; i < 8; i++)
            {
                
                background[i].Update();
                background[i].position.Y += 2;
                if (background[i].position.Y > SizeY)
                {
                    // With SizeY 800 and rows at -800, -400, 0 and 400, after 201 calls the lowest
                    // tile reaches 802 and wraps to -798. The others then stand at -398, 2 and
                    // 402, so the 400 spacing holds.
                    background[i].position.Y = -SizeY + 2;
                }
            }
        }
        public void DrawBackground(SpriteBatch spriteBatch)
        {
            for(int i = 0; i < 8; i++)
                      {
            spriteBatch.Begin();
            spriteBatch.Draw(background[i].texture, background[i].rectangle, background[i].color);
            spriteBatch.End();
            }
        }
    }
}
