/*
 * A projectile with a sprite, a sound and a Farseer body, kept in pools held by the player and
 * each enemy. Its outline is traced from the texture in setupAsPhysicsObj, so setTextureAndSFX
 * must come first. Spawn then builds a fresh dynamic body at the given simulation-unit point,
 * plays the sound and marks the bullet live. Each UpdateBullet copies the body position back in
 * pixels and pushes the body along its stored direction.
 */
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
    public class Bullet : GameObject
    {
        public SoundEffect effect;
        private Vector2 direction;
        public Bullet(float x, float y, int speed, float scale, Color color)
        {
            position.X = x;
            position.Y = y;
            this.speed = speed;
            this.scale = scale;
            this.color = color;
        }
        public void setTextureAndSFX(Texture2D textureL, SoundEffect effect)
        {
            texture = textureL;
            this.effect = effect;
        }
        public void setupAsPhysicsObj(World world, float restitution, float friction, float angularDamping, float scale)
        {
            // The outline is scaled by this.scale, the value given to the constructor, and the
            // scale argument is not read; no body is made here for a bullet.
            initPhysics(world, restitution, friction, angularDamping, this.scale);
        }
        /// <summary>
        /// verts must already exist from setupAsPhysicsObj. Every call replaces the bullet's body
        /// in the world with a new one.
        /// </summary>
        public void Spawn(float x, float y, Vector2 direction, float rotation, World world)
        {
            exists = true;
            this.direction = direction;
            this.rotation = rotation;
            // Splits the traced outline into convex pieces, because Farseer polygon fixtures must
            // be convex.
            List<Vertices> partition = Triangulate.ConvexPartition(verts, TriangulationAlgorithm.Bayazit, true, .001f);
            if (gBody != null) world.RemoveBody(gBody);
            gBody = BodyFactory.CreateBody(world, position, 0.0f);
            gBody.BodyType = BodyType.Dynamic;
            FixtureFactory.AttachCompoundPolygon(partition, 1, gBody, null);
            // Continuous collision keeps a fast body from passing through thin ones between steps.
            gBody.IsBullet = true;
            gBody.Position = new Vector2(x, y);
            gBody.Restitution = restitution;
            gBody.Friction = friction;
            gBody.AngularDamping = angularDamping;
            effect.Play();
        }
        public void UpdateBullet()
        {
            PhysicsUpdate();
            // Size is refreshed on every call, even for a dead bullet, so a texture must already
            // be set.
            size.X = texture.Width * scale;
            size.Y = texture.Height * scale;
            if (exists)
            {
                position = ConvertUnits.ToDisplayUnits(gBody.Position);
                Update();
                // The same force is added on every frame the bullet is live, so it keeps speeding
                // up along direction.
                gBody.ApplyForce(direction);
            }
        }
        public void PhysicsDrawBullets(SpriteBatch spriteBatch, Matrix view)
        {
           if (exists) PhysicsDraw(spriteBatch, view);
        }
        
    }
}
