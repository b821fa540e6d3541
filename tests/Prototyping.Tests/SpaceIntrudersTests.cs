using System;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Prototyping.Tests
{
    public class SpaceIntrudersTests : IDisposable
    {
        private readonly SpaceIntruders game = new SpaceIntruders();

        public SpaceIntrudersTests()
        {
            Input.Hold();
            game.RunOneFrame();
        }

        public void Dispose()
        {
            Input.Hold();
            game.Dispose();
        }

        private Player Player => Input.Get<Player>(game, "player");

        private Vector2 ShipPixels => ConvertUnits.ToDisplayUnits(Player.gBody.Position);

        [Fact]
        public void StartOpensTheWindowWithMusicScrollingBackgroundShipAndCursor()
        {
            Assert.Equal("Space Intruders", game.Window.Title);
            Assert.Equal(1200, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(MediaPlayer.IsRepeating);
            Assert.Equal(new Vector2(600, 360), ShipPixels);

            var tile = Input.Get<ParallaxingBackground>(game, "pB").background[0];
            float y = tile.position.Y;
            Input.Pointer(100, 120);
            Input.Frames(game, 3);
            Assert.True(tile.position.Y > y, "the background tiles scroll down");
            Assert.Equal(new Vector2(100, 120), game.cursor.position);
        }

        [Fact]
        public void ShipFacesThePointerAndThrustsTowardItOnW()
        {
            Input.Pointer(600, 60);
            Input.Hold(Keys.W);
            Input.Frames(game, 20);
            Assert.True(ShipPixels.Y < 355, "the ship moves up toward the pointer");
            Assert.InRange(Math.Abs(ShipPixels.X - 600), 0, 1);
            Assert.InRange(Player.gBody.Rotation, -0.01f, 0.01f);

            // The body's outline is traced from the opaque pixels of the 99 x 75 sprite at scale .5.
            float width = Player.verts.Max(v => v.X) - Player.verts.Min(v => v.X);
            Assert.InRange(width * SpaceIntruders.displayToSimRatio, 45, 50);
        }

        [Fact]
        public void FlightKeysBackAwayStrafeAndBrakeButThrustStopsNearThePointer()
        {
            Input.Pointer(620, 330);
            Input.Hold(Keys.W);
            Input.Frames(game, 10);
            Assert.Equal(Vector2.Zero, Player.gBody.LinearVelocity);

            Input.Pointer(600, 60);
            Input.Hold(Keys.S);
            Input.Frames(game, 10);
            Assert.True(Player.gBody.LinearVelocity.Y > 0, "S backs away from the pointer");

            Input.Hold(Keys.A);
            Input.Frames(game, 10);
            float leftward = Player.gBody.LinearVelocity.X;
            Assert.True(leftward < 0, "A strafes left of the pointer's line");
            Input.Hold(Keys.D);
            Input.Frames(game, 10);
            Assert.True(Player.gBody.LinearVelocity.X > leftward, "D strafes right");

            Input.Hold(Keys.LeftShift);
            Input.Frames(game, 1);
            float speed = Player.gBody.LinearVelocity.Length();
            Input.Frames(game, 10);
            Assert.True(Player.gBody.LinearVelocity.Length() < speed * 0.7f, "LeftShift brakes");
        }

        [Fact]
        public void SpaceFiresOneBulletPerPressTowardThePointer()
        {
            Input.Pointer(600, 60);
            Input.Hold(Keys.Space);
            Input.Frames(game, 3);
            Assert.Single(Player.bullets, b => b.exists);

            Input.Hold();
            Input.Frames(game, 1);
            Input.Hold(Keys.Space);
            Input.Frames(game, 1);
            Assert.Equal(2, Player.bullets.Count(b => b.exists));

            Bullet first = Player.bullets[0];
            float y = first.gBody.Position.Y;
            Input.Frames(game, 5);
            Assert.True(first.gBody.Position.Y < y, "the bullet flies toward the pointer");
            Assert.NotNull(first.effect);
        }

        [Fact]
        public void BulletPoolIsReusedInTurn()
        {
            for (int i = 0; i < 50; i++)
            {
                Input.Hold(Keys.Space);
                Input.Frames(game, 1);
                Input.Hold();
                Input.Frames(game, 1);
            }
            Assert.Equal(49, Player.bullets.Count(b => b.exists));
            Assert.False(Player.bullets[49].exists);
        }

        [Fact]
        public void EscapeClosesTheWindow()
        {
            bool exiting = false;
            game.Exiting += (s, e) => exiting = true;
            Input.Hold(Keys.Escape);
            game.Run();
            Assert.True(exiting);
        }
    }
}
