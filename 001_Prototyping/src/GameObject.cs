/*
 * Common state and behaviour for every sprite: pixel position and size, a draw rectangle, health
 * and an exists flag, a timer, and an optional Farseer body. initPhysics turns the texture's
 * pixels into an outline in simulation units, and builds a body only for a Player. Update rebuilds
 * the rectangle and origin from position, size and texture, and clears exists once health runs
 * out. DrawRotation and Draw place the sprite from the pixel fields, while PhysicsDraw places it
 * from the body.
 */
using System;
using System.Collections.Generic;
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
using FarseerPhysics.Common.PhysicsLogic;



namespace Prototyping
{
    public abstract class GameObject
    {
        /// <summary>
        /// The body works in Farseer's simulation units; position is in pixels, except right after
        /// initPhysics makes a Player body.
        /// </summary>
        public Body gBody;
        public Vector2 position = new Vector2(0, 0);
        public Vector2 size = new Vector2(0, 0);
        public bool collided = false;
        public float layer = 1.0f;
        /// <summary>
        /// An outline in simulation units, centred on its centroid for Player and Bullet, that each
        /// later body is built from.
        /// </summary>
        public Vertices verts;
        public Vector2 trueOrigin;
        public bool exists = false;
        public int health = 1;
        public float scale = 1;
        public float rotation = 0;
        public uint[] objTData;
        public Timer genericTimer = new Timer(0, 0, 0);
        public Vector2 origin = new Vector2(0, 0);
        public Rectangle rectangle;
        public Rectangle sourceRectangle;
        public float restitution, friction, angularDamping;
        private float speed_;
        public float speed
        {
            get { return speed_; }
            set { speed_ = value; }
        }
        private Texture2D texture_;
        public Texture2D texture
        {
            get { return texture_; }
            set { texture_ = value; }
        }
        private Color color_;
        public Color color
        {
            get { return color_; }
            set { color_ = value; }
        }
        public void initPhysics(World world, float restitution, float friction, float angularDamping, float scale)
        {
            this.restitution = restitution;
            this.friction = friction;
            this.angularDamping = angularDamping;
            this.scale = scale;
            // Requires a texture; its pixel colours go to PolygonTools.CreatePolygon, which traces
            // the outline of the non-transparent pixels given the row width.
            objTData = new uint[texture.Width * texture.Height];
            texture.GetData(objTData);
            verts = PolygonTools.CreatePolygon(objTData, texture.Width);
            // Dividing by displayToSimRatio turns pixel coordinates into simulation units. With a
            // ratio of 64, for example, a 128-pixel span becomes 2 units; the object's scale is
            // applied afterwards.
            Vector2 unitN = new Vector2(1.0f / SpaceIntruders.displayToSimRatio, 1.0f / SpaceIntruders.displayToSimRatio);
            verts.Scale(ref unitN);
            verts.Scale(new Vector2(this.scale, this.scale));
            origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
            trueOrigin = verts.GetCentroid();
            // Shifting by minus the centroid puts the shape's centre on the body origin, so the
            // body turns about the middle of the shape; the .04 moves the shape slightly on Y.
            if (GetType() == typeof(Player)) verts.Translate(new Vector2(-trueOrigin.X, -trueOrigin.Y + .04f));
            if (GetType() == typeof(Bullet)) verts.Translate(new Vector2(-trueOrigin.X, -trueOrigin.Y + .04f));
            if (GetType() == typeof(Player))
            {
                List<Vertices> partition = Triangulate.ConvexPartition(verts, TriangulationAlgorithm.Bayazit, true, .001f);
                // The body starts at screen centre, and the position field holds simulation units
                // until the next Player.Update.
                position = ConvertUnits.ToSimUnits(SpaceIntruders.CscreenW / 2f, SpaceIntruders.CscreenH / 2f);
                gBody = BodyFactory.CreateBody(world, position, 0.0f);
                gBody.BodyType = BodyType.Dynamic;
                FixtureFactory.AttachCompoundPolygon(partition, 1, gBody, null);
                gBody.Restitution = this.restitution;
                gBody.Friction = this.friction;
                gBody.AngularDamping = this.angularDamping;


            }

        }
        public void Update()
        {
            // The rectangle's top-left corner is position, while DrawRotation draws with position
            // as the sprite's centre, so the two are offset by half the size.
            rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            // This uses integer division: a 65-pixel texture gives an origin of 32, where
            // initPhysics gives 32.5.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            sourceRectangle = new Rectangle(0, 0, texture.Width, texture.Height);
            if (health <= 0)
            {
                exists = false;
            }
        }
        public void PhysicsUpdate()
        {
            // Copies the sprite's rotation onto the body, so any live object must already have
            // gBody.
            if (exists) gBody.Rotation = rotation;
        }
        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
        }
        public void DrawRotation(SpriteBatch spriteBatch)
        {
            if (texture != null)
            {
                // Each call opens and closes its own batch.
                spriteBatch.Begin();
                spriteBatch.Draw(texture, position, sourceRectangle, color, rotation, origin, scale, SpriteEffects.None, layer);
                spriteBatch.End();
            }
            else
            {
                Console.WriteLine("Warning: Texture is Null!!");
            }
        }
        public void PhysicsDraw(SpriteBatch spriteBatch, Matrix view)
        {
            Vector2[] verts;
            verts = new Vector2[texture.Width * texture.Height];

            this.verts.CopyTo(verts);

            if (exists)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, view);
                // Drawn at the body's position converted to pixels, with the body's rotation, and
                // transformed by view.
                spriteBatch.Draw(texture, ConvertUnits.ToDisplayUnits(gBody.Position), null, color, gBody.Rotation, origin, scale, SpriteEffects.None, layer);
                spriteBatch.End();
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (texture != null)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(texture, rectangle, color);
                spriteBatch.End();
            }
            else
            {
                Console.WriteLine("Warning: Texture is Null!!");
            }
        }
    }
}
