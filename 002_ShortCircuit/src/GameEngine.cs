using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ShortCircuit.Controllers;
using ShortCircuit.Views;

namespace ShortCircuit
{
    /// Main game engine. 
    /// Responsible for initializing game components, 
    /// and processing input each tick and teriggering the putput onto the screen.
    public class GameEngine : Game
    {
        /// Global content manager
        protected ContentManager content;

        //current states
        private GameState gameState;

        //controllers
        private GameController gameController;
        private MenuController menuController;
        private InputController inputController;

        //Screen
        protected LevelView level;
        //Current level user is on
        public string levelNumber;

        //Controls sound
        private Song sound;
        private SoundEffectInstance soundInstance;

        //Cooldown for switching between menu and the game
        private int switchCooldown;

        //Tells the game state that the user just presses the play button in the menu
        //Makes sure that the game will not trigger the next level when the play button is pressed
        private bool playJustPressed;

        
        /// Create a new game instance.
        /// We don't do much initialization here as we have do have acess to XNA related
        /// systems yet - rendering system. Instead, we'll perform our game setup in the
        /// Initialize method.
        public GameEngine()
        {
            content = new ContentManager(Services);
            content.RootDirectory = "Content";

            // level prep (we are technically using the level renderer throughout the game
            // menus and such with the exception of MainMenu which uses spritebatch directly
            level = new LevelView(this);
        }

        /// Initialize method - initializes any game components
        /// and systems that are not graphical. At the completion
        /// of this method, the game should have all systems necessary
        /// to run and play with.
        protected override void Initialize()
        {

            //current game state
            gameState = GameState.Menu;
            //Makes the mouse visible in the game
            IsMouseVisible = true;
            
            //initialize the controllers
            menuController = new MenuController(this, content);
           
            // Must run before base.Initialize, because XNA calls LoadContent from there, and
            // LoadContent calls level.LoadContent.
            level.Initialize(this);

            inputController = new InputController();
            

            // LoadContent runs from inside this call, so level and menuController have to exist
            // before it. The first Update also reads menuController.
            base.Initialize();
        }

        public void StartLevel(string levelNum)
        {
            // Each call replaces the controller, so starting a level discards all state of the
            // previous run.
            gameController = new GameController(this, content, levelNum);
        }

        /// LoadContent method - Slightly different than the initialize
        /// method, LoadContent is targeted towards any graphical 
        /// components. No game logic is typically in place here.
        protected override void LoadContent()
        {
            // Load the level's data, attaching any global resources
            level.LoadContent(content);     
            //Controls sound
            sound = Content.Load<Song>("Content\\\\music\\\\Level");
            // Music starts at load. If the sound option is off, the first Update pauses it right
            // away.
            MediaPlayer.Volume = 0.3f;
            MediaPlayer.Play(sound);
            
        }

        /// Unloads all of our content, as per convention.
        protected override void UnloadContent()
        {
            // Releases only assets loaded through this manager. The song is loaded through the
            // base Game.Content.
            content.Unload();
        }

        /// Primary update loop. 
        /// 1) Begin by reading input
        /// 2) Update in-game logic
        /// 3) Honor any commands that need to be applied 
        /// 4) Finalize positions
        protected override void Update(GameTime gameTime)
        {
            // Read once at the start of each frame so every branch below sees the same input.
            inputController.ReadInput();

            //Gets the sound from sound option the volume
            if(menuController.menu.sound)
            {
                // Applied every frame, so a changed sound option takes effect on the next Update.
                MediaPlayer.Resume();
            }
            else
            {
                MediaPlayer.Pause();
            }

            //Gets the sound effect from sound option the volume
            if(menuController.menu.soundeffect)
            {
                // MasterVolume is global in XNA and mutes or restores every sound effect at once.
                SoundEffect.MasterVolume = 1f;
            }
            else
            {
                SoundEffect.MasterVolume = 0f;
            }

            //Checks if the game needs to exit
            if (inputController.Exit)
                Exit();

            switch (gameState)
            {
                // If in the menu, only the menu controller is updated.
                case GameState.Menu:
                    menuController.Update(inputController, (float)gameTime.ElapsedGameTime.TotalSeconds);
                    //updates the play button on the menu for the game
                    if (menuController.menu.menuState == Models.MenuState.Play)
                    {
                        //assigns the num of the level in the game state
                        if (!menuController.menu.paused)
                        {
                            // A new level is built only when not resuming from pause. The pause
                            // path keeps the existing gameController and its progress.
                            levelNumber = menuController.menu.levelNum;
                            //starts the level depending on how the user choose it
                            StartLevel(levelNumber);
                            // playJustPressed stays true for six Play updates. The counter drops
                            // from 5 to 0 over five updates, and the sixth clears the flag. Until
                            // then Draw shows the menu instead of the level.
                            switchCooldown = 5;
                            playJustPressed = true;
                        }//for pausing
                        else
                        {
                            // Reachable only after pausing from Play, so gameController already
                            // exists here.
                            gameController.paused = false;
                        }
                        
                        //changes the states
                        gameState = GameState.Play;
                        //hides the mouse on the game screen
                        IsMouseVisible = false;

                    }//if the menu controller is in select mode
                    else if (menuController.menu.menuState == Models.MenuState.LevelSelect || menuController.menu.menuState == Models.MenuState.Transition)
                    {
                        //makes sure to set the pause back to false for when we change levels
                        menuController.menu.paused = false;
                    }//if the menu controller is at exit
                    else if (menuController.menu.menuState == Models.MenuState.Exit)
                        Exit();
                    break;
                // If in the game, we must process all game logic.
                case GameState.Play:
                    // First, see if the reset button is pressed
                    // and reset the level if so
                    if (inputController.Reset)
                    {
                        // Reset takes priority over pause and level completion in the same frame.
                        // On this branch, and on the pause and win branches, gameController.Update
                        // is skipped for that frame.
                        gameController.RestartToCheckpoint();
                    }//Sets the game state to the pause for the in-game pause
                    else if (inputController.pause)
                    {
                        menuController.menu.menuState = Models.MenuState.Pause;
                        // With paused set, the next Play press resumes this gameController rather
                        // than calling StartLevel.
                        menuController.menu.paused = true;
                        gameState = GameState.Menu;
                        IsMouseVisible = true;
                    }

                    // Then see if we've finished the level
                    else if (gameController.Won)
                    {
                        // The state changes before gameController.Update runs, so the finished
                        // level stops updating on this frame.
                        gameState = GameState.Menu;
                        menuController.menu.menuState = Models.MenuState.Transition;
                        IsMouseVisible = true;
                        menuController.menu.AddCheckBoxToCurrentLevel();
                        gameController.isDone = false;

                        // Texture2D == compares references. This holds only when snapshotCompare
                        // is the same texture object as the first entry of the level's
                        // endScreenTex.
                        if (menuController.menu.snapshotCompare == gameController.level.endScreenTex[0]) // checks if its the real end level
                        {
                            menuController.menu.menuState = Models.MenuState.Transition;
                            IsMouseVisible = true;
                        }
                        else 
                        {
                            // ChooseImage runs only on a level's first win. Later wins show the
                            // mystery image screen without choosing again.
                            if (!menuController.snapshotLevelsPlayed.Contains(levelNumber))
                            {
                                menuController.menu.menuState = Models.MenuState.MysteryImage;
                                menuController.menu.ChooseImage();
                                menuController.snapshotLevelsPlayed.Add(levelNumber);
                            }
                            else
                            {
                                menuController.menu.menuState = Models.MenuState.MysteryImage;
                            }

                            IsMouseVisible = true;
                        }
                        
                    }
                    else
                        gameController.Update(inputController, (float)gameTime.ElapsedGameTime.TotalSeconds, (float)gameTime.TotalGameTime.TotalSeconds);

                    // Processing complete. Reduce the cooldown counter if it has not reached
                    // zero yet.
                    if (switchCooldown > 0)
                        switchCooldown--;
                    else
                        playJustPressed = false;
                    // The cooldown counts down only in Play, so it has normally reached zero
                    // before a pause. Resuming then shows no menu frames.
                    break;
            }

            //updates the game
            base.Update(gameTime);
        }

        /// 
        /// Draw method - Similarly to the Update method, during our drawing phase 
        /// we perform either a menu application flow or a game one.
        /// - During the game we must draw the current level and as well as the current
        /// player state.
        /// - During the menu flow we render the correct image onto the screen.
        /// <param name="gameTime"></param>
        protected override void Draw(GameTime gameTime)
        {
            // In the Pause state the frozen level is drawn first and the pause menu on top of it.
            // This relies on gameController having been created by an earlier Play.
            switch (gameState)
            {
                // Draws the background if we are switch between menus
                // or displays the menu otherwise      
                case GameState.Menu:
                    //draws the screen of the game if in the paused mode
                    if (menuController.menu.menuState == Models.MenuState.Pause)
                        gameController.DrawLevel(level);
                    //draws the menus
                    menuController.Draw(level);
                    break;
                // While playJustPressed is set the menu stays on screen. Once Won is true the
                // level is no longer drawn.
                case GameState.Play:
                    // draws the level and the player
                    if (!playJustPressed)
                    {
                        if (!gameController.Won)
                            gameController.DrawLevel(level);
                    }
                    else
                        menuController.Draw(level);
                    break;
            }

            // Call Draw on the game, in-case there are any components to it (generally
            // there aren't
            base.Draw(gameTime);
        }

    }
}
