using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prototyping.Tests
{
    /// <summary>
    /// Holds keys down for the game's own Keyboard.GetState through MonoGame's internal key list,
    /// since the tests run frames without window events.
    /// </summary>
    static class Input
    {
        public static void Hold(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public static void Pointer(int x, int y)
        {
            Mouse.SetPosition(x, y);
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Frames(Game game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }
    }
}
