using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Prototyping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class SpaceIntruders : Game
    {
        //Graphic and Window Properties
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Native display size; the constructor compares the window size against it to decide on
        /// full screen.
        /// </summary>
        static int FscreenW = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
        static int FscreenH = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        static int screenW = 1200;
        static int screenH = 720;
        /// <summary>
        /// Window size actually used for the back buffer, player start, cursor and background;
        /// 1200x720 unless changed here.
        /// </summary>
        public static int CscreenW = screenW;
        public static int CscreenH = screenH;

        //Physics Sim Properties
        FarseerPhysics.Dynamics.World world;
        /// <summary>
        /// Pixels per physics meter, e.g. a 128 pixel sprite spans 2 meters; the debug overlay
        /// divides by this same value.
        /// </summary>
        public static float displayToSimRatio = 64f; //1 meter in FarseerPhysics = 64 pixel in XNA
        FarseerPhysics.DebugView.DebugViewXNA dx;


        //Camera
        Matrix view;
        Vector2 cameraPosition;
        Vector2 screenCenter;

        //Game Resources
        Song song;
        

        //Object Variables
        MouseState mState;
        float drawRate;
        float updateRate;
        Player player;
        CollisionManager cM;
        EnemyManager eM;
        ParallaxingBackground pB;
        public Cursor cursor;
        SpriteFont font;
        

        public SpaceIntruders()
        {
            // Must run before any body is created, so the unit conversions used by the physics
            // objects use 64 pixels per meter.
            FarseerPhysics.ConvertUnits.SetDisplayUnitToSimUnitRatio(displayToSimRatio);
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Window.Title = "Space Intruders";


            //Screen Set up
            Mouse.SetPosition(CscreenW / 2, CscreenH / 2);

            graphics.PreferredBackBufferWidth = CscreenW;
            graphics.PreferredBackBufferHeight = CscreenH;


            

            // This second call overrides the centring above, leaving the mouse 100 pixels above
            // the centre (600, 260 at 1200x720).
            Mouse.SetPosition(CscreenW / 2, CscreenH / 2 - 100);

            // Full screen is used only when the chosen size exactly matches the desktop display
            // mode.
            if (CscreenW == FscreenW && CscreenH == FscreenH)
            {
                graphics.IsFullScreen = true;
            }

            graphics.ApplyChanges();




            //Physics Set Up
            world = new FarseerPhysics.Dynamics.World(new Vector2(0, 0));

            //Camera Set Up
            view = Matrix.Identity;
            cameraPosition = Vector2.Zero;

            // Viewport-based centre is captured after ApplyChanges so it reflects the requested
            // back buffer size.
            screenCenter = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2f, graphics.GraphicsDevice.Viewport.Height / 2f);

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            //Player Set up
            player = new Player(CscreenW / 2, CscreenH / 2, 0.5f, 1, 20, Color.White);
            // Set explicitly after construction; the constructor call itself does not set it.
            player.exists = true;


            //Background Set ups
            pB = new ParallaxingBackground(0, 0, CscreenW, CscreenH, Color.White);

            //Cursor Set Up
            cursor = new Cursor(CscreenW / 2, CscreenH / 2, 0.8f, Color.Cyan);

            // Must run before base.Initialize, which triggers LoadContent where these objects get
            // textures and physics bodies.
            cM = new CollisionManager();
            eM = new EnemyManager();
            eM.asteroidsBehavior();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Content Load


            //players
            player.setTexturesAndSFX(Content.Load<Texture2D>("player/playerShip1_blue"),Content.Load<Texture2D>("player/laserBlue01"),Content.Load<SoundEffect>("player/laser"));

            //enemies
            eM.setTexturesAndSFX(Content.Load<Texture2D>("enemy/enemyShip"), Content.Load<Texture2D>("player/laserBlue01"), Content.Load<SoundEffect>("player/laser"), world);
            
            //backgrounds
            pB.setTextures(Content.Load<Texture2D>("misc/blue"));

            //Physics Set Up

            player.setupAsPhysicsObj(world, .8f, .1f, 1, .5f);
            
            

            //Font Loading
            font = Content.Load<SpriteFont>("misc/KennyFont");

            //Cursor Texture loading
            cursor.setTexture(Content.Load<Texture2D>("misc/cursor"));

            //Song Loading
            song = Content.Load<Song>("music/Level 1");
            MediaPlayer.Play(song);
            // Loops the level music for as long as the game runs.
            MediaPlayer.IsRepeating = true;

            //DebugView
            dx = new FarseerPhysics.DebugView.DebugViewXNA(world);
            dx.AppendFlags(FarseerPhysics.DebugViewFlags.ContactNormals);
            dx.DefaultShapeColor = Color.Green;
            dx.SleepingShapeColor = Color.Red;
            // Needs the graphics device and content manager, so it can only run here and not in
            // the constructor.
            dx.LoadContent(GraphicsDevice, Content);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Get Keyboard and Mouse States
            KeyboardState kState = Keyboard.GetState();
            mState = Mouse.GetState();


            // Frames per second of the update loop; a zero elapsed time gives infinity rather than
            // an exception.
            updateRate = 1f / (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Update Backgrounds
            pB.Update();

            //Update Cursor
            cursor.Update(mState);

            //Update player
            
            player.Update(kState, Keys.W, Keys.S, Keys.A, Keys.D, Keys.Space, cursor, world);

            //Update enemies and their hits
            eM.UpdateEnemies(gameTime, player, world);
            cM.playerColliding(player, eM);
            

            // Checked after the player update, so the current frame's input still applies before
            // exiting.
            if (kState.IsKeyDown(Keys.Escape))
            {
                this.Exit();
            }


            //Update Physical Simulation
            world.Step((float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.001f);


            // The physics step converts milliseconds to seconds, so a 16 ms frame advances the
            // world by 0.016 s.
            base.Update(gameTime);
        }


        /// <summary>
        /// Moves the camera 8.5 pixels per call in each held arrow direction; nothing in Update
        /// calls it, so view stays identity.
        /// </summary>
        public void updateCamera(KeyboardState state)
        {
            if (state.IsKeyDown(Keys.Left))
                cameraPosition.X -= 8.5f;
            if (state.IsKeyDown(Keys.Right))
                cameraPosition.X += 8.5f;
            if (state.IsKeyDown(Keys.Up))
                cameraPosition.Y -= 8.5f;
            if (state.IsKeyDown(Keys.Down))
                cameraPosition.Y += 8.5f;

            // Subtracting then adding screenCenter cancels out, so the view is a plain translation
            // by cameraPosition.
            view = Matrix.CreateTranslation(new Vector3(cameraPosition - screenCenter, 0)) * Matrix.CreateTranslation(new Vector3(screenCenter, 0));
        }



        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkBlue);
            // Measured from Draw's own game time, separately from the update rate.
            drawRate = 1f / (float)gameTime.ElapsedGameTime.TotalSeconds;


            //BackGrounds
            pB.DrawBackground(spriteBatch);

            // Uses the camera view so the ship follows camera movement while the background and
            // cursor stay in screen space.
            player.PhysicsDrawPlayer(spriteBatch, view);

            //Enemies
            eM.drawEnemies(spriteBatch);

            //Cursor
            cursor.DrawRotation(spriteBatch);


            base.Draw(gameTime);
        }

        /// <summary>
        /// Not called from Draw, so these overlays appear only if something else invokes it between
        /// frames.
        /// </summary>
        public void drawDebug()
        {
            //Some Drawing
            spriteBatch.Begin();
            // Text column starts at x 970, which fits inside the 1200 pixel default width.
            spriteBatch.DrawString(font, "Draw Rate: " + drawRate, new Vector2(970, 0), Color.Green);
            spriteBatch.DrawString(font, "Update Rate: " + updateRate, new Vector2(970, 15), Color.Green);

            spriteBatch.DrawString(font, "Ship X: " + player.gBody.Position.X + " Ship Y: " + player.gBody.Position.Y, new Vector2(970, 30), Color.Green);
            spriteBatch.DrawString(font, "Ship Rotation: " + player.rotation, new Vector2(970, 45), Color.Green);
            spriteBatch.DrawString(font, "Dir X: " + player.direction.X + " Dir Y: " + player.direction.Y, new Vector2(970, 60), Color.Green);
            spriteBatch.DrawString(font, "Player Health: " + player.health, new Vector2(970, 75), Color.Green);
            spriteBatch.DrawString(font, "Texture W: " + player.texture.Width / 2 + " Texture H: " + player.texture.Height / 2 + " Centroid W: " + player.trueOrigin.X + " Centroid H: " + player.trueOrigin.Y, new Vector2(30, 10), Color.Green);   

            //Drawing Debug Info of Physics Simulation
            var dxProj = Matrix.CreateOrthographicOffCenter(0f, graphics.GraphicsDevice.Viewport.Width / displayToSimRatio,
                graphics.GraphicsDevice.Viewport.Height / displayToSimRatio, 0f, 0f, 1f);
            // Same camera translation as updateCamera, divided into meters to match the
            // projection.
            var dxView = Matrix.CreateTranslation(new Vector3(cameraPosition / displayToSimRatio - screenCenter / displayToSimRatio, 0)) * Matrix.CreateTranslation(new Vector3(screenCenter / displayToSimRatio, 0));
            dx.RenderDebugData(ref dxProj, ref dxView);

            // On game over the first eight background tiles drift upward by 2 pixels each call;
            // background needs at least eight entries.
            if (player.health <= 0)
            {
                spriteBatch.DrawString(font, "GAME OVER", new Vector2(CscreenW / 2 - 75, CscreenH / 2), Color.Red);
                for (int i = 0; i < 8; i++)
                {
                    pB.background[i].position.Y -= 2;
                }
            }

            
            spriteBatch.End();

        }

    }
}
