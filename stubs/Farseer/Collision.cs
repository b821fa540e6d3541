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
        /// <summary>
        /// Aether leaves the centroid of a polygon of density 0 at the origin, and then pushes
        /// other bodies through it; so such a polygon's mass data is worked out at density 1
        /// first (its mass then counts only on a moving body, which the games never give such a
        /// polygon).
        /// </summary>
        public PolygonShape(Vertices vertices, float density)
        {
            Inner = new Aether.Collision.Shapes.PolygonShape(vertices, density > 0 ? density : 1);
            Inner.Density = density;
        }
    }
}

namespace FarseerPhysics.Collision { }
