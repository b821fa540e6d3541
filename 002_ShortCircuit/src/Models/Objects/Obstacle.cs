using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using ShortCircuit.Models;
using ShortCircuit.Views;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// This represents an obstacle in the game space.  It handles drawing, input, etc.
    /// There will eventually be multiple types having different attributes.
    /// </summary>
    public class Obstacle : PolygonObject
    {

        // Constants
        private const float ANIMATION_SPEED = 0.25f;
        private const int NUM_ANIM_FRAMES = 1;

        private const float DEFAULT_DENSITY = 0.59f;
        private const float OBSTACLE_FORCE = 20.0f;
        private const float OBSTACLE_DAMPING = 10.0f;
        private const float OBSTACLE_MAXSPEED = 3.5f;

        // Attributes
        private float movement; // -1 for left, 0 for none, 1 for right

        private float animFrame; // initialized to 0 in the constructor

        private ObstacleType type;

        public ObstacleType Type
        {
            get { return type; }
        }

        public float Movement
        {
            get { return movement; }
            set
            {
                movement = value;
                
            }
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

        /// <summary>
        /// Construct a new Obstacle.
        /// </summary>
        /// <param name="texture">The texture of the Obstacle</param>
        /// <param name="points">The outline points of the Obstacle</param>
        /// <param name="scale">The scale of the Obstacle</param>
        /// <param name="obsType">The type of the Obstacle</param>
        public Obstacle(Texture2D texture, Vector2[] points, Vector2 scale, ObstacleType obsType) :
            base(texture, points, scale)
        {
            // set some basic attributes for physics
            bodyType = BodyType.Static;
            density = DEFAULT_DENSITY;

            animFrame = 0;

            type = obsType;

            restitution = 0.1f;
        }

        public override bool ActivatePhysics(World world)
        {
            if (!alreadyActivated)
            {
                bool retVal = base.ActivatePhysics(world);

                body.FixedRotation = true;

                alreadyActivated = true;
                return retVal;
            }
            else
                return false;
        }

        public override void Update(float dt)
        {
            if (type == ObstacleType.Hazard)
            {
                animFrame += ANIMATION_SPEED;
                if (animFrame >= NUM_ANIM_FRAMES)
                {
                    animFrame--;
                }
            }
            base.Update(dt);
        }

        public override void Draw(LevelView canvas)
        {
        }
    }
}
