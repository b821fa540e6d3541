/*
 * Owns twenty enemies, all built inactive at the origin with scale .6, speed 1, health 10 and a
 * timer reset to (0, 4, .5). The game sets their textures and bullet bodies once, then updates and
 * draws every ship each frame. asteroidsBehavior is what brings ten of them into play.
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

using FarseerPhysics.Dynamics;

namespace Prototyping
{
    public class EnemyManager
    {
        public Enemy[] randomShips = new Enemy[20];
        public EnemyManager()
        {
            for(int i = 0; i < 20; i++)
            {
                randomShips[i] = new Enemy(0, 0, .6f, 1, 10, Color.White);
                // With shootNumber left at 2, a ship fires when this timer's count reaches 2 and
                // rearms when the count returns to 0.
                randomShips[i].setTimer(0, 4, .5f);
                randomShips[i].exists = false;
            }
        }
        /// <summary>
        /// Must run before the first UpdateEnemies, because Enemy.Update reads texture size even
        /// for inactive ships, and a ship's bullets spawn from the outlines traced here.
        /// </summary>
        public void setTexturesAndSFX(Texture2D enemyTexture, Texture2D bulletTexture, SoundEffect sE, World world)
        {
            for (int i = 0; i < 20; i++)
            {
                randomShips[i].setTexture(enemyTexture);
                for (int k = 0; k < 10; k++)
                {
                    // The texture is set before setupAsPhysicsObj, which traces the bullet outline
                    // from this texture's pixels.
                    randomShips[i].bullets[k].setTextureAndSFX(bulletTexture, sE);
                    randomShips[i].bullets[k].setupAsPhysicsObj(world, 1f, 1f, 1f, .8f);
                }
            }
        }
        public void UpdateEnemies(GameTime gameTime, Player player, World world)
        {
            for(int i = 0; i < 20; i++)
            {
                // Inactive ships are updated too, which keeps their earlier bullets moving.
                randomShips[i].Update(gameTime, player, world);
            }
        }
        public void drawEnemies(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < 20; i++)
            {
                randomShips[i].drawEnemy(spriteBatch);
            }
        }
        public void asteroidsBehavior()
        {
            // Places ships 0 to 4 left of the screen and 5 to 9 right of it, at heights 0 to 800
            // in steps of 200. Being beyond an edge starts their timers on the next update. Ships
            // 10 to 19 stay inactive.
            randomShips[0].position = new Vector2(-300, 0);
            randomShips[0].exists = true;
            randomShips[1].position = new Vector2(-400, 200);
            randomShips[1].exists = true;
            randomShips[2].position = new Vector2(-500, 400);
            randomShips[2].exists = true;
            randomShips[3].position = new Vector2(-200, 600);
            randomShips[3].exists = true;
            randomShips[4].position = new Vector2(-100, 800);
            randomShips[4].exists = true;
            
            randomShips[5].position = new Vector2(SpaceIntruders.CscreenW + 100, 0);
            randomShips[5].exists = true;
            randomShips[6].position = new Vector2(SpaceIntruders.CscreenW + 300, 200);
            randomShips[6].exists = true;
            randomShips[7].position = new Vector2(SpaceIntruders.CscreenW + 500, 400);
            randomShips[7].exists = true;
            randomShips[8].position = new Vector2(SpaceIntruders.CscreenW + 400, 600);
            randomShips[8].exists = true;
            randomShips[9].position = new Vector2(SpaceIntruders.CscreenW + 200, 800);
            randomShips[9].exists = true;
        }
    }
}
