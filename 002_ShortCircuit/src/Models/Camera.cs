/*
 * Follows a target point with eased motion and eased zoom, and builds the world-to-screen matrix
 * used for drawing. The constructor reads the viewport size, converts the world size to simulation
 * units and builds a first Transform. Each Update then rebuilds Transform, moves Position toward
 * the focus plus offsets, steps Scale toward _targetScale, recomputes Origin and clamps Position
 * inside the world. IsInView and WorldToView read whatever state the latest Update left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using FarseerPhysics;


namespace ShortCircuit.Models
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Amount Scale changes per Update while zooming, and also the half-width of the band
        /// around _targetScale inside which zooming stops.
        /// </summary>
        private const float ZOOMSPEED = 2f;

        // Data
        public Vector2 _position;
        public Vector2 focus;
        public float _targetScale;
        public float hOffset;
        public float vOffset;

        // World
        protected float _viewportHeight;
        protected float _viewportWidth;
        protected int _worldHeight;
        protected int _worldWidth;

        // Transform
        private float _rotation;
        private Vector2 _origin;
        private float _scale;
        private Vector2 _screenCenter;
        private Matrix _transform;
        private float _moveSpeed;

        public Camera(Game game, Vector2 center, float zoom, float worldWidth, float worldHeight)
            : base(game)
        {
            _viewportWidth = this.Game.GraphicsDevice.Viewport.Width;
            _viewportHeight = this.Game.GraphicsDevice.Viewport.Height;
            ScreenCenter = new Vector2(_viewportWidth / 2, _viewportHeight / 2);
            Scale = 65f * zoom;
            Scale = 90f;
            _targetScale = Scale;

            hOffset = 0;
            vOffset = 0;

            MoveSpeed = 8;

            Position = center;

            _position.X += 3;

            _worldWidth = (int)ConvertUnits.ToSimUnits(worldWidth);
            // The height is padded by 200 units before conversion, which raises the upper Y clamp
            // limit used in Update.
            _worldHeight = (int)ConvertUnits.ToSimUnits(worldHeight+200);

            // Half the viewport in world units: at Scale 90, a 1280-pixel-wide viewport gives
            // Origin.X of about 7.1.
            Origin = _screenCenter / Scale;

            // A point equal to Position becomes zero after the first translation, Origin after the
            // second and Origin times Scale after scaling, which is ScreenCenter, so Position maps
            // to the screen center.
            Transform =
                // Center the sprite first.
                Matrix.Identity *
                Matrix.CreateTranslation(-Position.X, -Position.Y, 0) *

                // Rotate the camera here.
                Matrix.CreateRotationZ(Rotation) *

                // Translate it to center of screen
                Matrix.CreateTranslation(Origin.X, Origin.Y, 0) *

                Matrix.CreateScale(new Vector3(Scale, Scale, 1));
        }

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Vector2 Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }

        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public Vector2 ScreenCenter
        {
            get { return _screenCenter; }
            protected set { _screenCenter = value; }
        }

        public Matrix Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        public float MoveSpeed
        {
            get { return _moveSpeed; }
            set { _moveSpeed = value; }
        }

        public void CalculateTransform()
        {
            Transform =
                // Center the sprite first.
                Matrix.Identity *
                Matrix.CreateTranslation(-Position.X, -Position.Y, 0) *

                // Rotate the camera here.
                Matrix.CreateRotationZ(Rotation) *

                // Translate it to center of screen
                Matrix.CreateTranslation(Origin.X, Origin.Y, 0) *

                Matrix.CreateScale(new Vector3(Scale, Scale, 1));
        }

        /// <summary>
        /// Transform is rebuilt before the move, zoom and clamp below, so until the next call the
        /// matrix reflects the previous call's position and scale.
        /// </summary>
        public void Update(float dt, Vector2 center)
        {
            Transform =
                // Center the sprite first.
                Matrix.Identity *
                Matrix.CreateTranslation(-Position.X, -Position.Y, 0) *

                // Rotate the camera here.
                Matrix.CreateRotationZ(Rotation) *

                // Translate it to center of screen
                Matrix.CreateTranslation(Origin.X, Origin.Y, 0) *

                Matrix.CreateScale(new Vector3(Scale, Scale, 1));

            focus = center;

            // Each call closes MoveSpeed times dt of the remaining gap, an exponential ease: at
            // MoveSpeed 8 and dt of 1/60, about 13 percent of the distance is covered per frame.
            _position.X += (((focus.X + hOffset) - Position.X) * MoveSpeed) * dt;
            _position.Y += (((focus.Y + vOffset) - Position.Y) * MoveSpeed) * dt;

            // Zoom steps only while Scale is more than ZOOMSPEED from the target, so it settles
            // within 2 of it rather than stepping back and forth across it; Origin follows because
            // it depends on Scale.
            if (Scale < _targetScale - ZOOMSPEED || Scale > _targetScale + ZOOMSPEED)
                if (Scale < _targetScale)
                    Scale += ZOOMSPEED;
                else if (Scale > _targetScale)
                    Scale -= ZOOMSPEED;
            Origin = _screenCenter / Scale;

            // ------------------ coordinate limits

            float LimitBottomLeftX = (_viewportWidth * 0.5f) / Scale;
            // Each limit keeps the camera center at least half a viewport, in world units, from a
            // world edge; at Scale 90 a 720-pixel-high viewport gives a margin of 4.
            float LimitTopRightX = _worldWidth - (_viewportWidth * 0.5f) / Scale;

            float LimitTopLeftY = _worldHeight - (_viewportHeight * 0.5f) / Scale;
            float LimitBottomRightY = (_viewportHeight * 0.5f) / Scale;

            if (_position.X < LimitBottomLeftX)
            {
                _position.X = LimitBottomLeftX;
            }

            // If the world is narrower than the viewport the lower limit exceeds the upper one,
            // and this later check leaves X at the upper limit; for Y the lower limit is checked
            // last and wins instead.
            if (_position.X > LimitTopRightX)
            {
                _position.X = LimitTopRightX;
            }


            // Clamp Y screen
            if (_position.Y > LimitTopLeftY)
            {
                _position.Y = LimitTopLeftY;
            }

            if (_position.Y < LimitBottomRightY)
            {
                _position.Y = LimitBottomRightY;
            }

            

        }

        /// <summary>
        /// An object counts as out of view only when its box, from position to position plus the
        /// texture size, lies wholly outside Position plus or minus Origin on one axis; the texture
        /// size is added unscaled.
        /// </summary>
        public bool IsInView(Vector2 position, Texture2D texture)
        {
            if (position.X + texture.Width < Position.X - Origin.X
                || position.X > Position.X + Origin.X )
                return false;

            if (position.Y + texture.Height < Position.Y - Origin.Y
                ||position.Y  > Position.Y + Origin.Y)
                return false;

            return true;
        }

        public Vector2 WorldToView(Vector2 pos)
        {
            return Vector2.Transform(pos, Transform);
        }
    }
}
