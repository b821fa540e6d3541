// Stand-in for Farseer Physics' DebugViewXNA: draws the physics world's shapes through
// Aether.Physics2D.Diagnostics' DebugView, which reads Content/DiagnosticsFont.xnb.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using Aether = nkast.Aether.Physics2D;

namespace FarseerPhysics
{
    /// <summary>
    /// Only ContactNormals is defined here, whereas Farseer's DebugViewFlags also has Shape, Joint,
    /// AABB, DebugPanel and other flags.
    /// </summary>
    [System.Flags]
    public enum DebugViewFlags
    {
        ContactNormals = Aether.Diagnostics.DebugViewFlags.ContactNormals
    }
}

namespace FarseerPhysics.DebugView
{
    public class DebugViewXNA
    {
        private readonly Aether.Diagnostics.DebugView inner;

        public DebugViewXNA(World world)
        {
            inner = new Aether.Diagnostics.DebugView(world.Inner);
        }

        public Color DefaultShapeColor
        {
            get { return inner.DefaultShapeColor; }
            set { inner.DefaultShapeColor = value; }
        }

        public Color SleepingShapeColor
        {
            get { return inner.SleepingShapeColor; }
            set { inner.SleepingShapeColor = value; }
        }

        public void AppendFlags(DebugViewFlags flags)
        {
            inner.AppendFlags((Aether.Diagnostics.DebugViewFlags)flags);
        }

        public void LoadContent(GraphicsDevice device, ContentManager content)
        {
            inner.LoadContent(device, content, null);
        }

        public void RenderDebugData(ref Matrix projection, ref Matrix view)
        {
            inner.RenderDebugData(ref projection, ref view, null, null, null, null, 1f);
        }
    }
}
