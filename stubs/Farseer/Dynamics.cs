// Stand-in for Farseer Physics' Dynamics namespace: World, Body, Fixture and the contact
// callbacks, as wrappers that hand on to Aether.Physics2D. A change of Body.Enabled made while
// the world is stepping (inside a contact callback) is applied once the step has ended.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static, Kinematic, Dynamic
    }

    public delegate bool BeginContactDelegate(Contact contact);

    public delegate void EndContactDelegate(Contact contact);

    /// <summary>
    /// Only BeginContact and EndContact are kept; Farseer's ContactManager also carries PreSolve
    /// and PostSolve callbacks and the contact list.
    /// </summary>
    public class ContactManager
    {
        public BeginContactDelegate BeginContact;
        public EndContactDelegate EndContact;
    }

    public class World
    {
        internal readonly Aether.Dynamics.World Inner;
        internal readonly List<KeyValuePair<Body, bool>> pendingEnabled = new List<KeyValuePair<Body, bool>>();
        public ContactManager ContactManager = new ContactManager();

        public World(Vector2 gravity)
        {
            Inner = new Aether.Dynamics.World(gravity);
            Inner.ContactManager.BeginContact = c => ContactManager.BeginContact == null || ContactManager.BeginContact(new Contact(c));
            Inner.ContactManager.EndContact = c => ContactManager.EndContact?.Invoke(new Contact(c));
        }

        public void Step(float dt)
        {
            Inner.Step(dt);
            foreach (var change in pendingEnabled)
                change.Key.Inner.Enabled = change.Value;
            pendingEnabled.Clear();
        }

        public void RemoveBody(Body body)
        {
            Inner.Remove(body.Inner);
        }
    }

    public class Body
    {
        internal readonly Aether.Dynamics.Body Inner;
        private readonly World world;
        public object UserData;

        public Body(World world, Vector2 position, float rotation)
        {
            this.world = world;
            Inner = world.Inner.CreateBody(position, rotation, Aether.Dynamics.BodyType.Static);
            Inner.Tag = this;
        }

        public BodyType BodyType
        {
            get { return (BodyType)Inner.BodyType; }
            set { Inner.BodyType = (Aether.Dynamics.BodyType)value; }
        }

        public Vector2 Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public float Rotation
        {
            get { return Inner.Rotation; }
            set { Inner.Rotation = value; }
        }

        public Vector2 LinearVelocity
        {
            get { return Inner.LinearVelocity; }
            set { Inner.LinearVelocity = value; }
        }

        public float AngularDamping
        {
            get { return Inner.AngularDamping; }
            set { Inner.AngularDamping = value; }
        }

        public float LinearDamping
        {
            get { return Inner.LinearDamping; }
            set { Inner.LinearDamping = value; }
        }

        public bool IsBullet
        {
            get { return Inner.IsBullet; }
            set { Inner.IsBullet = value; }
        }

        public bool FixedRotation
        {
            get { return Inner.FixedRotation; }
            set { Inner.FixedRotation = value; }
        }

        public bool IgnoreGravity
        {
            get { return Inner.IgnoreGravity; }
            set { Inner.IgnoreGravity = value; }
        }

        public float Mass
        {
            get { return Inner.Mass; }
            set { Inner.Mass = value; }
        }

        /// <summary>Inside a contact callback the change waits until the step has ended.</summary>
        public bool Enabled
        {
            get
            {
                int i = world.pendingEnabled.FindLastIndex(p => p.Key == this);
                return i < 0 ? Inner.Enabled : world.pendingEnabled[i].Value;
            }
            set
            {
                if (world.Inner.IsLocked)
                    world.pendingEnabled.Add(new KeyValuePair<Body, bool>(this, value));
                else
                    Inner.Enabled = value;
            }
        }

        // The fixture-wide settings apply to the fixtures the body has at the time.
        public float Restitution
        {
            set { foreach (var f in Inner.FixtureList) f.Restitution = value; }
        }

        public float Friction
        {
            set { foreach (var f in Inner.FixtureList) f.Friction = value; }
        }

        public short CollisionGroup
        {
            set { foreach (var f in Inner.FixtureList) f.CollisionGroup = value; }
        }

        public bool IsSensor
        {
            set { foreach (var f in Inner.FixtureList) f.IsSensor = value; }
        }

        public void ApplyForce(Vector2 force)
        {
            Inner.ApplyForce(force);
        }

        public void ApplyForce(Vector2 force, Vector2 point)
        {
            Inner.ApplyForce(force, point);
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            Inner.ApplyLinearImpulse(impulse);
        }

        public void SetTransform(Vector2 position, float rotation)
        {
            Inner.SetTransform(position, rotation);
        }

        public void ResetDynamics()
        {
            Inner.ResetDynamics();
        }

        public Fixture CreateFixture(Shape shape, object userData)
        {
            return new Fixture(Inner.CreateFixture(shape.Inner), userData);
        }

        public void DestroyFixture(Fixture fixture)
        {
            Inner.Remove(fixture.Inner);
        }
    }

    public class Fixture
    {
        internal readonly Aether.Dynamics.Fixture Inner;
        public object UserData;

        internal Fixture(Aether.Dynamics.Fixture inner, object userData)
        {
            Inner = inner;
            Inner.Tag = this;
            UserData = userData;
        }

        public Body Body
        {
            get { return (Body)Inner.Body.Tag; }
        }

        public bool IsSensor
        {
            get { return Inner.IsSensor; }
            set { Inner.IsSensor = value; }
        }

        public float Friction
        {
            get { return Inner.Friction; }
            set { Inner.Friction = value; }
        }

        public float Restitution
        {
            get { return Inner.Restitution; }
            set { Inner.Restitution = value; }
        }
    }
}

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// Only FixtureA and FixtureB are exposed, and a new wrapper is made for every callback, so the
    /// Contact passed to BeginContact is not the same object later passed to EndContact; Farseer's
    /// Contact also offers Enabled, IsTouching and the manifold.
    /// </summary>
    public class Contact
    {
        private readonly Aether.Dynamics.Contacts.Contact inner;

        internal Contact(Aether.Dynamics.Contacts.Contact inner)
        {
            this.inner = inner;
        }

        public Fixture FixtureA
        {
            get { return (Fixture)inner.FixtureA.Tag; }
        }

        public Fixture FixtureB
        {
            get { return (Fixture)inner.FixtureB.Tag; }
        }
    }
}

namespace FarseerPhysics.Dynamics.Joints { }
