// Stand-in for Farseer Physics' Common namespaces: outlines, texture tracing and convex
// decomposition, handed on to Aether.Physics2D.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics.Common
{
    /// <summary>A polygon outline; Scale, Translate and GetCentroid come from Aether's.</summary>
    public class Vertices : Aether.Common.Vertices
    {
        public Vertices() { }

        public Vertices(IEnumerable<Vector2> vertices) : base(vertices) { }
    }

    public static class PolygonTools
    {
        /// <summary>Traces the outline of the opaque pixels of a texture's data.</summary>
        public static Vertices CreatePolygon(uint[] data, int width)
        {
            return new Vertices(Aether.Common.PolygonTools.CreatePolygon(data, width));
        }

        /// <summary>A box centred on the origin, given its half width and half height.</summary>
        public static Vertices CreateRectangle(float hx, float hy)
        {
            return new Vertices(Aether.Common.PolygonTools.CreateRectangle(hx, hy));
        }
    }
}

namespace FarseerPhysics.Common.Decomposition
{
    public enum TriangulationAlgorithm
    {
        Bayazit
    }

    public static class Triangulate
    {
        /// <summary>Splits an outline, which may be concave, into convex pieces.</summary>
        public static List<Vertices> ConvexPartition(Vertices vertices, TriangulationAlgorithm algorithm, bool discardAndFixInvalid, float tolerance)
        {
            var parts = Aether.Common.Decomposition.Triangulate.ConvexPartition(vertices,
                Aether.Common.Decomposition.TriangulationAlgorithm.Bayazit, discardAndFixInvalid, tolerance, false);
            return parts.ConvertAll(p => new Vertices(p));
        }
    }
}

namespace FarseerPhysics.Common.PhysicsLogic { }
namespace FarseerPhysics.Controllers { }
