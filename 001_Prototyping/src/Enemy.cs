/*
 * A ship that chases the player, turns to face it and fires from a ring of ten bullets on a timer.
 * Update runs the base refresh, advances the timer and bullets, and steps toward the player. It
 * also starts the timer once the ship is near or past a screen edge. A dead ship keeps updating
 * its bullets so shots already in flight finish. The player's position is read in pixels, while
 * bullets are spawned in simulation units.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using FarseerPhysics;
using FarseerPhysics.Dynamics;

namespace Prototyping
{
    public class Enemy: GameObject
    {
        private Vector2 playerPosition;
        public Vector2 direction;
        public Bullet[] bullets = new Bullet[10];
        private int bulletsFired = 0;
        private bool fired = false;
        private float bRotation = 0f;
        public int shootNumber = 2;
        public bool explodedOnPlayer = false;
        public Enemy(int x, int y, float scale, int speed, int health, Color color)
        {
            position.X = x;
            position.Y = y;
            this.health = health;
            this.speed = speed;
            this.scale = scale;
            this.color = color;
            for(int i = 0; i < 10; i++)
            {
                // Bullets start without a texture or outline; EnemyManager.setTexturesAndSFX
                // supplies both.
                bullets[i] = new Bullet(0, 0, 9, .9f, Color.White);
            }
        }
        public void setTimer(int startTimeL, int timerLimitL, float countDurationL)
        {
            genericTimer.resetTimer(startTimeL, timerLimitL, countDurationL);
        }
        private float Vector2ToRadian(Vector2 direction)
        {
            // With the player straight below, direction is (0, 1) and this gives atan2(0, 1) = 0,
            // so rotation is 0 when the player is straight below.
            return (float)Math.Atan2(-direction.X, direction.Y);
        }
        private float BulletVector2ToRadian(Vector2 direction)
        {
            // Measured from straight up instead: direction (0, -1) gives 0 and (1, 0) gives π/2,
            // the same formula Player uses.
            return (float)Math.Atan2(direction.X, -direction.Y);
        }
        public void Update(GameTime gameTime, Player player, World world)
        {
            Update();
            size.X = texture.Width * scale;
            size.Y = texture.Height * scale;
            if(exists)
            {
                genericTimer.Update(gameTime);
                for(int i = 0; i < 10; i++)
                {
                    bullets[i].UpdateBullet();

                }
                playerPosition = new Vector2(player.position.X, player.position.Y);
                direction = playerPosition - position;
                direction.Normalize();
                // The chain moves the ship when it is more than 45 pixels from the player on X, or
                // failing that on Y. So the ship halts only inside a 90 by 90 box around the
                // player, and never moves while the player is gone.
                if(position.X > player.position.X + 45f && player.exists == true)
                {
                    position += direction * speed;
                }
                else
                if (position.X < player.position.X - 45f && player.exists == true)
                {
                    position += direction * speed;
                }
                else
                if (position.Y < player.position.Y - 45f && player.exists == true)
                {
                    position += direction * speed;
                }
                else
                if (position.Y > player.position.Y + 45f && player.exists == true)
                {
                    position += direction * speed;
                }
                else
                if(player.exists == false)
                {
                    Console.Write(" Ha Ha ");
                }
                rotation = Vector2ToRadian(direction);
                bRotation = BulletVector2ToRadian(direction);
                // The flag fires once per timer cycle, when the count reaches shootNumber, and
                // rearms when the count returns to 0. Each firing spawns bullets[bulletsFired] at the
                // ship toward the player; bulletsFired cycles through 0 to 9.
                if(genericTimer.getCount() == shootNumber && fired == false)
                {
                    bullets[bulletsFired].Spawn(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y), direction, bRotation, world);
                    bulletsFired++;
                    if(bulletsFired >= 10)
                    {
                        bulletsFired = 0;
                    }
                    fired = true;
                }
                if(genericTimer.getCount() == 0 && fired == true)
                {
                    fired = false;
                }
                // These four checks are true when the ship is within about 20 pixels of an edge or
                // beyond it. That includes ships placed off screen, so shooting begins as soon as
                // they are set; nothing here stops the timer again.
                if(position.X + size.X - 20 >= SpaceIntruders.CscreenW)
                {
                    genericTimer.start = true;
                }
                if (position.Y + size.Y - 20 >= SpaceIntruders.CscreenH)
                {
                    genericTimer.start = true;
                }
                if (position.X - size.X + 20 <= 0)
                {
                    genericTimer.start = true;
                }
                if (position.Y - size.Y + 20 <= 0)
                {
                    genericTimer.start = true;
                }
            }
            else if(health <= 0) 
            {
                // A destroyed ship is parked off screen, so its rectangle, rebuilt from this
                // position on the next Update, no longer overlaps the player's bullets.
                position.X = -100;
                position.Y = -100;
                for (int i = 0; i < 10; i++)
                {
                    bullets[i].UpdateBullet();
                }
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    bullets[i].UpdateBullet();
                }
            }
        }
        public void drawEnemy(SpriteBatch spriteBatch) {
            // Bullets are drawn with the identity view, and still drawn after the ship is gone.
            for (int i = 0; i < 10; i++) bullets[i].PhysicsDrawBullets(spriteBatch, Matrix.Identity);
            if (exists) DrawRotation(spriteBatch);
        }
    }
}
