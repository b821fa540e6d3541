using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Factories;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// A physics object shaped by an outline, which may be concave: it is split into convex
    /// pieces, all on one body. The points are in world (sim) units and the body sits at the
    /// origin.
    /// </summary>
    public abstract class PolygonObject : PhysicsObject
    {
        private Vertices outline;

        protected PolygonObject(Texture2D texture, Vector2[] points, Vector2 scale)
            : base(texture, Vector2.Zero)
        {
            outline = new Vertices(points);
            this.scale = scale;
        }

        protected override void CreateShape()
        {
            List<Vertices> parts = Triangulate.ConvexPartition(outline, TriangulationAlgorithm.Bayazit, true, .001f);
            fixture = FixtureFactory.AttachCompoundPolygon(parts, density, body, this)[0];
        }
    }
}
