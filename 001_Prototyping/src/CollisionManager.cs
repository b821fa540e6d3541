/*
 * Tests sprite rectangles in two passes: enemy bullets against the player, then player bullets
 * against every ship. A hit spends the bullet and takes one health point from its target. When the
 * player's health reaches zero, all ships and their firing timers are stopped.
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
    public class CollisionManager
    {
        public void playerColliding(Player player, EnemyManager eM)
        {
            for (int i = 0; i <= eM.randomShips.Length - 1; i++)
            {
                for (int e = 0; e <= eM.randomShips[i].bullets.Length - 1; e++)
                {
                    if (player.rectangle.Intersects(eM.randomShips[i].bullets[e].rectangle))
                    {
                        eM.randomShips[i].bullets[e].exists = false;
                        // The spent bullet is moved far off screen and its rectangle rebuilt with
                        // Update. The intersection test does not check exists, and a dead bullet's
                        // rectangle is not otherwise refreshed, so without this it would keep
                        // matching.
                        eM.randomShips[i].bullets[e].position.X = 1000;
                        eM.randomShips[i].bullets[e].position.Y = 1000;
                        eM.randomShips[i].bullets[e].Update();
                        player.health--;
                        if (player.health <= 0)
                        {
                            player.exists = false;
                            for (int k = 0; k <= eM.randomShips.Length - 1; k++)
                            {
                                eM.randomShips[k].exists = false;
                                eM.randomShips[k].genericTimer.start = false;
                            }
                        }
                    }
                }

            }
            for (int i = 0; i <= eM.randomShips.Length - 1; i++)
            {
                for (int e = 0; e <= player.bullets.Length - 1; e++)
                {
                    if (player.bullets[e].rectangle.Intersects(eM.randomShips[i].rectangle))
                    {
                        player.bullets[e].exists = false;
                        player.bullets[e].position.X = -1000;
                        player.bullets[e].position.Y = -1000;
                        player.bullets[e].Update();
                        // The ship is not cleared here; GameObject.Update clears exists once
                        // health falls to zero on the ship's next update.
                        eM.randomShips[i].health--;
                    }
                }
            }
        }
    }
}
