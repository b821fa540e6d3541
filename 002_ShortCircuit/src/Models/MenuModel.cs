/*
 * Runs the game's menu screens as a state machine on menuState: the start screen with its credits
 * panel, sector and level selection, pause, the level-complete transition, a snapshot prompt and a
 * memory-image reveal. Update is called each frame with the current input and turns a 1 by 1
 * cursor rectangle and the release edge of the left mouse button into hover growth, one-shot hover
 * sounds and state changes; Draw then renders whatever the current state holds through LevelView.
 * AddLevel adds level buttons one by one and keeps levelnums and levelRects index-aligned, and
 * levelIndex points into both. levelsCompleted, checkboxes and blipLevels are public and are not
 * created here, so they must be assigned before Update, Draw or AddCheckBoxToCurrentLevel reaches
 * the level grid, and blipLevels must have an entry for every added level. ChooseImage sets up the
 * token that flies to a hidden tile while the state is MysteryImage.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Collision;
using ShortCircuit.Controllers;
using ShortCircuit.Models.Objects;

using ShortCircuit.Views;
using ShortCircuit.Models;

namespace ShortCircuit.Models
{
    class MenuModel
    {
        /// <summary>
        /// Set by other code. In the Snapshot state, each chip press moves snapshotIndex up by one
        /// while it stays below snapshotLength - 1, and the press after that switches to
        /// Transition.
        /// </summary>
        public int snapshotLength;
        public int snapshotIndex;

		private Texture2D background;

        private Texture2D startTex;
        private Texture2D levelSelectTex;
        private Texture2D exitTex;
        private Texture2D levelTex;
        private Texture2D backButtonTex;
        private Texture2D backgroundUnderlay;
        private Texture2D checkboxTex;
        private Texture2D worldTex;
        private Texture2D worldSelectTex;
        private Texture2D sectorSelectedTex;

        private Texture2D resumeTex;
        private Texture2D mainMenuTex;
        private Texture2D pauseQuitTex;
        private Texture2D pauseBackground;

        /// <summary>
        /// Public list that starts empty here; nothing in this class reads or fills it.
        /// </summary>
        public List<Texture2D> transitionTex;
        public Texture2D bottomBorderTex;
        private Texture2D levelCompleteTex;

        public Texture2D snapshotCompare;


        private Texture2D coverTex;
        private Texture2D soundTex;
        private Texture2D musicTex;
        private Rectangle soundRect;
        private Texture2D soundeffectTex;
        private Rectangle soundeffectRect;

        private Texture2D soundOnTex;
        private Texture2D soundOffTex;
        private Texture2D musicOnTex;
        private Texture2D musicOffTex;

		private Vector2 startPosition;
		private Vector2 levelSelectPosition;
		private Vector2 exitPosition;

        private int levelPosX;
        private int levelPosY;

        /// <summary>
        /// Rebuilt each Update as a 1 by 1 rectangle at the cursor, so every hover test is a
        /// point-in-rectangle check.
        /// </summary>
        private Rectangle mouseRect;
		private Rectangle startRect;
        private Rectangle levelSelectRect;
		private Rectangle exitRect;
		private Rectangle resumeRect;
        private Rectangle mainMenuRect;
        private Rectangle pauseQuitRect;
        private Rectangle pauseBackgroundRect;
        
        private Rectangle backgroundUnderlayRect;
		private Rectangle backButtonRect;
        private Rectangle levelCompleteRect;
        private Rectangle transitionRect;
        private Rectangle bottomBorderRect;

		/// <summary>
		/// Parallel to levelnums: entry i is the button for levelnums[i], and levelIndex and
		/// highlighted index both lists.
		/// </summary>
		public List<Rectangle> levelRects;
        public int levelIndex;
		public List<string> levelnums;

        public List<Rectangle> worldRects;

        /// <summary>
        /// Not created here. Entry i is valid only once levelsCompleted[i] is true, because
        /// AddCheckBoxToCurrentLevel fills both together.
        /// </summary>
        public Rectangle[] checkboxes;

        /// <summary>
        /// Update never sets Pause, Snapshot or MysteryImage, so other code must enter those
        /// states. Play and Exit have no Update branch and draw nothing here.
        /// </summary>
        public MenuState menuState;

        private SoundEffect soundBlop;
        private SoundEffect soundClick;

        private int column;

        public string levelNum;
        public int worldNum;

        public bool paused;

        private int stdButtonW;
        private int stdButtonH;

        private int bx;
        private int by;

        /// <summary>
        /// Not created here. Update and Draw check i against its Length before reading it, so it
        /// may be shorter than levelnums.
        /// </summary>
        public bool[] levelsCompleted;

        /// <summary>
        /// Counts down one per Update. Snapshot sets it to 10, and Transition only advances a level
        /// once it is back to 0.
        /// </summary>
        private int spacebarCooldown;
        /// <summary>
        /// Latch for the chip input. It stays true only while input.UsingChip holds and is cleared
        /// on the first frame without it, so one held press triggers a single start or level
        /// advance.
        /// </summary>
        private bool spacebarPressed;

        /// <summary>
        /// Index of the hovered level button, or -1 for none. Update resets it every frame in
        /// LevelSelect and Transition, and Draw enlarges only that label.
        /// </summary>
        private int highlighted;
        private int highlightedWorld;
        public static int memNum = -1;

        public bool sound;
        public bool soundeffect;
        

        /// <summary>
        /// One-shot flags for the hover sound. A flag is cleared when its sound plays on entering a
        /// button and set again once the cursor leaves, so the blop plays once per hover rather
        /// than every frame. The start, exit and level-select buttons share blip.
        /// </summary>
        private bool blip;
        private bool blipSound;
        private bool blipSoundeffect;

        private bool[] blipWorld;
        /// <summary>
        /// Indexed by level position without a bounds check, so it needs at least levelnums.Count
        /// entries before LevelSelect or Transition runs.
        /// </summary>
        public bool[] blipLevels;
        
        /// <summary>
        /// Level grid: seven buttons per row. Columns are 100 px apart from x 110 and rows are 80
        /// px apart from y 285, and each button is 70 by 50.
        /// </summary>
        private const int LEVEL_SEL_COLUMNS = 7;
        private const int LEV_SEL_FIRST_COL_X = 110;
        private const int LEV_SEL_FIRST_Y = 285;
        private const int LEV_SEL_ROW_SPACE = 80;
        private const int LEV_SEL_COL_SPACE = 100;
        private const int LEV_SEL_BUT_WIDTH = 70;
        private const int LEV_SEL_BUT_HEIGHT = 50;
      

        /// <summary>
        /// Text scale of a level label, raised to STR_SCALE_HIGHLIGHT while the button is hovered.
        /// </summary>
        private const float STR_SCALE = 0.3f;
        private const float STR_SCALE_HIGHLIGHT = 0.33f;
        /// <summary>
        /// The hover size of the menu buttons, 206 by 73 against the standard 200 by 70.
        /// </summary>
        private const int BUTTON_HIGHLIGHT_W = 206;
        private const int BUTTON_HIGHLIGHT_H = 73;
        /// <summary>
        /// Hovered level buttons grow from 70 by 50 to 75 by 55.
        /// </summary>
        private const int LEVEL_HIGHLIGHT_W = 75;
        private const int LEVEL_HIGHLIGHT_H = 55;
        /// <summary>
        /// Sizes worldRects and the sector loops in Update and Draw. blipWorld gets one extra entry
        /// beyond it.
        /// </summary>
        private const int NUM_WORLDS = 3;

        /// <summary>
        /// One tile of the memory grid: its picture and whether it has been revealed yet.
        /// </summary>
        public struct imageholder{
            public Texture2D image;
            public bool visible;
            public Vector2 pos;
        }

        /// <summary>
        /// A rows by cols grid (3 by 4). Tiles start hidden and are revealed one per ChooseImage
        /// and MysteryImage cycle.
        /// </summary>
        public imageholder[,] images;
        public List<Texture2D> memImageList;
        private int rows = 3;
        private int cols = 4;
        Vector2 destination;

        private Texture2D tokenTex;
        bool displayToken;
        /// <summary>
        /// The flying token shown in MysteryImage. ChooseImage resets its start, destination and
        /// target scale, and Update moves it.
        /// </summary>
        private SensorObject token;
        private int imageRow;
        private int imageCol;
        private Vector2 tokenStartPos;
        private Vector2 tokenStartScale;
        private Texture2D memBackgroundTex;
        private Rectangle topBorderRect;
        /// <summary>
        /// Number of tiles ChooseImage has picked so far. Once it reaches rows * cols (12), the
        /// next call only sets completed, and Draw then stops drawing the token.
        /// </summary>
        private int memoriesCounter;
        private bool completed;

        private Texture2D aboutTex;
        private Rectangle aboutRect;

        private Rectangle creditsRect;
        private Texture2D creditsTex;
        private bool showCredits;
        private Rectangle closeRect;
        private Texture2D closeTex;
        private bool blipAbout;
        private bool blipClose;
        
		/// <summary>
		/// Loads every texture and sound through the ContentManager, so each named asset must exist
		/// or construction fails. It then lays out all buttons and starts in the Start state with
		/// both sound flags on.
		/// </summary>
		public MenuModel(ContentManager content)
		{
			this.background = content.Load<Texture2D>("images\\StartScreen");
            this.startTex = content.Load<Texture2D>("images\\NEWGAME");
            this.levelSelectTex = content.Load<Texture2D>("images\\LEVEL");
            this.exitTex = content.Load<Texture2D>("images\\QUIT");
            this.resumeTex = content.Load<Texture2D>("images\\RESUME");
            this.mainMenuTex = content.Load<Texture2D>("images\\MAIN-MENU");
            this.pauseQuitTex = content.Load<Texture2D>("images\\QUIT");
            this.pauseBackground = content.Load<Texture2D>("images\\TextBackground");
            this.snapshotCompare = content.Load<Texture2D>("images\\checkbox");
            this.bottomBorderTex = content.Load<Texture2D>("images\\TextBackground");
            this.levelCompleteTex = content.Load<Texture2D>("images\\lvlcomplete");
            this.coverTex = content.Load<Texture2D>("images\\cover");
            this.backgroundUnderlay = content.Load<Texture2D>("images\\LEVEL-SELECT");
            this.levelTex = content.Load<Texture2D>("images\\LEVELNUMBER");
            this.backButtonTex = content.Load<Texture2D>("images\\MAIN-MENU");
            this.checkboxTex = content.Load<Texture2D>("images\\checkbox");
            this.soundOnTex = content.Load<Texture2D>("images\\soundon");
            this.soundOffTex = content.Load<Texture2D>("images\\soundoff");
            this.musicOnTex = content.Load<Texture2D>("images\\musicon");
            this.musicOffTex = content.Load<Texture2D>("images\\musicoff");
            
            this.soundBlop = content.Load<SoundEffect>("music\\Blop");
            this.soundClick = content.Load<SoundEffect>("music\\beep2");

            // This 32 by 30 size, like soundeffectRect's 30 by 30 and aboutRect's 557 by 30 below,
            // lasts only until the first Update outside MysteryImage, which sets 35 by 50 or the
            // 37 by 55 hover size.
            this.soundRect = new Rectangle(840, 13, 32, 30);
            this.soundeffectTex = content.Load<Texture2D>("images\\LEVELNUMBER");
            this.soundeffectRect = new Rectangle(795, 14, 30, 30);

			this.stdButtonW = 200;
			// The standard button height is 70 and comes from the level-button width constant, so
			// changing LEV_SEL_BUT_WIDTH also changes the height of every menu button.
			this.stdButtonH = LEV_SEL_BUT_WIDTH;

            this.worldTex = content.Load<Texture2D>("images\\WORLDBOX");
            this.sectorSelectedTex = content.Load<Texture2D>("images\\sectorselected");

            this.aboutTex = content.Load<Texture2D>("images\\about");
            this.aboutRect = new Rectangle(840, 640, 557, 30);

            this.creditsTex = content.Load<Texture2D>("images\\credits");
            this.creditsRect = new Rectangle(250, 160, 400, 450);
            this.showCredits = false;
            this.closeRect = new Rectangle(620, 145, 30, 30);
            this.closeTex = content.Load<Texture2D>("images\\close");
			
			//the coordinates of the buttons
			this.startPosition = new Vector2(60.0f, 400.0f);
			this.levelSelectPosition = new Vector2(60.0f, 500.0f);
			this.exitPosition = new Vector2(60.0f, 600.0f);
			
			// The start, level-select and quit buttons stack at x 60, 100 px apart from y 400.
			// Each is 70 tall, which leaves a 30 px gap (27 px when hovered) where the cursor is
			// over none of them.
			startRect = new Rectangle((int)this.startPosition.X, (int)this.startPosition.Y, this.stdButtonW, this.stdButtonH);
            levelSelectRect = new Rectangle((int)this.levelSelectPosition.X, (int)this.levelSelectPosition.Y, this.stdButtonW, this.stdButtonH);
			exitRect = new Rectangle((int)this.exitPosition.X, (int)this.exitPosition.Y, this.stdButtonW, this.stdButtonH);
			// Pause buttons are stacked at x 340, 100 px apart from y 200, over the 1000 by 750
			// darkened backdrop.
			resumeRect = new Rectangle(340, 200, this.stdButtonW, this.stdButtonH);
            mainMenuRect = new Rectangle(340, 300, this.stdButtonW, this.stdButtonH);
            pauseQuitRect = new Rectangle(340, 400, this.stdButtonW, this.stdButtonH);

            this.pauseBackgroundRect = new Rectangle(0, 0, 1000, 750);

            bx = 0;
            by = 0;
            this.backgroundUnderlayRect = new Rectangle(bx, 0, 900, 700);
			// Back button for level select and the transition screen, placed 340 px right of bx so
			// that it moves with the underlay.
			this.backButtonRect = new Rectangle(bx + 340, 560, this.stdButtonW, this.stdButtonH);

            this.levelRects = new List<Rectangle>();
            this.levelPosX = LEV_SEL_FIRST_COL_X;
            this.levelPosY = LEV_SEL_FIRST_Y;

			this.levelnums = new List<string>();
            this.worldNum = 1;

            this.column = 0;

            worldRects = new List<Rectangle>();
            for (int i = 0; i < NUM_WORLDS; i++)
            {
                // Three sector buttons, each 170 by 45, at x 100, 350 and 600 and y 220. Hover
                // grows them to 175 by 50.
                this.worldRects.Add(new Rectangle(bx + LEV_SEL_COL_SPACE + i * 250, 220, 170, 45));
            }

            this.transitionRect = new Rectangle(0, 0, 900, 700);
            this.bottomBorderRect = new Rectangle(0, 650, 900, 60);
            this.levelCompleteRect = new Rectangle(150, 30, 580, 170);
            this.transitionTex = new List<Texture2D>();


            this.memBackgroundTex = content.Load<Texture2D>("images\\memoryBackground3");
            this.tokenTex = content.Load<Texture2D>("images\\MEM2");
            tokenStartPos = new Vector2(204.0f, 21.0f);
            // The token starts tiny near the top-left border and grows toward the ScaleDestination
            // set by ChooseImage.
            tokenStartScale = new Vector2(0.012f, 0.12f);
            token = new SensorObject(this.tokenTex,tokenStartPos, tokenStartScale, SensorType.SNAPSHOT, true,0);
            displayToken = true;
            this.topBorderRect = new Rectangle(-1, 4, 222, 36);

            menuState = MenuState.Start;
            this.levelNum = "101";
            this.levelIndex = 0;
            soundeffect = true;
            sound = true;
            blip = true;
            blipSound = true;
            blipSoundeffect = true;
            blipAbout = true;
            blipClose = true;
            // The sound flag and its button use the music textures, and the soundeffect flag uses
            // the sound textures.
            soundTex = musicOnTex;
            soundeffectTex = soundOnTex;
            // Sized NUM_WORLDS + 1. The loops in Update use only the first NUM_WORLDS entries.
            blipWorld = new bool[NUM_WORLDS + 1];
            for (int i = 0; i < blipWorld.Length; i++) blipWorld[i] = true;
            images = new imageholder[rows,cols];
            int count = 0;
            for(int i =0; i< rows; i ++){
                for (int j = 0; j < cols; j++){
                    // Textures mem0 to mem11 load row by row, so images[1,2] holds mem6.
                    images[i,j].image = content.Load<Texture2D>("images\\snapshots\\mem" + count);
                    images[i,j].visible = false;
                    count ++;
                }
            }
            memoriesCounter = 0;
            completed = false;
		}

        /// <summary>
        /// Uses volume scaling factor to adjust overall sound effect volume
        /// </summary>
        public void PlaySound(int index, float volume)
        {
            // Index 1 plays the hover sound at 40 percent of the instance volume and index 2 the
            // click. Any other value plays nothing. Each call plays a pooled instance, so sounds
            // overlap and finished ones are reused.
            if (index == 1)
            {
                this.soundBlop.Play(0.4f, 0f, 0f);
            }
            else if (index == 2)
            {
                this.soundClick.Play();
            }
        }

		
		/// <summary>
		/// Appends the level name and computes its grid slot from the last two digits. For "109",
		/// order = 8, so column 8 % 7 = 1 and row 8 / 7 = 1, which gives a button at (210, 365).
		/// Levels of different sectors with the same last two digits share a slot; Update and Draw
		/// show only the sector whose first digit matches worldNum. A non-numeric string makes
		/// Convert.ToInt32 throw before anything is added to levelRects, but levelnums has already
		/// grown.
		/// </summary>
		public void AddLevel(string number)
		{
			this.levelnums.Add(number);
            int order = (Convert.ToInt32(number) % 100) - 1;

            this.levelRects.Add(new Rectangle(LEV_SEL_FIRST_COL_X + LEV_SEL_COL_SPACE * (order % LEVEL_SEL_COLUMNS), LEV_SEL_FIRST_Y + LEV_SEL_ROW_SPACE * (order / LEVEL_SEL_COLUMNS), LEV_SEL_BUT_WIDTH, LEV_SEL_BUT_HEIGHT));
		}

        /// <summary>
        /// Marks the level at levelIndex complete the first time only, with a 60 by 40 check box
        /// inset 5 px inside its 70 by 50 button. Both arrays must have more than levelIndex
        /// entries.
        /// </summary>
        public void AddCheckBoxToCurrentLevel()
        {
            if (!this.levelsCompleted[levelIndex])
            {
                this.checkboxes[levelIndex] = new Rectangle(this.levelRects[levelIndex].X + 5, this.levelRects[levelIndex].Y + 5, 60, 40);
                this.levelsCompleted[levelIndex] = true;
            }
        }

        /// <summary>
        /// Picks a random hidden tile by redrawing a row and a column until images reports it not
        /// visible. It then sends the token from its start pose toward that tile and counts the
        /// pick.
        /// </summary>
        public void ChooseImage()
        {
            if (memoriesCounter < this.rows * this.cols)
            {
                Random rand = new Random();
                imageRow = rand.Next(0,this.rows);
                imageCol = rand.Next(0,this.cols);
                while (this.images[imageRow,imageCol].visible)
                {
                    imageRow = rand.Next(0,this.rows);
                    imageCol = rand.Next(0,this.cols);
                }
                
                // Position, scale and visibility are reset so that each reveal starts the fly-in
                // from the same spot, whatever state the previous reveal left.
                token.position = tokenStartPos;
                token.scale = tokenStartScale;
                displayToken = true;
                // The tile centre over a 900 by 650 area. Column 1 gives x = (900 + 440) / 4 = 335
                // and row 2 gives y = (1300 + 305) / 3 = 535.
                token.destination = new Vector2((imageCol * 900.0f + 440.0f) / this.cols, (float)(imageRow * 650 + 305) / this.rows);
                token.ScaleDestination = new Vector2((30.0f/1000.0f), 0.3f);
                
                memoriesCounter += 1;
            }
            else
            {
                completed = true;
            }
        }

        public void Update(InputController input, float dt)
        {
            // Both the sound and sound-effect buttons are handled in every state except
            // MysteryImage, and the state-specific handling below follows them.
            mouseRect = new Rectangle(input.mouse.X, input.mouse.Y, 1, 1);
            int i;
            int n;
            // The cooldown is ticked before any state logic, so a 10 set in Snapshot reaches 0
            // after ten more Update calls.
            if (spacebarCooldown > 0) { spacebarCooldown--; }
            if (spacebarPressed && (input.UsingChip)) { }
            else { spacebarPressed = false; }

            if (menuState != MenuState.MysteryImage)
            {
                if (mouseRect.Intersects(soundRect))
                {
                    // A click counts on the frame the button is released after being pressed in
                    // the previous frame, so holding the button down does nothing until release.
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                    {
                        if (sound)
                        {
                            sound = false;
                            soundTex = musicOffTex;
                        }
                        else
                        {
                            sound = true;
                            soundTex = musicOnTex;
                        }
                    }
                    else
                    {
                        //mouse over but not clicked
                        if (blipSound) { PlaySound(1, 1); blipSound = false; }
                        // Hover enlarges the toggle to 37 by 55, and leaving it restores 35 by 50,
                        // so its draw rectangle and hit area both change.
                        soundRect = new Rectangle(soundRect.X, soundRect.Y, 37, 55);
                    }
                }
                else
                {
                    //mouse is not over the button
                    blipSound = true;
                    soundRect = new Rectangle(soundRect.X, soundRect.Y, 35, 50);
                }

                if (mouseRect.Intersects(soundeffectRect))
                {
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                    {
                        if (soundeffect)
                        {
                            soundeffect = false;
                            soundeffectTex = soundOffTex;
                        }
                        else
                        {
                            soundeffect = true;
                            soundeffectTex = soundOnTex;
                        }
                    }
                    else
                    {
                        //mouse over but not clicked
                        if (blipSoundeffect) { PlaySound(1, 1); blipSoundeffect = false; }
                        soundeffectRect = new Rectangle(soundeffectRect.X, soundeffectRect.Y, 35 + 2, 50 + 5);
                    }
                }
                else
                {
                    soundeffectRect = new Rectangle(soundeffectRect.X, soundeffectRect.Y, 35, 50);
                    blipSoundeffect = true;
                }
            }
            
            // While the credits panel is open, only its close button responds; the start,
            // level-select, quit and about buttons are skipped.
            if (menuState == MenuState.Start)
            {
                if (!this.showCredits)
                {
                    // The chip input starts the first level directly, but not the press that left
                    // the last level's Transition screen. levelIndex 0 must stay matched with "101".
                    if (input.UsingChip && !spacebarPressed)
                    {
                        this.levelNum = "101";
                        this.levelIndex = 0;
                        this.paused = false;
                        this.menuState = MenuState.Play;
                    }
                    // An if-else chain, so only one of the three buttons is hovered per frame; the
                    // final else restores all three to 200 by 70 and re-arms the shared hover
                    // sound.
                    if (mouseRect.Intersects(startRect))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.levelNum = "101";
                            this.levelIndex = 0;
                            this.paused = false;
                            this.menuState = MenuState.Play;
                        }
                        else
                        {
                            if (blip) { PlaySound(1, 1); blip = false; }
                            this.startRect.Width = BUTTON_HIGHLIGHT_W;
                            this.startRect.Height = BUTTON_HIGHLIGHT_H;
                        }
                    }
                    else if (mouseRect.Intersects(exitRect))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                            this.menuState = MenuState.Exit;
                        else
                        {
                            if (blip) { PlaySound(1, 1); blip = false; }
                            this.exitRect.Width = BUTTON_HIGHLIGHT_W;
                            this.exitRect.Height = BUTTON_HIGHLIGHT_H;
                        }
                    }
                    else if (mouseRect.Intersects(levelSelectRect))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.menuState = MenuState.LevelSelect;
                        }
                        else
                        {
                            if (blip) { PlaySound(1, 1); blip = false; }
                            this.levelSelectRect.Width = BUTTON_HIGHLIGHT_W;
                            this.levelSelectRect.Height = BUTTON_HIGHLIGHT_H;
                        }
                    }
                    else
                    {
                        blip = true;
                        this.startRect.Width = this.stdButtonW;
                        this.startRect.Height = this.stdButtonH;
                        this.levelSelectRect.Width = this.stdButtonW;
                        this.levelSelectRect.Height = this.stdButtonH;
                        this.exitRect.Width = this.stdButtonW;
                        this.exitRect.Height = this.stdButtonH;
                    }
                    // The about button is tested outside the chain above, so it keeps its own
                    // hover state and sound flag.
                    if (mouseRect.Intersects(aboutRect))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.showCredits = true;
                        }
                        else
                        {
                            if (blipAbout) { PlaySound(1, 1); blipAbout = false; }
                            aboutRect = new Rectangle(aboutRect.X, aboutRect.Y, 37, 55);
                        }
                    }
                    else
                    {
                        //mouse is not over the button
                        blipAbout = true;
                        this.aboutRect = new Rectangle(this.aboutRect.X, this.aboutRect.Y, 35, 50);
                    }
                }
                else
                {
                    if (mouseRect.Intersects( closeRect))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.showCredits = false;
                        }
                        else
                        {
                            if (blipClose) { PlaySound(1, 1); blipClose = false; }
                            this.closeRect = new Rectangle(closeRect.X, closeRect.Y, 37, 55);
                        }
                    }
                    else
                    {
                        //mouse is not over the button
                        blipClose = true;
                        this.closeRect = new Rectangle(this.closeRect.X, this.closeRect.Y, 35, 50);
                    }
                }
            }
            else if (menuState == MenuState.LevelSelect)
            {
                if (mouseRect.Intersects(backButtonRect))
                {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.menuState = MenuState.Start;
                        }
                        else
                        {
                            if (blip) { PlaySound(1, 1); blip = false; }
                            this.backButtonRect.Width = BUTTON_HIGHLIGHT_W;
                            this.backButtonRect.Height = BUTTON_HIGHLIGHT_H;
                        }
                }
                else
                {
                    blip = true;
                    this.backButtonRect.Width = this.stdButtonW;
                    this.backButtonRect.Height = this.stdButtonH;
                }
                // Both highlights are cleared each frame and set again only for a button under the
                // cursor, so Draw never keeps a stale highlight.
                this.highlighted = -1;
                this.highlightedWorld = -1;
                for (i = 0; i < worldRects.Count; i++)
                {
                    if (mouseRect.Intersects(worldRects[i]))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            // A sector click only changes worldNum. The state stays LevelSelect,
                            // and from the next frame the level loop below answers only to that
                            // sector's levels.
                            menuState = MenuState.LevelSelect;
                            worldNum = i + 1;
                        }
                        else
                        {
                            if (blipWorld[i]) { PlaySound(1, 1); blipWorld[i] = false; }
                            worldRects[i] = new Rectangle(worldRects[i].X, worldRects[i].Y, 175, 50);
                            highlightedWorld = i;
                        }
                    }
                    else
                    {
                        worldRects[i] = new Rectangle(worldRects[i].X, worldRects[i].Y, 170, 45);
                        blipWorld[i] = true;
                    }
                }
                for (i = 0; i < this.levelnums.Count; i++)
                {
                    // The first character of the level name selects its sector. "205" is clickable
                    // only while worldNum is 2, and hidden levels reset to normal size through the
                    // else branch.
                    if (mouseRect.Intersects(levelRects[i]) && ((levelnums[i][0] == '1' && worldNum == 1) || (levelnums[i][0] == '2' && worldNum == 2) || (levelnums[i][0] == '3' && worldNum == 3) || (levelnums[i][0] == '4' && worldNum == 4)))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.menuState = MenuState.Play;
                            this.levelNum = levelnums[i];
                            this.levelIndex = i;
                        }
                        else
                        {
                            if (blipLevels[i]) { PlaySound(1, 1); blipLevels[i] = false; }
                            this.levelRects[i] = new Rectangle(this.levelRects[i].X, this.levelRects[i].Y, LEVEL_HIGHLIGHT_W, LEVEL_HIGHLIGHT_H);
                            highlighted = i;
                            // The check box grows from 60 by 40 to 65 by 45 along with its button,
                            // so it keeps covering the enlarged 75 by 55 button.
                            if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                            {
                                this.checkboxes[i] = new Rectangle(this.checkboxes[i].X, this.checkboxes[i].Y, 65, 45);

                            }

                        }
                    }
                    else
                    {
                        blipLevels[i] = true;
                        this.levelRects[i] = new Rectangle(this.levelRects[i].X, this.levelRects[i].Y, LEV_SEL_BUT_WIDTH, LEV_SEL_BUT_HEIGHT);
                        if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                        {
                            this.checkboxes[i] = new Rectangle(this.checkboxes[i].X, this.checkboxes[i].Y, 60, 40);

                        }
                    }
                }
            }
            else if (menuState == MenuState.Pause)
            {
                // The pause key returns to Play before any mouse test, so a click made in that
                // same frame has no effect.
                if (input.pause){
                    menuState = MenuState.Play;
                }else if (mouseRect.Intersects(resumeRect))
                {
                    //resume current game
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                    {
                        menuState = MenuState.Play;
                    }
                    else
                    {
                        if (blip) { PlaySound(1, 1); blip = false; }
                        this.resumeRect.Width = BUTTON_HIGHLIGHT_W;
                        this.resumeRect.Height = BUTTON_HIGHLIGHT_H;
                    }
                }
                else if (mouseRect.Intersects(mainMenuRect))
                {
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        this.menuState = MenuState.Start;
                    else
                    {
                        if (blip) { PlaySound(1, 1); blip = false; }
                        this.mainMenuRect.Width = BUTTON_HIGHLIGHT_W;
                        this.mainMenuRect.Height = BUTTON_HIGHLIGHT_H;
                    }
                }
                else if (mouseRect.Intersects(pauseQuitRect))
                {
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        this.menuState = MenuState.Exit;
                    else
                    {
                        if (blip) { PlaySound(1, 1); blip = false; }
                        this.pauseQuitRect.Width = BUTTON_HIGHLIGHT_W;
                        this.pauseQuitRect.Height = BUTTON_HIGHLIGHT_H;
                    }
                }
                else
                {
                    blip = true;
                    this.resumeRect.Width = this.stdButtonW;
                    this.resumeRect.Height = this.stdButtonH;
                    this.mainMenuRect.Width = this.stdButtonW;
                    this.mainMenuRect.Height = this.stdButtonH;
                    this.pauseQuitRect.Width = this.stdButtonW;
                    this.pauseQuitRect.Height = this.stdButtonH;
                }
                
            }
            else if (menuState == MenuState.Transition)
            {
                // Advances only on a fresh press: the cooldown must have run out after Snapshot,
                // and the latch stops one held press from skipping several levels.
                if ((input.UsingChip) && (spacebarCooldown == 0) && (spacebarPressed == false))
                {
                    spacebarPressed = true;
                    Console.WriteLine("increase levelIndex to : " + (levelIndex + 1));
                    // On the last level the chip press returns to Start instead, and the latch
                    // kept set here stops that same press from starting level 101 there.
                    if (levelIndex < levelRects.Count - 1)
                    {
                        // Tested before the increment. Leaving index 17 sets sector 2 and moves to
                        // 18, and leaving index 32 sets sector 3 and moves to 33. This sets which
                        // sector the grid shows; levelNum itself still comes from levelnums.
                        if (levelIndex >= 17 && levelIndex < 32)
                        {
                            worldNum = 2;
                        }
                        else if (levelIndex >= 32)
                        {
                            worldNum = 3;
                        }
                        this.levelIndex++;
                        this.levelNum = levelnums[this.levelIndex];
                        this.menuState = MenuState.Play;
                    }
                    else
                    {
                        this.menuState = MenuState.Start;
                    }
                }
                else if (input.Reset)
                {
                    this.menuState = MenuState.Play;
                }

                // The rest of this branch repeats the LevelSelect handling, so the back button,
                // sectors and level grid drawn behind the completion banner still respond to the
                // mouse.
                if (mouseRect.Intersects(backButtonRect))
                {
                    if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                    {
                        this.menuState = MenuState.Start;
                    }
                    else
                    {
                        if (blip) { PlaySound(1, 1); blip = false; }
                        this.backButtonRect.Width = BUTTON_HIGHLIGHT_W;
                        this.backButtonRect.Height = BUTTON_HIGHLIGHT_H;
                    }
                }
                else
                {
                    blip = true;
                    this.backButtonRect.Width = this.stdButtonW;
                    this.backButtonRect.Height = this.stdButtonH;
                }

                this.highlighted = -1;
                this.highlightedWorld = -1;
                for (i = 0; i < worldRects.Count; i++)
                {
                    if (mouseRect.Intersects(worldRects[i]))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            menuState = MenuState.LevelSelect;
                            worldNum = i + 1;
                        }
                        else
                        {
                            if (blipWorld[i]) { PlaySound(1, 1); blipWorld[i] = false; }
                            worldRects[i] = new Rectangle(worldRects[i].X, worldRects[i].Y, 175, 50);
                            highlightedWorld = i;
                        }
                    }
                    else
                    {
                        blipWorld[i] = true;
                        worldRects[i] = new Rectangle(worldRects[i].X, worldRects[i].Y, 170, 45);
                    }
                }
                for (i = 0; i < this.levelnums.Count; i++)
                {
                    if (mouseRect.Intersects(levelRects[i]) && ((levelnums[i][0] == '1' && worldNum == 1) || (levelnums[i][0] == '2' && worldNum == 2) || (levelnums[i][0] == '3' && worldNum == 3) || (levelnums[i][0] == '4' && worldNum == 4)))
                    {
                        if (input.LeftMouse == ButtonState.Released && input.PrevLeftMouse == ButtonState.Pressed)
                        {
                            this.menuState = MenuState.Play;
                            this.levelNum = levelnums[i];
                            this.levelIndex = i;
                        }
                        else
                        {
                            if (blipLevels[i]) { PlaySound(1, 1); blipLevels[i] = false; }
                            this.levelRects[i] = new Rectangle(this.levelRects[i].X, this.levelRects[i].Y, LEVEL_HIGHLIGHT_W, LEVEL_HIGHLIGHT_H);
                            highlighted = i;
                            if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                            {
                                this.checkboxes[i] = new Rectangle(this.checkboxes[i].X, this.checkboxes[i].Y, 65, 45);

                            }

                        }
                    }
                    else
                    {
                        blipLevels[i] = true;
                        this.levelRects[i] = new Rectangle(this.levelRects[i].X, this.levelRects[i].Y, LEV_SEL_BUT_WIDTH, LEV_SEL_BUT_HEIGHT);
                        if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                        {
                            this.checkboxes[i] = new Rectangle(this.checkboxes[i].X, this.checkboxes[i].Y, 60, 40);

                        }
                    }
                }
                // While the underlay's X is above zero, the underlay, back button, level buttons
                // and sector buttons all move 70 px left each frame together, so their layout
                // relative to each other holds.
                if (this.backgroundUnderlayRect.X > 0)
                {
                    n = 70;
                    this.backgroundUnderlayRect.X = this.backgroundUnderlayRect.X - n;
                    this.backButtonRect.X = this.backButtonRect.X - n;

                    for (i = 0; i < this.levelRects.Count; i++)
                    {
                        this.levelRects[i] = new Rectangle(this.levelRects[i].X - n, this.levelRects[i].Y, this.levelRects[i].Width, this.levelRects[i].Height);
                    }

                    for (i = 0; i < NUM_WORLDS; i++)
                    {
                        this.worldRects[i] = new Rectangle(this.worldRects[i].X - n, this.worldRects[i].Y, this.worldRects[i].Width, this.worldRects[i].Height);
                    }
                }
                else
                {
                    bx = 0;
                }
            }
            else if (menuState == MenuState.Snapshot)
            {
                // Each chip press shows the next snapshot, and the press on the last one moves to
                // Transition. Setting the cooldown and latch here keeps that same press from also
                // advancing a level in Transition.
                if (input.UsingChip)
                {
                    if (snapshotIndex + 1 < snapshotLength)
                    {
                        snapshotIndex = snapshotIndex + 1;
                    }
                    else
                    {
                        menuState = MenuState.Transition;
                    }
                    spacebarCooldown = 10;
                    spacebarPressed = true;
                }
            }
            else if (menuState == MenuState.MysteryImage)
            {
                // A chip press reveals the chosen tile at once and leaves, even if the token has
                // not arrived; the latch stops the press from carrying into Transition.
                if (input.UsingChip)
                {
                    menuState = MenuState.Transition;
                    images[imageRow, imageCol].visible = true;
                    spacebarPressed = true;
                }
                if (displayToken)
                {
                    // Each frame covers MoveSpeed * dt / 2 of the remaining gap, so the token
                    // slows as it nears the target. With a factor of 0.1, a 100 px gap shrinks to
                    // 90, then 81.
                    token.position.X += (((token.destination.X - token.position.X) * token.MoveSpeed * dt) / 2.0f);
                    token.position.Y += (((token.destination.Y - token.position.Y) * token.MoveSpeed * dt) / 2.0f);
                    token.scale.X += (((token.scaleDest.X - token.scale.X) * token.MoveSpeed * dt) / 2.0f);
                    token.scale.Y += (((token.scaleDest.Y - token.scale.Y) * token.MoveSpeed * dt) / 2.0f);
                }
                // Called every frame, whether or not the easing above ran.
                token.Update(dt);

                // The tile shows once the token is within 25 pixels.
                if (Vector2.Distance(token.destination, token.position) < 25)
                {
                    images[imageRow, imageCol].visible = true;

                }
            }
        }


        /// <summary>
        /// Draws only the current state's screen. Play, Exit and WorldSelect draw nothing here, and
        /// within each state the draw order sets what covers what.
        /// </summary>
        public void Draw(LevelView canvas)
        {
            int i;
            int j;
            
            switch (menuState)
            {
                case MenuState.Start:
                    
                    canvas.DrawButton(this.background, new Rectangle(0, 0, 900, 700));
                    canvas.DrawButton(this.startTex, this.startRect);
                    canvas.DrawButton(this.levelSelectTex, this.levelSelectRect);
                    canvas.DrawButton(this.exitTex, this.exitRect);
                    canvas.DrawButton(this.soundTex, this.soundRect);
                    canvas.DrawButton(this.soundeffectTex, this.soundeffectRect);
                    canvas.DrawButton(this.aboutTex, this.aboutRect);

                    // The credits and close button are drawn last, so they cover the start buttons
                    // that Update ignores while the panel is open.
                    if (this.showCredits)
                    {
                        canvas.DrawButton(this.creditsTex, this.creditsRect);
                        canvas.DrawButton(this.closeTex, this.closeRect);
                    }

                    break;
                case MenuState.LevelSelect:
                    canvas.DrawButton(this.backgroundUnderlay, this.backgroundUnderlayRect);
                    canvas.DrawButton(this.backButtonTex, this.backButtonRect);
                    for(i = 0; i < NUM_WORLDS; i ++){
                        // The selected sector uses its own texture. Hover raises its label scale
                        // from 0.27 to 0.2805, matching the highlightedWorld set in Update.
                        if (i+1 == worldNum)
                            canvas.DrawButton(this.sectorSelectedTex, this.worldRects[i]);
                        else
                            canvas.DrawButton(this.worldTex, this.worldRects[i]);

                        if (i == highlightedWorld)
                            canvas.DrawText("Sector " + (i + 1), Color.White, new Vector2(this.worldRects[i].X + 10, this.worldRects[i].Y), new Vector2(0.2805f));
                        else
                            canvas.DrawText("Sector " + (i + 1), Color.White, new Vector2(this.worldRects[i].X + 10, this.worldRects[i].Y), new Vector2(0.27f));
                    }

                    for (i = 0; i < this.levelnums.Count; i++)
                    {
                        // This is the inverse of the sector test in Update: levels of other
                        // sectors fall into the empty branch and are not drawn.
                        if ((levelnums[i][0] != '1' || worldNum != 1) && (levelnums[i][0] != '2' || worldNum != 2) && (levelnums[i][0] != '3' || worldNum != 3) && (levelnums[i][0] != '4' || worldNum != 4))
                        {

                        }
                        else
                        {
                            canvas.DrawButton(this.levelTex, this.levelRects[i]);
                            if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                                canvas.DrawButton(checkboxTex, checkboxes[i]);
                            // The first digit is dropped from the label, so "205" shows as "05".
                            // The check box is drawn before the label so the number stays visible.
                            if (i == highlighted)
                                canvas.DrawText(levelnums[i].Substring(1), Color.White, new Vector2(this.levelRects[i].X + 14, this.levelRects[i].Y + 3), new Vector2(STR_SCALE_HIGHLIGHT));
                            else
                                canvas.DrawText(levelnums[i].Substring(1), Color.White, new Vector2(this.levelRects[i].X + 14, this.levelRects[i].Y + 3), new Vector2(STR_SCALE));
                        }
                        
                    }
                    canvas.DrawButton(this.soundTex, this.soundRect);
                    canvas.DrawButton(this.soundeffectTex, this.soundeffectRect);
                    break;

                case MenuState.WorldSelect:
                    break;

                case MenuState.Transition:
                    // Same grid as LevelSelect, with the cover and completion banner drawn in the
                    // same rectangle right after the underlay, so the cover sits behind the
                    // banner.
                    canvas.DrawButton(this.backgroundUnderlay, this.backgroundUnderlayRect);
                    canvas.DrawButton(this.coverTex, this.levelCompleteRect);
                    canvas.DrawButton(this.levelCompleteTex, this.levelCompleteRect);
                    canvas.DrawButton(this.backButtonTex, this.backButtonRect);

                    for(i = 0; i < NUM_WORLDS; i ++){
                        if (i+1 == worldNum)
                            canvas.DrawButton(this.sectorSelectedTex, this.worldRects[i]);
                        else
                            canvas.DrawButton(this.worldTex, this.worldRects[i]);

                        if (i == highlightedWorld)
                            canvas.DrawText("Sector " + (i + 1), Color.White, new Vector2(this.worldRects[i].X + 10, this.worldRects[i].Y), new Vector2(0.2805f));
                        else
                            canvas.DrawText("Sector " + (i + 1), Color.White, new Vector2(this.worldRects[i].X + 10, this.worldRects[i].Y), new Vector2(0.27f));
                    }

                    for (i = 0; i < this.levelnums.Count; i++)
                    {
                        if ((levelnums[i][0] != '1' || worldNum != 1) && (levelnums[i][0] != '2' || worldNum != 2) && (levelnums[i][0] != '3' || worldNum != 3) && (levelnums[i][0] != '4' || worldNum != 4))
                        {

                        }
                        else
                        {
                            canvas.DrawButton(this.levelTex, this.levelRects[i]);
                            if (i < this.levelsCompleted.Length && this.levelsCompleted[i])
                                canvas.DrawButton(checkboxTex, checkboxes[i]);
                            if (i == highlighted)
                                canvas.DrawText(levelnums[i].Substring(1), Color.White, new Vector2(this.levelRects[i].X + 14, this.levelRects[i].Y + 3), new Vector2(STR_SCALE_HIGHLIGHT));
                            else
                                canvas.DrawText(levelnums[i].Substring(1), Color.White, new Vector2(this.levelRects[i].X + 14, this.levelRects[i].Y + 3), new Vector2(STR_SCALE));
                        }
                    }
                    canvas.DrawButton(this.soundTex, this.soundRect);
                    canvas.DrawButton(this.soundeffectTex, this.soundeffectRect);
                    break;

                case MenuState.Pause:
                    canvas.DrawButton(this.pauseBackground, this.pauseBackgroundRect);
                    canvas.DrawButton(this.resumeTex, this.resumeRect);
                    canvas.DrawButton(this.mainMenuTex, this.mainMenuRect);
                    canvas.DrawButton(this.pauseQuitTex, this.pauseQuitRect);
                    canvas.DrawButton(this.soundTex, this.soundRect);
                    canvas.DrawButton(this.soundeffectTex, this.soundeffectRect);
                    break;

                case MenuState.Play:
                    break;
                case MenuState.Exit:
                    break;
                case MenuState.Snapshot:
                    // Draws only a bottom bar with a black prompt.
                    canvas.DrawButton(bottomBorderTex, bottomBorderRect);
                    canvas.DrawText("  PRESS SPACE TO CONTINUE...", Color.Black,new Vector2(bottomBorderRect.X,bottomBorderRect.Y+4),new Vector2(0.285f));
                    break;

                case MenuState.MysteryImage:
                    canvas.DrawButton(memBackgroundTex, new Rectangle(0, 0, 900, 700));
                    // Tiles are 880 / 4 = 220 wide and 630 / 3 = 210 high, with a 10 px margin.
                    // Column j starts at x = 220 * j + 10 and rows 0 and 1 start at y 10 and 220.
                    for(i = 0; i < rows; i ++){
                        for(j = 0; j < cols; j++){
                            if(images[i,j].visible){
                                // Row 2 starts 1 px higher and is 1 px taller: y = 420 - 1 + 10 =
                                // 429 and height 211, so it overlaps row 1 by one pixel.
                                if(i == 2){
                                    canvas.DrawButton(images[i, j].image, new Rectangle((j * 880 / cols + 10),((i * 630 / rows - 1) + 10),(880/cols),(630/rows+1)));
                                
                                }else{
                                    canvas.DrawButton(images[i, j].image, new Rectangle((j * 880 / cols + 10), ((i * 630 / rows) + 10), (880 / cols), (630 / rows)));
                                }

                            }
                        }
                    }
                    // The border bars are drawn after the tiles so they stay on top, and the texts
                    // go on top of the bars.
                    canvas.DrawButton(bottomBorderTex, bottomBorderRect);
                    canvas.DrawButton(bottomBorderTex, topBorderRect);
                    canvas.DrawText("  PRESS SPACE TO CONTINUE...",Color.White, new Vector2(bottomBorderRect.X,bottomBorderRect.Y + 4), new Vector2(0.285f));
                    canvas.DrawText("Memory Collected!", Color.Yellow, new Vector2(5.0f, 10.0f), new Vector2(0.153f));
                    
                    // Once every tile has been picked, the token is no longer drawn.
                    if (!completed)
                        token.Draw(canvas);
                    
                    break;

                default: break;
            }
        }
    }
}
