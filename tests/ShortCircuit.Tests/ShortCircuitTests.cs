/*
 * Drives ShortCircuit's GameEngine two ways: whole engine frames, and play steps through a
 * GameController the test builds and updates with its own InputController and clock. Private
 * fields of the engine, menus and controllers are read by name through reflection with Get. The
 * constructor releases every key and runs one frame so the menu exists before any click, and
 * Dispose releases keys again. Play, Run, Put and Press place the player by tile and step frames
 * in the engine's Update-then-DrawLevel order, while StartWithSpace, ReachExit and Tap do the same
 * through real engine frames and held keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ShortCircuit.Controllers;
using ShortCircuit.Models;
using ShortCircuit.Models.Objects;
using ShortCircuit.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShortCircuit.Tests
{
    /// <summary>
    /// Runs GameEngine frame by frame. Keys reach the engine's own InputController through
    /// MonoGame's key list; clicks go through an InputController of the test's own into the
    /// engine's MenuController, whose state the engine acts on in its next frame.
    /// </summary>
    public class ShortCircuitTests : IDisposable
    {
        private readonly GameEngine game = new GameEngine();
        /// <summary>
        /// One input object serves both clicks and the play helpers; its fields are set by hand and
        /// never read from devices.
        /// </summary>
        private readonly InputController input = new InputController();

        public ShortCircuitTests()
        {
            Hold();
            // This first frame creates the menu and controllers that the property getters below
            // read.
            game.RunOneFrame();
        }

        public void Dispose()
        {
            Hold();
            game.Dispose();
        }

        private MenuController Menus => Get<MenuController>(game, "menuController");

        private MenuModel Menu => Menus.menu;

        /// <summary>
        /// Read anew each time because the engine replaces its controller, for example after R
        /// following a win.
        /// </summary>
        private GameController Game => Get<GameController>(game, "gameController");

        private static void Hold(params Keys[] keys)
        {
            // SetKeys replaces the whole held set, so Hold() with no keys releases everything.
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        private static T Get<T>(object owner, string field)
        {
            // GetField gives null for an unknown name, so a renamed field shows up as a
            // NullReferenceException here; Public is included so public fields can be read the
            // same way.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        private void Point(int x, int y)
        {
            input.mouse = new Point(x, y);
            // One menu update at a sixtieth of a second; no engine frame runs, so state changes
            // the engine acts on wait for Frames.
            Menus.Update(input, 1 / 60f);
        }

        /// <summary>Pressed on one frame and let go on the next, over the window pixel x, y.</summary>
        private void Click(int x, int y)
        {
            // The first update sees the button pressed after being released, the second sees it
            // released after being pressed; the order reads to the menu as one press and one
            // release over x, y.
            input.LeftMouse = ButtonState.Pressed;
            Point(x, y);
            input.PrevLeftMouse = ButtonState.Pressed;
            input.LeftMouse = ButtonState.Released;
            Point(x, y);
            // Reset so the next click again starts from a released button.
            input.PrevLeftMouse = ButtonState.Released;
        }

        private void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        [Fact]
        public void StartMenuButtonsTogglesAboutAndTheChipKey()
        {
            Assert.Equal(MenuState.Start, Menu.menuState);
            Point(100, 430);
            // The point (100, 430) lies inside the start button, which spans x 60 to 266 and y 400
            // to 473.
            Assert.Equal(new Rectangle(60, 400, 206, 73), Get<Rectangle>(Menu, "startRect"));

            Click(850, 30);
            Click(800, 30);
            // The engine applies the menu's sound flag to the media player and sound effects only
            // on a frame, hence Frames(1) before the checks.
            Frames(1);
            Assert.False(Menu.sound);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Assert.Equal(0f, SoundEffect.MasterVolume);

            Click(850, 650);
            Assert.True(Get<bool>(Menu, "showCredits"));
            // While credits are shown, a click on the start button leaves the menu on Start.
            Click(100, 430);
            Assert.Equal(MenuState.Start, Menu.menuState);
            Click(630, 155);
            Assert.False(Get<bool>(Menu, "showCredits"));

            Hold(Keys.Space);
            Frames(1);
            Assert.Equal(MenuState.Play, Menu.menuState);
            // Space on the start menu starts play on level 101.
            Assert.Equal("101", Game.levelNumber);
        }

        [Fact]
        public void LevelSelectShowsTheSectorsLevelsInOrderAndPlaysTheOneClicked()
        {
            Click(160, 535);
            Assert.Equal(MenuState.LevelSelect, Menu.menuState);
            Click(440, 590);
            Assert.Equal(MenuState.Start, Menu.menuState);
            Click(160, 535);

            // The three levels are listed in order, and their rectangles run left to right.
            Assert.Equal(new[] { "101", "102", "201" }, Menu.levelnums);
            Assert.True(Menu.levelRects[0].Right < Menu.levelRects[1].Left);
            Click(435, 240);
            Assert.Equal(2, Menu.worldNum);
            Rectangle sector2First = Menu.levelRects[2];
            // Once sector 2 is chosen, the third rectangle belongs to level 201.
            Click(sector2First.Center.X, sector2First.Center.Y);
            Assert.Equal(MenuState.Play, Menu.menuState);

            Frames(1);
            Assert.Equal("201", Game.levelNumber);
        }

        /// <summary>Game.Exit, at the end of the frame, tells the platform to end the run loop.</summary>
        private bool Exiting
        {
            get
            {
                // Reads MonoGame's non-public Platform field and its _isExiting counter, so this
                // depends on those internal names.
                object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                return Get<int>(platform, "_isExiting") > 0;
            }
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            Click(100, 630);
            Assert.Equal(MenuState.Exit, Menu.menuState);
            // The menu only sets the Exit state; the engine starts the exit on its next frame.
            Frames(1);
            Assert.True(Exiting);
        }

        [Fact]
        public void TheExitKeyEndsTheProgram()
        {
            Hold(Keys.Escape);
            Frames(1);
            Assert.True(Exiting);
        }

        [Fact]
        public void NewGameBuildsLevel101AndThePlayerLandsOnItsFloor()
        {
            Click(100, 430);
            Frames(1);
            LevelModel level = Game.level;
            Assert.Equal("101", Game.levelNumber);
            Assert.Equal(5, level.platformList.Count);
            Assert.NotNull(level.exit);

            // Ninety frames let the player fall onto the floor and settle.
            Frames(90);
            Player player = level.player;
            Assert.False(player.gameOver);
            Assert.True(player.IsGrounded);
            // The player's feet, centre plus half the height, must rest within 0.05 m above y 7.
            Assert.InRange(player.Position.Y + player.Height / 2, 6.95f, 7f);
        }

        [Fact]
        public void EachElementOfALevelFileMakesItsLevelModelCall()
        {
            ContentManager content = Get<ContentManager>(game, "content");
            LevelModel level = LevelCreator.ReadXMLFile(content, "Content\\Levels\\level101.xml");

            Assert.Equal(100, level.numTilesX);
            Assert.Equal(30, level.numTilesY);
            // gridPlatform is indexed by column then row.
            Assert.True(level.gridPlatform[12, 27] && level.gridPlatform[1, 21] && !level.gridPlatform[12, 26]);
            Assert.NotNull(level.player);
            Assert.NotNull(level.exit);
            var sensors = level.objList.OfType<SensorObject>().GroupBy(s => s.Type).ToDictionary(g => g.Key, g => g.Count());
            foreach (SensorType t in new[] { SensorType.BOOST, SensorType.SLIDE, SensorType.TELEPORT, SensorType.SHOOT,
                SensorType.SNAPSHOT, SensorType.CHECKPOINT, SensorType.ENTRY, SensorType.EXIT })
                Assert.Equal(1, sensors[t]);
            Assert.Equal(2, sensors[SensorType.CAMERA_ADJUST]);
            var obstacles = level.objList.OfType<Obstacle2>().GroupBy(o => o.Type).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(3, obstacles[ObstacleType2.Ceiling]);
            Assert.Equal(2, obstacles[ObstacleType2.Hazard]);
            Assert.Equal(1, obstacles[ObstacleType2.Breakable]);
            Assert.Equal(1, obstacles[ObstacleType2.FireNozzle]);
            Assert.Equal(3, obstacles[ObstacleType2.Fire]);
            // Two enemies, one image and the tutorial text come from the same file.
            Assert.Equal(2, level.objList.OfType<Enemy>().Count());
            Assert.Single(level.imgList);
            Assert.Equal("ARROWS MOVE, UP JUMPS", level.textList.First().text);

            // A level wider and taller than 100 tiles gets tile arrays to match.
            LevelModel large = new LevelModel(content);
            // Tile 140, 110 lies past 100 in both directions, so the set succeeds only if
            // setBounds sized the grid to 150 x 120.
            large.setBounds(new Point(150, 120));
            large.AddTile(new Point(140, 110), "ground");
            Assert.True(large.gridPlatform[140, 110]);
        }

        // ---- Play (S3–S8) through GameController, on level 101: its ground's top row is 29, so a
        // standing player's centre is at y 6.8 m, and tile X ends at x X/4 m.
        private float clock;

        /// <summary>
        /// The engine's level view, passed to DrawLevel so these frames match the engine's own.
        /// </summary>
        private LevelView View => Get<LevelView>(game, "level");

        /// <summary>The controller New Game makes, run past the entry animation.</summary>
        private GameController Play(int entryFrames = 60)
        {
            // A controller of the test's own on level 101, sharing only the engine's content
            // manager; Play(0) skips the entry frames so timed behaviour counts from the level's
            // start.
            GameController gc = new GameController(game, Get<ContentManager>(game, "content"), "101");
            Run(gc, entryFrames);
            return gc;
        }

        /// <summary>Frames as GameEngine runs them: Update, then DrawLevel (which ends a teleport).</summary>
        private void Run(GameController gc, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                // clock keeps rising across all Run calls in a test and is passed as total time,
                // with 1/60 s as each step.
                gc.Update(input, 1 / 60f, clock += 1 / 60f);
                gc.DrawLevel(View);
            }
        }

        private static Player Put(GameController gc, float tileX, float y = 6.8f)
        {
            Player p = gc.level.player;
            // Tiles are a quarter metre, so Put(gc, 45) sets x to 11.25 m.
            p.Position = new Vector2(tileX / 4, y);
            return p;
        }

        private void Press(GameController gc, Action<bool> key)
        {
            // One frame with the key down and one with it up, so an action taken on a new press
            // fires once.
            key(true);
            Run(gc, 1);
            key(false);
            Run(gc, 1);
        }

        private static HUDModel Hud(GameController gc) => Get<HUDModel>(gc, "hm");

        private static bool Has<T>(GameController gc, Func<T, bool> test) => gc.level.objList.OfType<T>().Any(test);

        [Fact]
        public void PlayMovesJumpsTheCameraFollowsWithinTheLevelAndFallingOutKills()
        {
            GameController gc = Play();
            Player p = gc.level.player;
            Assert.False(p.disable);
            Assert.True(p.IsGrounded);
            float x = p.Position.X, y = p.Position.Y;
            input.Movement = 1;
            Run(gc, 15);
            input.Movement = 0;
            // Fifteen frames must move the player over 0.3 m while holding speed near a 3.5 m/s
            // cap.
            Assert.True(p.Position.X > x + 0.3f && p.LinearVelocity.X <= 3.51f);
            Press(gc, on => input.Jumping = on);
            Run(gc, 14);
            Assert.True(p.Position.Y < y - 0.4f);
            Run(gc, 60);
            Assert.InRange(p.Position.Y, y - 0.02f, y + 0.02f);

            Put(gc, 45);
            Run(gc, 60);
            // At tile 45 (11.25 m) the camera centres on the player, within 0.1 m.
            Assert.InRange(gc.camera.Position.X, 11.15f, 11.35f);
            Put(gc, 95);
            Run(gc, 60);
            // At tile 95 the camera stops 450 / Scale short of the level's right edge, which is 25
            // m (100 tiles / 4).
            Assert.Equal(25 - 450 / gc.camera.Scale, gc.camera.Position.X, 3);

            Put(gc, 21);
            Run(gc, 40);
            // From tile 21 the player falls out of the level and dies within 40 frames.
            Assert.True(p.gameOver);
        }

        [Fact]
        public void ChipsAreQueuedAndUsedTheLaserAndTheDashBreakTheCrate()
        {
            GameController gc = Play();
            Put(gc, 70);
            Run(gc, 2);
            // Touching the chip near tile 70 puts a SHOOT chip at the front of the queue.
            Assert.Equal(SensorType.SHOOT, Hud(gc).Peek().Type);
            Put(gc, 27);
            Run(gc, 2);
            Press(gc, on => input.UsingChip = on);
            Assert.True(Hud(gc).isEmpty);
            Assert.True(Has<Laser>(gc, l => l.playerLaser));
            Run(gc, 30);
            Assert.False(Has<Obstacle2>(gc, o => o.Type == ObstacleType2.Breakable));

            // Restarting to the checkpoint brings the crate back, as the check after 45 frames
            // shows.
            gc.RestartToCheckpoint();
            Run(gc, 45);
            Assert.True(Has<Obstacle2>(gc, o => o.Type == ObstacleType2.Breakable));
            Put(gc, 25);
            Run(gc, 2);
            Player p = Put(gc, 27);
            Run(gc, 2);
            Press(gc, on => input.UsingChip = on);
            Assert.True(p.isSliding);
            Run(gc, 40);
            Assert.False(Has<Obstacle2>(gc, o => o.Type == ObstacleType2.Breakable));
            // Having broken the crate, the dash carries the player past 8 m, tile 32.
            Assert.True(p.Position.X > 8f);
        }

        [Fact]
        public void HazardsAndEnemiesKillTheLevelRestartsAndTheLaserKillsAnEnemy()
        {
            GameController gc = Play();
            LevelModel first = gc.level;
            Player p = Put(gc, 40.5f);
            Run(gc, 2);
            // Tile 40.5 (10.125 m) is on a hazard, which kills at once.
            Assert.True(p.gameOver);
            Assert.False(p.restart);
            Run(gc, 20);
            Assert.True(p.restart, "set once the death strip has played");
            Run(gc, 32);
            // About 32 frames after restart is set, a new LevelModel replaces the old one and the
            // player is held during the entry, near 0.75 m.
            Assert.NotSame(first, gc.level);
            Assert.True(gc.level.player.disable);
            Assert.InRange(gc.level.player.Position.X, 0.7f, 0.8f);

            Run(gc, 45);
            Enemy hover = gc.level.objList.OfType<Enemy>().Single(e => e.Position.X < 15);
            p = Put(gc, hover.Position.X * 4, hover.Position.Y);
            Run(gc, 2);
            Assert.True(p.gameOver);
            // Ninety-five frames cover the death, restart and entry before the walker test.
            Run(gc, 95);

            Enemy walker = gc.level.objList.OfType<Enemy>().Single(e => e.Position.X > 15);
            Put(gc, 70);
            Run(gc, 2);
            Put(gc, 72);
            Run(gc, 2);
            Press(gc, on => input.UsingChip = on);
            Run(gc, 30);
            // The chip picked up near tile 70 is the laser, fired from tile 72 toward the walker.
            Assert.True(walker.hit);
        }

        [Fact]
        public void AWalkerTurnsAtItsBoundAndWalksBackAnimated()
        {
            GameController gc = Play(0);
            Enemy walker = gc.level.objList.OfType<Enemy>().Single(e => e.MoveType && e.MovementHorizontal);
            Run(gc, 120);
            // Within 120 frames the walker has reached its left bound and turned, now moving right
            // faster than 0.9 m/s.
            Assert.True(walker.FacingRight && walker.LinearVelocity.X > 0.9f, "turned at the left bound");
            float frame = Get<float>(walker, "animFrame");
            Run(gc, 5);
            Assert.NotEqual(frame, Get<float>(walker, "animFrame"));
            Assert.Equal(walker.TURN_COOLDOWN, walker.turnCooldown);
        }

        [Fact]
        public void CheckpointCameraZoneAndSnapshot()
        {
            GameController gc = Play();
            Put(gc, 37);
            Run(gc, 12);
            Assert.Equal(72f, gc.camera._targetScale);
            // Entering the zone near tile 37 sets the camera's target scale to 72, and twelve
            // frames bring the scale within 2 of it.
            Assert.InRange(gc.camera.Scale, 70f, 74f);
            // At (4.95 m, 6 m) the player takes the snapshot, which switches the level's end
            // screen to the alternate texture.
            Put(gc, 19.8f, 6f);
            Run(gc, 2);
            Assert.Same(gc.level.alternateEndScreenTex, gc.level.endScreenTex);
            Assert.True(Hud(gc).snapCollected);
            Assert.DoesNotContain(gc.level.objList.OfType<SensorObject>(), s => s.Type == SensorType.SNAPSHOT);

            Put(gc, 34);
            Run(gc, 2);
            Put(gc, 40.5f);
            Run(gc, 55);
            Player p = gc.level.player;
            Assert.False(p.disable);
            // After dying on the hazard the player returns near 8.45 m, the checkpoint passed at
            // tile 34 (8.5 m).
            Assert.InRange(p.Position.X, 8.4f, 8.5f);
            Run(gc, 30);
            Assert.False(p.gameOver);
        }

        [Fact]
        public void FlamesSwitchTogetherEvery50FramesAndALitFlameKills()
        {
            GameController gc = Play(0);
            var flames = gc.level.fireList.Cast<Obstacle2>().ToList();
            Assert.Equal(3, flames.Count);
            int switches = 0;
            bool was = flames[0].flameOn;
            for (int i = 0; i < 140; i++)
            {
                Run(gc, 1);
                // Each flame's body is enabled exactly when it is lit, and all flames switch in
                // step.
                Assert.All(flames, f => Assert.Equal(f.flameOn, f.Body.Enabled));
                Assert.All(flames, f => Assert.Equal(flames[0].flameOn, f.flameOn));
                switches += flames[0].flameOn != was ? 1 : 0;
                was = flames[0].flameOn;
            }
            Assert.Equal(3, switches);
            while (!flames[0].flameOn)
                Run(gc, 1);
            Player p = Put(gc, 49.5f);
            Run(gc, 2);
            Assert.True(p.gameOver);
        }

        [Fact]
        public void TheQueueKeepsPickupOrderAndHoldsSix()
        {
            GameController gc = Play();
            string[] types = { "boost", "shoot", "dash", "teleport", "boost", "boost", "shoot" };
            for (int i = 0; i < 7; i++)
            {
                // Chips go at tile x 2, 4, ... 14 above the ground; ActivatePhysics is needed
                // because they are added after the level was built.
                gc.level.AddChip(2 + 2 * i, 22, types[i], false);
                gc.level.objList.Last.Value.ActivatePhysics(gc.level.world);
            }
            foreach (SensorObject chip in gc.level.objList.OfType<SensorObject>().Where(s => s.Position.Y < 5.5f).ToList())
            {
                Put(gc, chip.Position.X * 4, chip.Position.Y);
                Run(gc, 2);
            }
            HUDModel hud = Get<HUDModel>(gc, "hm");
            Assert.True(hud.isFull);
            // The queue keeps pickup order, with "dash" read as SLIDE, and the seventh chip stays
            // in the level because the queue is full at six.
            Assert.Equal(new[] { SensorType.BOOST, SensorType.SHOOT, SensorType.SLIDE, SensorType.TELEPORT, SensorType.BOOST, SensorType.BOOST },
                hud.queue.Select(c => c.Type));
            Assert.Single(gc.level.objList.OfType<SensorObject>(), s => s.Position.Y < 5.5f);

            Player p = Put(gc, 5);
            Run(gc, 30);
            Press(gc, on => input.UsingChip = on);
            // Using the front BOOST chip starts a boost and leaves SHOOT at the front.
            Assert.True(p.isBoosting);
            Assert.Equal(SensorType.SHOOT, hud.Peek().Type);
            Run(gc, 30);
            Press(gc, on => input.UsingChip = on);
            Assert.True(Has<Laser>(gc, l => l.playerLaser));
            // Two chips used out of six leave four.
            Assert.Equal(4, hud.queue.Count);
        }

        [Fact]
        public void TeleportGoesFourTilesAheadButStopsShortOfAWall()
        {
            GameController gc = Play();
            foreach (Enemy shooter in gc.level.objList.OfType<Enemy>())
                shooter.Remove = true;
            Player p = Put(gc, 80.5f);
            Run(gc, 2);
            // From 20.125 m (tile 80.5) four tiles ahead would be 21.125 m, but a wall stops the
            // ghost at about 20.9 m.
            Assert.InRange(gc.getTeleportLocation(gc.level, p).X, 20.85f, 20.95f);
            Press(gc, on => input.UsingChip = on);
            Run(gc, 40);
            Assert.InRange(p.Position.X, 20.6f, 21f);

            gc.level.AddChip(84, 28, "teleport", false);
            gc.level.objList.Last.Value.ActivatePhysics(gc.level.world);
            Put(gc, 83.5f);
            Run(gc, 2);
            Press(gc, on => input.UsingChip = on);
            Run(gc, 40);
            // From 20.875 m the second teleport lands past 21.3 m.
            Assert.True(p.Position.X > 21.3f);

            // Below the last row, or past either side, the ghost and the dash's headroom test
            // stay inside the tile grid.
            Put(gc, 50, 26f);
            // At 26 m the player is far below the 30-row grid, which ends at 7.5 m.
            gc.getTeleportLocation(gc.level, p);
            Put(gc, 100.5f);
            // Tile 100.5 lies past the 25 m right edge and tile -2.4 left of zero; ObjectAbove
            // still answers true at both.
            Assert.True(gc.ObjectAbove(gc.level, p));
            Put(gc, -2.4f);
            Assert.True(gc.ObjectAbove(gc.level, p));
        }

        // ---- Across screens (S7, S8) through GameEngine, keys through its InputController.

        private void StartWithSpace()
        {
            Hold(Keys.Space);
            // Space for one frame starts the game; fifty frames let the entry animation finish.
            Frames(1);
            Hold();
            Frames(50);
        }

        /// <summary>Walks in from just left of the exit at x.</summary>
        private void ReachExit(float x = 22.775f)
        {
            // The player starts 0.8 m left of the exit at standing height and walks in for 30
            // frames; 90 more let the end sequence run.
            Game.level.player.Position = new Vector2(x - 0.8f, 6.8f);
            Hold(Keys.Right);
            Frames(30);
            Hold();
            Frames(90);
        }

        private void Tap(Keys key)
        {
            Hold(key);
            Frames(1);
            Hold();
            // Two released frames let the menu see the key come up before the next press.
            Frames(2);
        }

        [Fact]
        public void TheExitLeadsToTheMysteryImageThenTheNextLevelAndChecksTheLevel()
        {
            StartWithSpace();
            // This is the snapshot's spot (tile 19.8, y 6), so the exit leads to the mystery image
            // rather than straight to the transition.
            Game.level.player.Position = new Vector2(4.95f, 6f);
            Frames(2);
            ReachExit();
            Assert.Equal(MenuState.MysteryImage, Menu.menuState);
            Assert.True(Menu.levelsCompleted[0]);
            Tap(Keys.Space);
            Assert.Equal(MenuState.Transition, Menu.menuState);
            Frames(12);
            Tap(Keys.Space);
            Assert.Equal(MenuState.Play, Menu.menuState);
            Frames(1);
            Assert.Equal("102", Game.levelNumber);
        }

        [Fact]
        public void AfterAWinRReplaysAndTheLastLevelLeadsToStart()
        {
            Click(160, 535);
            Click(435, 240);
            Rectangle last = Menu.levelRects[2];
            // The third rectangle is level 201, the last one.
            Click(last.Center.X, last.Center.Y);
            Frames(50);
            ReachExit(8.775f);
            // With no snapshot taken the exit goes straight to the transition.
            Assert.Equal(MenuState.Transition, Menu.menuState);
            Assert.True(Menu.levelsCompleted[2]);
            GameController won = Game;
            Tap(Keys.R);
            // R replays level 201 through a newly built GameController.
            Assert.Equal("201", Game.levelNumber);
            Assert.NotSame(won, Game);

            Frames(50);
            ReachExit(8.775f);
            Hold(Keys.Space);
            Frames(5);
            // Space after the last level returns to the start menu.
            Assert.Equal(MenuState.Start, Menu.menuState);
        }

        [Fact]
        public void PauseFreezesResumesAndOffersMainMenuAndQuitAndRRestarts()
        {
            StartWithSpace();
            GameController gc = Game;
            Vector2 at = gc.level.player.Position;
            Tap(Keys.P);
            Assert.Equal(MenuState.Pause, Menu.menuState);
            Hold(Keys.Right);
            Frames(20);
            // While paused, twenty frames of Right leave the player where it was.
            Assert.Equal(at, gc.level.player.Position);
            Tap(Keys.P);
            Assert.Equal(MenuState.Play, Menu.menuState);
            Hold(Keys.Right);
            Frames(20);
            Assert.Same(gc, Game);
            Assert.True(gc.level.player.Position.X > at.X + 0.3f);

            LevelModel level = gc.level;
            Tap(Keys.R);
            // R during play rebuilds the level inside the same controller.
            Assert.NotSame(level, gc.level);

            Tap(Keys.P);
            // The pause menu's main-menu button lies at (440, 335) and its quit button at (440,
            // 435).
            Click(440, 335);
            Assert.Equal(MenuState.Start, Menu.menuState);
            StartWithSpace();
            Tap(Keys.P);
            Click(440, 435);
            Frames(1);
            Assert.True(Exiting);
        }
    }
}
