/*
 * A projectile body that is free of gravity and rotation, acts only as a sensor, and loops a
 * two-frame animation on every update. The one- and two-argument constructors pass the texture's
 * pixel size as the dimension to the three-argument constructor, which sets the body type, density
 * and LASER tag. ActivatePhysics creates the body through the base class and then adjusts its
 * flags. Draw chooses between two orientations according to facingRight.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ShortCircuit.Views;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace ShortCircuit.Models.Objects
{
    public class Laser : BoxObject
    {
        /// <summary>
        /// Added once per Update. With 2 frames the value runs 0, 0.45, 0.9, 1.35, 1.8 and then
        /// wraps to 0.25.
        /// </summary>
        private const float ANIMATION_SPEED = 0.45f;
        private const int NUM_ANIM_FRAMES = 2;
        private const float DEFAULT_DENSITY = 0.59f;
        private const float LASER_FORCE = 20.0f;
        private const float LASER_DAMPING = 10.0f;
        private const float LASER_MAXSPEED = 7.5f;
        private float movement;
        private float animFrame;
        /// <summary>
        /// Set to true by the constructor.
        /// </summary>
        public bool playerLaser;

        public float Movement
        {
            get { return movement; }
            set { movement = value; }
        }

        public float Force
        {
            get { return LASER_FORCE; }
        }

        public float Damping
        {
            get { return LASER_DAMPING; }
        }

        public float MaxSpeed
        {
            get { return LASER_MAXSPEED; }
        }

        public Laser(Texture2D texture)
            : this(texture, Vector2.Zero, new Vector2(texture.Width, texture.Height))
        { // Take one argument; just pass arguments along to the three-argument constructor
        }

        public Laser(Texture2D texture, Vector2 pos)
            : this(texture, pos, new Vector2(texture.Width, texture.Height)) 
        { // Take two arguments; again, pass args
        }
        /// <summary>
        /// Defaults to false, so a laser is drawn unturned unless this is set.
        /// </summary>
        public bool facingRight = false;
        public Laser(Texture2D texture, Vector2 pos, Vector2 dimension)
            : base(texture, pos, dimension)
        {
            this.bodyType = BodyType.Dynamic;
            this.density = DEFAULT_DENSITY;

            this.animFrame = 0;


            playerLaser = true;
            objtype = ObjectType.LASER;

            
        }

        public override bool ActivatePhysics(World world)
        {
            bool result = base.ActivatePhysics(world);
            this.body.FixedRotation = true;
            this.body.IgnoreGravity = true;

            // In Farseer, bodies that share a negative collision group, such as other lasers in
            // group -1, never collide with each other. As a sensor the laser also reports contacts
            // with no collision response.
            this.body.CollisionGroup = -1;
            this.body.IsSensor = true;
            return result;
        }

        public override void Update(float dt)
        {
            
            animFrame += ANIMATION_SPEED;
            if (animFrame >= NUM_ANIM_FRAMES)
            {
                animFrame -= NUM_ANIM_FRAMES;
            }
            base.Update(dt);
        }

        public override void Draw(LevelView canvas)
        {
            // A right-facing laser uses the same sprite and scale but an angle of π, which turns
            // it through half a circle.
            if (!facingRight)
            {
                canvas.DrawSprite(texture, Color.White, Position, 
                    new Vector2(scale.X * NUM_ANIM_FRAMES*0.8f, scale.Y * 1.3f), 
                    0, (int)animFrame, NUM_ANIM_FRAMES);
            }
            else
            {
                canvas.DrawSprite(texture, Color.White, Position, 
                    new Vector2(scale.X * NUM_ANIM_FRAMES * 0.8f, scale.Y * 1.3f), 
                    (float)Math.PI, (int)animFrame, NUM_ANIM_FRAMES);
            }
        }
    }
}
