/*
 * Runs the SpaceIntruders game one frame at a time, with keys and pointer set through the Input
 * helper, and checks the game's state, read from private fields by reflection where it is not
 * public. xUnit makes a new test object, and so a new game, for each test. The constructor
 * releases every key and runs one frame so the player, background and enemy manager exist before a
 * test reads them. Ship positions are compared in pixels by converting the body's simulation
 * position through ConvertUnits.
 */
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
            // MonoGame's key list is static, so keys held by an earlier test would still be down
            // without this release.
            Input.Hold();
            game.RunOneFrame();
        }

        public void Dispose()
        {
            // Releasing keys before disposal leaves the shared key list empty for whatever runs
            // next.
            Input.Hold();
            game.Dispose();
        }

        /// <summary>
        /// Read anew on each use from the private field named player, so a test always sees the
        /// game's current object.
        /// </summary>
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
            // The ship starts at the centre of the 1200 x 720 back buffer.
            Assert.Equal(new Vector2(600, 360), ShipPixels);

            var tile = Input.Get<ParallaxingBackground>(game, "pB").background[0];
            float y = tile.position.Y;
            Input.Pointer(100, 120);
            // Three frames are enough for the tiles to move and for the cursor to land exactly on
            // the pointer.
            Input.Frames(game, 3);
            Assert.True(tile.position.Y > y, "the background tiles scroll down");
            Assert.Equal(new Vector2(100, 120), game.cursor.position);
        }

        [Fact]
        public void ShipFacesThePointerAndThrustsTowardItOnW()
        {
            // With the pointer straight above the ship at (600, 360), facing it gives a rotation
            // near zero and thrust moves the ship only in Y, so X stays within a pixel of 600.
            Input.Pointer(600, 60);
            Input.Hold(Keys.W);
            Input.Frames(game, 20);
            Assert.True(ShipPixels.Y < 355, "the ship moves up toward the pointer");
            Assert.InRange(Math.Abs(ShipPixels.X - 600), 0, 1);
            Assert.InRange(Player.gBody.Rotation, -0.01f, 0.01f);

            // The body's outline is traced from the opaque pixels of the 99 x 75 sprite at scale .5.
            float width = Player.verts.Max(v => v.X) - Player.verts.Min(v => v.X);
            // Simulation width times displayToSimRatio gives pixels: the full sprite would be 99 x
            // .5 = 49.5 px, and transparent edge columns can make the outline a little narrower,
            // hence 45 to 50.
            Assert.InRange(width * SpaceIntruders.displayToSimRatio, 45, 50);
        }

        [Fact]
        public void FlightKeysBackAwayStrafeAndBrakeButThrustStopsNearThePointer()
        {
            // The pointer at (620, 330) is about 36 px from the ship at (600, 360), close enough
            // that ten frames of W leave the body at rest.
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
            // Kept so that D is judged by raising X velocity above this value, not by making it
            // positive.
            float leftward = Player.gBody.LinearVelocity.X;
            Assert.True(leftward < 0, "A strafes left of the pointer's line");
            Input.Hold(Keys.D);
            Input.Frames(game, 10);
            Assert.True(Player.gBody.LinearVelocity.X > leftward, "D strafes right");

            Input.Hold(Keys.LeftShift);
            // One frame of LeftShift first, so the speed measured is the one braking starts from;
            // ten more frames must take it below 70 percent.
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
            // Three frames with Space held still give one live bullet, so a shot needs a new
            // press.
            Assert.Single(Player.bullets, b => b.exists);

            Input.Hold();
            // One frame with no keys lets the next Space count as a new press.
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
            Assert.Equal(50, Player.bullets.Count(b => b.exists));

            // The next shot reuses the first slot, and its old body leaves the world.
            object oldBody = Input.Get<object>(Player.bullets[0].gBody, "Inner");
            Input.Hold(Keys.Space);
            Input.Frames(game, 1);
            Assert.NotSame(oldBody, Input.Get<object>(Player.bullets[0].gBody, "Inner"));
            // Inner is the Aether body behind the wrapper; a null World shows it left the
            // simulation.
            Assert.Null(((nkast.Aether.Physics2D.Dynamics.Body)oldBody).World);
        }

        [Fact]
        public void EnemiesFlyInFromBothSidesChaseTheShipAndTenHitsRemoveOne()
        {
            var ships = Input.Get<EnemyManager>(game, "eM").randomShips;
            // Ten enemies start live, five left of x 0 and five right of the screen width.
            Assert.Equal(10, ships.Count(e => e.exists));
            Assert.Equal(5, ships.Count(e => e.exists && e.position.X < 0));
            Assert.Equal(5, ships.Count(e => e.exists && e.position.X > SpaceIntruders.CscreenW));

            // The ship flies off to the right; the enemies turn after it.
            Input.Pointer(1100, 360);
            Input.Hold(Keys.W);
            // Thirty frames of W toward a pointer on the right carry the ship well past its start
            // at x 600.
            Input.Frames(game, 30);
            Input.Hold();
            Assert.True(Player.position.X > 605, "the ship's screen position follows its body");
            Enemy chaser = ships[0];
            Vector2 before = chaser.position;
            Input.Frames(game, 5);
            Vector2 toShip = Vector2.Normalize(Player.position - before);
            // The enemy must move more than 3 px along the line to the ship in five frames.
            Assert.True(Vector2.Dot(chaser.position - before, toShip) > 3, "the enemy closes in on the ship");

            // An enemy in the line of fire takes one health a hit, and is gone after ten.
            Enemy target = ships[5];
            // Placed 250 px straight above the ship, with the pointer above both, so every shot
            // passes through it.
            target.position = Player.position + new Vector2(0, -250);
            Input.Pointer((int)Player.position.X, 20);
            // Each shot is one pressed frame and four released ones; 40 shots leave room for the
            // ten hits that remove the enemy.
            for (int shot = 0; shot < 40 && target.exists; shot++)
            {
                Input.Hold(Keys.Space);
                Input.Frames(game, 1);
                Input.Hold();
                Input.Frames(game, 4);
            }
            Assert.True(target.health <= 0);
            Assert.False(target.exists);
        }

        [Fact]
        public void EnemiesFireAtTheShipUntilItsHealthRunsOutAndEveryEnemyStops()
        {
            var eM = Input.Get<EnemyManager>(game, "eM");
            Enemy shooter = eM.randomShips[0];
            shooter.position = Player.position + new Vector2(300, 0);
            Bullet shot = shooter.bullets[0];
            // Waits up to 130 frames for the enemy's first bullet to go live.
            for (int frame = 0; frame < 130 && !shot.exists; frame++)
                Input.Frames(game, 1);
            Assert.True(shot.exists, "the ship fires within its timer's cycle");
            float gap = Vector2.Distance(shot.gBody.Position, Player.gBody.Position);
            Input.Frames(game, 10);
            Assert.True(Vector2.Distance(shot.gBody.Position, Player.gBody.Position) < gap - 0.1f, "the bullet flies at the ship");

            // Health 2 shortens the wait for enemy fire to finish the ship within 600 frames.
            Player.health = 2;
            for (int frame = 0; frame < 600 && Player.exists; frame++)
                Input.Frames(game, 1);
            Assert.False(Player.exists);
            Assert.All(eM.randomShips, e => Assert.False(e.exists || e.genericTimer.start));
        }

        [Fact]
        public void CollisionManagerParksTheHittingBulletAndTakesOneHealth()
        {
            var eM = Input.Get<EnemyManager>(game, "eM");
            var cM = Input.Get<CollisionManager>(game, "cM");
            Enemy enemy = eM.randomShips[0];
            // playerColliding is called directly on rectangles set by hand, so only the collision
            // rules are tested, with no frame run; the 9 x 27 bullet at (310, 310) lies inside the
            // 50 x 50 enemy at (300, 300).
            enemy.rectangle = new Rectangle(300, 300, 50, 50);
            Bullet shot = Player.bullets[3];
            shot.exists = true;
            shot.rectangle = new Rectangle(310, 310, 9, 27);
            cM.playerColliding(Player, eM);
            Assert.Equal(9, enemy.health);
            Assert.False(shot.exists);
            Assert.Equal(new Vector2(-1000, -1000), shot.position);
            Assert.False(shot.rectangle.Intersects(enemy.rectangle));

            // Two bullets in one pass take a ship below zero; it is parked off screen all the same.
            Enemy doomed = eM.randomShips[1];
            doomed.health = 1;
            doomed.position = new Vector2(300, 500);
            doomed.rectangle = new Rectangle(300, 500, 50, 50);
            Player.bullets[4].rectangle = Player.bullets[5].rectangle = new Rectangle(310, 510, 9, 27);
            cM.playerColliding(Player, eM);
            // Both bullets count in one pass, so health 1 drops to -1 rather than stopping at
            // zero.
            Assert.Equal(-1, doomed.health);
            // The enemy is moved to (-100, -100) only after frames run, not inside
            // playerColliding.
            Input.Frames(game, 2);
            Assert.Equal(new Vector2(-100, -100), doomed.position);

            // An enemy bullet that reaches the ship takes its health; at zero every enemy stops.
            Player.rectangle = new Rectangle(600, 300, 50, 40);
            Player.health = 1;
            Bullet enemyShot = eM.randomShips[2].bullets[0];
            enemyShot.rectangle = new Rectangle(610, 310, 9, 27);
            cM.playerColliding(Player, eM);
            Assert.Equal(new Vector2(1000, 1000), enemyShot.position);
            Assert.False(Player.exists);
            Assert.All(eM.randomShips, e => Assert.False(e.exists));
        }

        [Fact]
        public void EscapeClosesTheWindow()
        {
            bool exiting = false;
            // MonoGame raises Exiting as Run ends, and Run returns once Escape, held from the
            // first frame, makes the game exit.
            game.Exiting += (s, e) => exiting = true;
            Input.Hold(Keys.Escape);
            game.Run();
            Assert.True(exiting);
        }
    }
}
