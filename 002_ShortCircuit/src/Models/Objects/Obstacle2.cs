using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using ShortCircuit.Controllers;
using ShortCircuit.Views;

namespace ShortCircuit.Models.Objects
{
    public class Obstacle2 : BoxObject
    {
        private const float ANIMATION_SPEED = 0.35f;        // How fast the frames animate in the fire and hazard
        private const float DEFAULT_DENSITY = 0.59f;        // Default density   
        /// <summary>
        /// Force, Damping and MaxSpeed are only exposed through properties, and this class does not
        /// apply them itself.
        /// </summary>
        private const float OBSTACLE_FORCE = 20.0f;         // Specific for wind force. How much force   
        private const float OBSTACLE_DAMPING = 10.0f;       // Defines how much damp in the wind
        private const float OBSTACLE_MAXSPEED = 3.5f;       // Max speed in the obstacle.

        private float movement;                             // Used for wind obstacle - Move the boxobject.
        private float animFrame;                            // What frame must be chosen.
        private ObstacleType2 type;                         // The type of the obstacle.

        /// <summary>
        /// A public field rather than a const because the constructor raises it to 5 for Breakable.
        /// </summary>
        public int NUM_ANIM_FRAMES = 4;                     // Number of frames.
        public bool flameOn;                                // If the flame is toggled on or off.
        public bool horizontal;                             // For the flame, its horizontal or vertical.
        public bool upOrLeft;                               // Same as above. Choose the direction to display, so it can be flipped.
        public bool hit;                                    // Used for the breakable. Whether the block has been hit.

        public ObstacleType2 Type
        {
            get { return type; }
        }

        public float Movement
        {
            get { return movement; }
            set { movement = value; }
        }

        public float Force
        {
            get { return OBSTACLE_FORCE; }
        }

        public float Damping
        {
            get { return OBSTACLE_DAMPING; }
        }

        public float MaxSpeed
        {
            get { return OBSTACLE_MAXSPEED; }
        }

        public Obstacle2(Texture2D texture, Vector2 pos, Vector2 dim, ObstacleType2 obsType)
            : base(texture, pos, dim)
        {
            // pos arrives as the top-left corner, and the stored position is the centre, as in
            // SensorObject.
            position.X += dimension.X / 2; //Convert x to center of the x
            position.Y += dimension.Y / 2; //Convert y to center of y
            bodyType = BodyType.Static;
            density = DEFAULT_DENSITY;
            animFrame = 0f;
            type = obsType;
            restitution = 0.1f;
            if (type == ObstacleType2.Breakable)
            {
                NUM_ANIM_FRAMES = 5;
            }
            hit = false;
        }

        public override bool ActivatePhysics(World world)
        {
            bool returnValue = base.ActivatePhysics(world);
            // Keeps the body from rotating on contact.
            body.FixedRotation = true;
            return returnValue;
        }

        /// Update method
        /// 
        /// <param name="dt"></param>
        public override void Update(float dt)
        {
            if (type == ObstacleType2.Fire)
            {
                // Subtracting rather than zeroing keeps the overshoot, so 3.85 + 0.35 = 4.2 wraps
                // to 0.2. A 4-frame loop lasts about 11.4 updates.
                animFrame += ANIMATION_SPEED;
                if (animFrame >= NUM_ANIM_FRAMES)
                {
                    animFrame -= NUM_ANIM_FRAMES;
                }
            }
            else if (type == ObstacleType2.Hazard)
            {
                animFrame += ANIMATION_SPEED;
                if (animFrame >= NUM_ANIM_FRAMES)
                {
                    animFrame -= NUM_ANIM_FRAMES;
                }
            }
            // A Breakable plays its strip once after hit. At 0.4 per update it reaches 5 frames on
            // the 13th update and is then flagged for removal.
            if (type == ObstacleType2.Breakable && hit)
            {
                animFrame += 0.4f;
                if (animFrame >= NUM_ANIM_FRAMES)
                {
                    Remove = true;
                }
            }
            // Runs for every type, including a breakable that is already flagged.
            base.Update(dt);
        }

        /// Draw Method
        /// 
        /// <param name="canvas">canvas to draw to</param>
        public override void Draw(LevelView canvas)
        {
            float rotationOffset = 0f;
            if (type == ObstacleType2.Hazard)
            {
                rotationOffset = (float)(Math.PI) / 2f;
                canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * 25f / 23f * NUM_ANIM_FRAMES, 1f * scale.Y), 0, (int)animFrame, NUM_ANIM_FRAMES);
            } else if (type == ObstacleType2.Breakable)
            {
                canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * 50f / 49f * NUM_ANIM_FRAMES, scale.Y * 50f / 49f), 0, (int)animFrame, NUM_ANIM_FRAMES);
            }
            else if (type == ObstacleType2.Fire)
            {
                // A flame that is off draws nothing, but Update still advances its frames, so it
                // reappears mid-cycle.
                if (flameOn)
                {
                    float scalizer = 1.3f;
                    // Vertical flames turn by π/2, or by 3π/2 when upOrLeft. Horizontal flames
                    // stay at 0, or turn by π when upOrLeft.
                    if (!horizontal)
                    {
                        if (!upOrLeft)
                        {
                            rotationOffset = (float)(Math.PI) / 2f;
                        }
                        else
                        {
                            rotationOffset = (float)(3 * Math.PI) / 2f;
                        }
                        canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * 1.11111111f * NUM_ANIM_FRAMES * scalizer, scale.Y * 1.11111111f * scalizer), rotationOffset, (int)animFrame, NUM_ANIM_FRAMES);
                    } else
                    {
                        if (upOrLeft)
                            rotationOffset = (float)(Math.PI);
                        canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * 1.11111111f * NUM_ANIM_FRAMES * scalizer, scale.Y * 1.11111111f * scalizer), rotationOffset, (int)animFrame, NUM_ANIM_FRAMES);
                    }
                }
            } else if (type == ObstacleType2.GameOver)
            {
                // GameOver goes through DrawOverlay rather than being drawn at its position.
                canvas.DrawOverlay(texture, Color.White, false);
            }
            else
            {
                // Any other type is drawn as a plain sprite at the body's rotation.
                canvas.DrawSprite(texture, Color.White, Position, scale, Rotation);
            }
        }
    }
}
