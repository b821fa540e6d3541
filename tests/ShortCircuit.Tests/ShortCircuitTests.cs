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
        private readonly InputController input = new InputController();

        public ShortCircuitTests()
        {
            Hold();
            game.RunOneFrame();
        }

        public void Dispose()
        {
            Hold();
            game.Dispose();
        }

        private MenuController Menus => Get<MenuController>(game, "menuController");

        private MenuModel Menu => Menus.menu;

        private GameController Game => Get<GameController>(game, "gameController");

        private static void Hold(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        private static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(owner);
        }

        private void Point(int x, int y)
        {
            input.mouse = new Point(x, y);
            Menus.Update(input, 1 / 60f);
        }

        /// <summary>Pressed on one frame and let go on the next, over the window pixel x, y.</summary>
        private void Click(int x, int y)
        {
            input.LeftMouse = ButtonState.Pressed;
            Point(x, y);
            input.PrevLeftMouse = ButtonState.Pressed;
            input.LeftMouse = ButtonState.Released;
            Point(x, y);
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
            Assert.Equal(new Rectangle(60, 400, 206, 73), Get<Rectangle>(Menu, "startRect"));

            Click(850, 30);
            Click(800, 30);
            Frames(1);
            Assert.False(Menu.sound);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Assert.Equal(0f, SoundEffect.MasterVolume);

            Click(850, 650);
            Assert.True(Get<bool>(Menu, "showCredits"));
            Click(100, 430);
            Assert.Equal(MenuState.Start, Menu.menuState);
            Click(630, 155);
            Assert.False(Get<bool>(Menu, "showCredits"));

            Hold(Keys.Space);
            Frames(1);
            Assert.Equal(MenuState.Play, Menu.menuState);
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

            Assert.Equal(new[] { "101", "102", "201" }, Menu.levelnums);
            Assert.True(Menu.levelRects[0].Right < Menu.levelRects[1].Left);
            Click(435, 240);
            Assert.Equal(2, Menu.worldNum);
            Rectangle sector2First = Menu.levelRects[2];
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
                object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                return Get<int>(platform, "_isExiting") > 0;
            }
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            Click(100, 630);
            Assert.Equal(MenuState.Exit, Menu.menuState);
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
            Assert.Equal(2, level.platformList.Count);
            Assert.NotNull(level.exit);

            Frames(90);
            Player player = level.player;
            Assert.False(player.gameOver);
            Assert.True(player.IsGrounded);
            Assert.InRange(player.Position.Y + player.Height / 2, 5.7f, 5.75f);
        }

        [Fact]
        public void EachElementOfALevelFileMakesItsLevelModelCall()
        {
            ContentManager content = Get<ContentManager>(game, "content");
            LevelModel level = LevelCreator.ReadXMLFile(content, "Content\\Levels\\level101.xml");

            Assert.Equal(60, level.numTilesX);
            Assert.Equal(28, level.numTilesY);
            Assert.True(level.gridPlatform[15, 20] && level.gridPlatform[1, 14] && !level.gridPlatform[15, 19]);
            Assert.NotNull(level.player);
            Assert.NotNull(level.exit);
            var sensors = level.objList.OfType<SensorObject>().GroupBy(s => s.Type).ToDictionary(g => g.Key, g => g.Count());
            foreach (SensorType t in new[] { SensorType.BOOST, SensorType.SLIDE, SensorType.TELEPORT, SensorType.SHOOT,
                SensorType.SNAPSHOT, SensorType.CHECKPOINT, SensorType.CAMERA_ADJUST, SensorType.ENTRY, SensorType.EXIT })
                Assert.Equal(1, sensors[t]);
            var obstacles = level.objList.OfType<Obstacle2>().GroupBy(o => o.Type).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(6, obstacles[ObstacleType2.Ceiling]);
            Assert.Equal(1, obstacles[ObstacleType2.Hazard]);
            Assert.Equal(1, obstacles[ObstacleType2.Breakable]);
            Assert.Equal(1, obstacles[ObstacleType2.FireNozzle]);
            Assert.Equal(3, obstacles[ObstacleType2.Fire]);
            Assert.Equal(2, level.objList.OfType<Enemy>().Count());
            Assert.Single(level.imgList);
            Assert.Equal("Short Circuit", level.textList.Single().text);
        }
    }
}
