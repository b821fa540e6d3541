using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;

namespace ShortCircuit.Views
{
    /// <summary>
    /// Draws every screen of the game through one SpriteBatch. The menus draw in window pixels,
    /// the level in sim units through the camera's transform, and the HUD in window pixels
    /// divided by the ConvertUnits ratio. Sprite strips hold their frames side by side, and a
    /// sprite's scale is per texel of one frame; sprites are drawn about the frame's centre.
    /// </summary>
    public class LevelView
    {
        public const int WINDOW_WIDTH = 900;
        public const int WINDOW_HEIGHT = 700;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Dictionary<string, SpriteFont> fonts;
        private SpriteFont font;
        private Matrix transform;

        public LevelView(Game game)
        {
            graphics = new GraphicsDeviceManager(game);
            graphics.PreferredBackBufferWidth = WINDOW_WIDTH;
            graphics.PreferredBackBufferHeight = WINDOW_HEIGHT;
        }

        public void Initialize(Game game)
        {
            spriteBatch = new SpriteBatch(game.GraphicsDevice);
        }

        public void LoadContent(ContentManager content)
        {
            font = content.Load<SpriteFont>("fonts\\Font");
            fonts = new Dictionary<string, SpriteFont>();
            fonts["Font"] = font;
            fonts["Italics"] = content.Load<SpriteFont>("fonts\\Italics");
        }

        /// <summary>
        /// A pass in window pixels (the menus). It does not clear the window: the pause menu is
        /// drawn over the frozen level, and every other menu covers the window.
        /// </summary>
        public void BeginSpritePass(BlendState blend)
        {
            transform = Matrix.Identity;
            spriteBatch.Begin(SpriteSortMode.Deferred, blend, SamplerState.LinearClamp, null, null, null, transform);
        }

        /// <summary>A pass through the given transform (the level, through the camera's).</summary>
        public void BeginSpritePass(BlendState blend, Matrix transform)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            this.transform = transform;
            spriteBatch.Begin(SpriteSortMode.Deferred, blend, SamplerState.LinearClamp, null, null, null, transform);
        }

        /// <summary>
        /// The HUD pass, drawn over the level. The HUD places its items in window pixels divided
        /// by the ConvertUnits ratio, so the pass scales by that ratio; the inverse of the camera's
        /// transform that the caller hands in undoes the level's transform, which this fresh pass
        /// does not carry.
        /// </summary>
        public void BeginSpritePass2(BlendState blend, Matrix inverseCamera)
        {
            transform = Matrix.CreateScale(ConvertUnits.ToDisplayUnits(1f));
            spriteBatch.Begin(SpriteSortMode.Deferred, blend, SamplerState.LinearClamp, null, null, null, transform);
        }

        public void EndSpritePass()
        {
            spriteBatch.End();
        }

        public void DrawButton(Texture2D texture, Rectangle rect)
        {
            spriteBatch.Draw(texture, rect, Color.White);
        }

        public void DrawText(string text, Color color, Vector2 position, Vector2 scale)
        {
            spriteBatch.DrawString(font, text, position, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        public void DrawString2(string text, float x, float y, float scale, string fontName, Color color)
        {
            SpriteFont f;
            if (!fonts.TryGetValue(fontName, out f))
                f = font;
            spriteBatch.DrawString(f, text, new Vector2(x, y), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>The HUD's queue bar, along the bottom of the window.</summary>
        public void DrawHUD2(Texture2D texture, Color color, Vector2 scale, float rotation)
        {
            float bottom = ConvertUnits.ToSimUnits((float)graphics.GraphicsDevice.Viewport.Height);
            spriteBatch.Draw(texture, new Vector2(0, bottom - texture.Height * scale.Y), null, color, rotation, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws over the whole window whatever the pass's transform: stretched to the window when
        /// stretch is set, otherwise at its own pixel size in the window's centre.
        /// </summary>
        public void DrawOverlay(Texture2D texture, Color color, bool stretch)
        {
            Viewport view = graphics.GraphicsDevice.Viewport;
            Matrix toWorld = Matrix.Invert(transform);
            float pixel = 1f / transform.M11;
            Vector2 size = stretch ? new Vector2(view.Width, view.Height) : new Vector2(texture.Width, texture.Height);
            Vector2 corner = (new Vector2(view.Width, view.Height) - size) / 2;
            Vector2 scale = size / new Vector2(texture.Width, texture.Height) * pixel;
            spriteBatch.Draw(texture, Vector2.Transform(corner, toWorld), null, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        public void DrawSprite(Texture2D texture, Color color, Vector2 position, Vector2 scale, float rotation)
        {
            DrawSprite(texture, color, position, scale, SpriteEffects.None, rotation, 0, 1);
        }

        public void DrawSprite(Texture2D texture, Color color, Vector2 position, Vector2 scale, float rotation, int frame, int frames)
        {
            DrawSprite(texture, color, position, scale, SpriteEffects.None, rotation, frame, frames);
        }

        /// <summary>Draws the first frame of a strip of the given number of frames.</summary>
        public void DrawSprite(Texture2D texture, Color color, Vector2 position, Vector2 scale, float rotation, SpriteEffects effects, int frames)
        {
            DrawSprite(texture, color, position, scale, effects, rotation, 0, frames);
        }

        public void DrawSprite(Texture2D texture, Color color, Vector2 position, Vector2 scale, SpriteEffects effects, float rotation, int frame, int frames)
        {
            int width = texture.Width / frames;
            Rectangle source = new Rectangle(((frame % frames) + frames) % frames * width, 0, width, texture.Height);
            Vector2 origin = new Vector2(width / 2f, texture.Height / 2f);
            spriteBatch.Draw(texture, position, source, color, rotation, origin, scale, effects, 0f);
        }
    }
}
