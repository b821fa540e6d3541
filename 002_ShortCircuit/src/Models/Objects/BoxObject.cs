using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Factories;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// A physics object with one box fixture of the given dimension. scale is the dimension over
    /// the texture's size, so a draw at scale fills the dimension.
    /// </summary>
    public abstract class BoxObject : PhysicsObject
    {
        protected BoxObject(Texture2D texture, Vector2 pos, Vector2 dimension)
            : base(texture, pos)
        {
            this.dimension = dimension;
            scale = new Vector2(dimension.X / texture.Width, dimension.Y / texture.Height);
        }

        protected override void CreateShape()
        {
            fixture = FixtureFactory.AttachRectangle(dimension.X, dimension.Y, density, Vector2.Zero, body, this);
        }
    }
}
