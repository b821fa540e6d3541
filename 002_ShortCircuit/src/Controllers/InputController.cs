using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ShortCircuit.Controllers
{
    /// <summary>
    /// Reads the keyboard and mouse once per frame into plain fields that the controllers read.
    /// Keys: A/D or Left/Right move, W or Up jumps, Space uses the chip (held), R restarts,
    /// P pauses and resumes, Escape quits; a left click is the frame the button is let go.
    /// </summary>
    public class InputController
    {
        public float Movement;             // -1 left, 0 none, 1 right
        public bool Jumping;               // held
        public bool UsingChip;             // held
        public bool isTurning;             // the move direction reversed on this frame
        public bool Reset;                 // the frame R goes down
        public bool pause;                 // the frame P goes down
        public bool Exit;                  // held
        public Point mouse;
        public ButtonState LeftMouse = ButtonState.Released;
        public ButtonState PrevLeftMouse = ButtonState.Released;

        private KeyboardState prevKeys;
        private float lastDirection = 1;   // the player starts facing right

        public void ReadInput()
        {
            KeyboardState keys = Keyboard.GetState();
            MouseState m = Mouse.GetState();

            Movement = 0;
            if (keys.IsKeyDown(Keys.A) || keys.IsKeyDown(Keys.Left))
                Movement -= 1;
            if (keys.IsKeyDown(Keys.D) || keys.IsKeyDown(Keys.Right))
                Movement += 1;
            isTurning = Movement != 0 && Movement != lastDirection;
            if (Movement != 0)
                lastDirection = Movement;

            Jumping = keys.IsKeyDown(Keys.W) || keys.IsKeyDown(Keys.Up);
            UsingChip = keys.IsKeyDown(Keys.Space);
            Reset = keys.IsKeyDown(Keys.R) && !prevKeys.IsKeyDown(Keys.R);
            pause = keys.IsKeyDown(Keys.P) && !prevKeys.IsKeyDown(Keys.P);
            Exit = keys.IsKeyDown(Keys.Escape);
            prevKeys = keys;

            mouse = new Point(m.X, m.Y);
            PrevLeftMouse = LeftMouse;
            LeftMouse = m.LeftButton;
        }
    }
}
