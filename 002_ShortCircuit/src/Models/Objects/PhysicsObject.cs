/*
 * Holds a level object's settings in plain fields, so they can be set before any physics body
 * exists and are handed to the body that ActivatePhysics creates. The setters for position, body
 * type, friction and restitution write to the field and also to the body when there is one.
 * Density is only read when a subclass's CreateShape attaches fixtures. DeactivatePhysics removes
 * the body and nulls it, after which the accessors fall back to the fields, and a later
 * ActivatePhysics builds a new body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using ShortCircuit.Views;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// Base of every level object: its texture and shape, and the physics body made for it by
    /// ActivatePhysics. The body's user data is the object, which every contact test reads.
    /// Before activation the fields stand for the body; after it the body's values are read, and
    /// Update copies the body's position back into position.
    /// </summary>
    public abstract class PhysicsObject
    {
        public Body body;
        public Fixture fixture;
        public Fixture slidingFixture;
        public Vector2 position;
        public Vector2 dimension;
        public Vector2 scale;
        public Texture2D texture;
        public float density;
        public float friction;
        public float restitution;
        public BodyType bodyType = BodyType.Dynamic;
        public ObjectType objtype = ObjectType.NONE;
        public bool isDirty;
        public bool alreadyActivated;
        public bool Remove;

        protected PhysicsObject(Texture2D texture, Vector2 pos)
        {
            this.texture = texture;
            position = pos;
        }

        public Body Body
        {
            get { return body; }
        }

        public Vector2 Position
        {
            get { return body != null ? body.Position : position; }
            set
            {
                position = value;
                if (body != null)
                    body.SetTransform(value, body.Rotation);
            }
        }

        public float Rotation
        {
            // No rotation field is kept, so before activation this is always 0.
            get { return body != null ? body.Rotation : 0f; }
        }

        public float Width
        {
            get { return dimension.X; }
        }

        public float Height
        {
            get { return dimension.Y; }
        }

        public Vector2 Dimension
        {
            get { return dimension; }
        }

        public Vector2 LinearVelocity
        {
            // Unlike Position, this property and VX go straight to the body, so they need
            // ActivatePhysics to have run and DeactivatePhysics not to have run since.
            get { return body.LinearVelocity; }
            set { body.LinearVelocity = value; }
        }

        public float VX
        {
            // Only the horizontal part changes: with a velocity of (2, -5), setting VX to 0 gives
            // (0, -5).
            set { body.LinearVelocity = new Vector2(value, body.LinearVelocity.Y); }
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        public ObjectType ObjectType
        {
            get { return objtype; }
        }

        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                bodyType = value;
                if (body != null)
                    body.BodyType = value;
            }
        }

        public float Density
        {
            get { return density; }
            // Density reaches the physics only through CreateShape, so a change after activation
            // does not alter fixtures already made.
            set { density = value; }
        }

        public float Friction
        {
            get { return friction; }
            set
            {
                friction = value;
                if (body != null)
                    body.Friction = value;
            }
        }

        public float Restitution
        {
            get { return restitution; }
            set
            {
                restitution = value;
                if (body != null)
                    body.Restitution = value;
            }
        }

        /// <summary>Makes the body at position, of bodyType, its user data this object.</summary>
        public virtual bool ActivatePhysics(World world)
        {
            body = BodyFactory.CreateBody(world, position, 0f);
            body.BodyType = bodyType;
            // Contact callbacks get from a fixture's body back to the level object through this
            // user data.
            body.UserData = this;
            CreateShape();
            // Applied after CreateShape because the body's friction and restitution setters only
            // touch the fixtures it already has; applied before, they would reach none.
            body.Friction = friction;
            body.Restitution = restitution;
            return true;
        }

        /// <summary>Attaches the fixtures of the object's shape to body.</summary>
        protected abstract void CreateShape();

        public virtual void DeactivatePhysics(World world)
        {
            // Does nothing to the world if the object was never activated.
            if (body != null)
                world.RemoveBody(body);
            body = null;
        }

        public virtual void Update(float dt)
        {
            // Keeps the field current so that after DeactivatePhysics, Position still reports
            // where the body was at the last Update.
            if (body != null)
                position = body.Position;
        }

        public abstract void Draw(LevelView canvas);
    }
}
