// Stand-in for Farseer Physics' Collision namespaces: the polygon shape, handed on to
// Aether.Physics2D.
using FarseerPhysics.Common;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        internal Aether.Collision.Shapes.Shape Inner;
    }

    public class PolygonShape : Shape
    {
        public PolygonShape(Vertices vertices, float density)
        {
            Inner = new Aether.Collision.Shapes.PolygonShape(vertices, density);
        }
    }
}

namespace FarseerPhysics.Collision { }
