// Stand-in for Farseer Physics' factories: bodies and fixtures made through Aether.Physics2D.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world, Vector2 position, float rotation)
        {
            return new Body(world, position, rotation);
        }
    }

    public static class FixtureFactory
    {
        /// <summary>One fixture for each convex piece, all on the same body.</summary>
        public static List<Fixture> AttachCompoundPolygon(List<Vertices> list, float density, Body body, object userData)
        {
            var fixtures = new List<Fixture>();
            foreach (var vertices in list)
                fixtures.Add(body.CreateFixture(new Collision.Shapes.PolygonShape(vertices, density), userData));
            return fixtures;
        }

        /// <summary>A box of the given full width and height, its centre at offset on the body.</summary>
        public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body, object userData)
        {
            var rectangle = PolygonTools.CreateRectangle(width / 2, height / 2);
            rectangle.Translate(ref offset);
            return body.CreateFixture(new Collision.Shapes.PolygonShape(rectangle, density), userData);
        }
    }
}
