/*
 * The ship the user flies: a Farseer body steered by keys and aimed at the mouse pointer, plus a
 * pool of fifty bullets. setTexturesAndSFX must come before setupAsPhysicsObj, because the ship's
 * body and the bullet outlines are traced from textures. Each Update reads the body back into a
 * pixel position and points the ship at the pointer. It also turns keys into forces and fires on a
 * fresh click or key press.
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
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Controllers;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;

namespace Prototyping
{
    public class Player: GameObject
    {
        public Bullet[] bullets = new Bullet[50];
        KeyboardState oldState;
        MouseState mOldState;
        private Vector2 mousePosition;
        public Vector2 direction;
        private int bulletsFired = 0;
        public Player(int x, int y, float scale, float speed, int health, Color color)
        {
            position.X = x;
            position.Y = y;
            this.health = health;
            this.speed = speed;
            this.scale = scale;
            this.color = color;
            for (int i = 0; i < 50; i++) {
                bullets[i] = new Bullet(0, 0, 9, 1f, Color.White);

            }
        }
        public void setupAsPhysicsObj(World world, float restitution, float friction, float angularDamping, float scale)
        {
            // The outline is sized by this.scale from the constructor, and the scale argument is
            // not read; initPhysics also creates the body at screen centre.
            initPhysics(world, restitution, friction, angularDamping, this.scale);
            for (int i = 0; i < 50; i++)
            {
                bullets[i].setupAsPhysicsObj(world, 1f, 1f, 1f, .8f);
            }
        }
        public void setTexturesAndSFX(Texture2D playerTexture, Texture2D bulletTexture, SoundEffect sE)
        {
            texture = playerTexture;
            for (int i = 0; i < 50; i++)
            {
                bullets[i].setTextureAndSFX(bulletTexture, sE);
            }
        }
        private float Vector2ToRadian(Vector2 direction)
        {
            // The angle is measured from straight up: a pointer above gives (0, -1) and 0, and one
            // to the right gives (1, 0) and π/2.
            return (float)Math.Atan2(direction.X, -direction.Y);
        }
        public void Update(KeyboardState newState, Keys up, Keys down, Keys left, Keys right, Keys shoot, Cursor cursor, World world)
        {
            // Applies the rotation worked out on the previous call, so the body lags the pointer
            // by a frame.
            PhysicsUpdate();
            size.X = texture.Width * scale;
            size.Y = texture.Height * scale;
            if(exists)
            {
                for(int i = 0; i < 50; i++)
                {
                    // While alive, only live bullets are advanced; the branch below, for a ship
                    // with health left but exists false, advances all fifty.
                    if (bullets[i].exists) bullets[i].UpdateBullet();
                }
                position = ConvertUnits.ToDisplayUnits(gBody.Position);
                Update();
                // The pointer is read here directly, and the cursor argument is not used.
                MouseState MState = Mouse.GetState();
                mousePosition = new Vector2(MState.X, MState.Y);
                // Both ends are in pixels. A pointer exactly on the ship makes this zero, which
                // has no direction, so the last one is kept.
                Vector2 toPointer = mousePosition - ConvertUnits.ToDisplayUnits(gBody.Position);
                if (toPointer != Vector2.Zero) direction = Vector2.Normalize(toPointer);
                rotation = Vector2ToRadian(direction);
                if (newState.IsKeyDown(Keys.LeftShift))
                {
                    // Holding LeftShift brakes the ship through linear damping.
                    gBody.LinearDamping = 4;
                }
                else
                {
                    gBody.LinearDamping = 0;
                }
                if (newState.IsKeyDown(up))
                    {
                    // Thrust toward the pointer is applied only while the ship is more than 50
                    // pixels from it on X or on Y, so the ship coasts once inside the 100 by 100
                    // box around the pointer.
                    if (ConvertUnits.ToDisplayUnits(gBody.Position.X) > mousePosition.X + 50 )
                    {
                        gBody.ApplyForce(direction * speed);
                    }
                    else
                    if (ConvertUnits.ToDisplayUnits(gBody.Position.X) < mousePosition.X - 50 )
                    {
                        gBody.ApplyForce(direction * speed);
                    }
                    else
                    if (ConvertUnits.ToDisplayUnits(gBody.Position.Y) < mousePosition.Y - 50)
                    {
                        gBody.ApplyForce(direction * speed);
                    }
                    else
                        if (ConvertUnits.ToDisplayUnits(gBody.Position.Y) > mousePosition.Y + 50)
                        {
                            gBody.ApplyForce(direction * speed);
                        }

                    }
                else if (newState.IsKeyDown(down))
                {
                    // Backing away uses a unit force that is not scaled by speed.
                    gBody.ApplyForce(-direction);
                }
                    if (newState.IsKeyDown(left))
                { 
                     // Left and right push at right angles to the aim. Facing up, direction (0,
                     // -1) gives (-1, 0) here and (1, 0) for right, and either combines with up or
                     // down.
                     gBody.ApplyForce(new Vector2(direction.Y, -direction.X));
                    }
                else if (newState.IsKeyDown(right))
                {
                    gBody.ApplyForce(new Vector2(-direction.Y, direction.X)); 
                    }
                // Fires only on a press edge: the mouse button going from released to pressed, or
                // the shoot key going from up to down, so holding either fires once.
                if (MState.LeftButton == ButtonState.Pressed && mOldState.LeftButton == ButtonState.Released || newState.IsKeyDown(shoot) && oldState.IsKeyUp(shoot))
                {
                    // Spawns one simulation unit ahead of the body along the aim, with the body's
                    // current rotation.
                    bullets[bulletsFired].Spawn(gBody.Position.X + direction.X, gBody.Position.Y + direction.Y, direction, gBody.Rotation, world);
                    bulletsFired++;
                    // The index wraps when it reaches 50, so slots 0 to 49 are used in turn.
                    if(bulletsFired == 50)
                    {
                        bulletsFired = 0;
                    }

                }
                // The previous states are stored only while alive.
                mOldState = MState;
                oldState = newState;
            }
            else if(health <= 0) {
                exists = false;
            }
            else
            {
                for (int i = 0; i < 50; i++)
                {
                    bullets[i].UpdateBullet();
                }
            }
        }
        public void PhysicsDrawPlayer(SpriteBatch spriteBatch, Matrix view)
        {
            for(int i = 0; i < 50; i++)
            {
                // Bullets are drawn before the ship, so the ship appears over them.
                bullets[i].PhysicsDrawBullets(spriteBatch, view);
            }
            if(exists)PhysicsDraw(spriteBatch, view);
        }
    }
}
