/*
 * Holds one level's state and builds it from tile-based calls. The Add* and set* methods turn
 * 1-based tile indices into display units with TileToFloat, then into Farseer simulation units,
 * and append sensors, obstacles, enemies and images to shared lists. Wall, ground and platform
 * tiles do not get a body each. AddTile toggles each tile's sides in an edge grid, and
 * initObstacles later walks the remaining edges into outline polygons that become static ground
 * bodies. setBounds must run before tiles are added, because growing the grids replaces them. The
 * second constructor rebuilds a level from an existing one, and Draw paints all of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;

using FarseerPhysics.Factories;
using ShortCircuit.Models.Objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShortCircuit.Views;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace ShortCircuit.Models
{
    /// <summary>
    /// Three coordinate systems meet here: 1-based tile indices, display units (25 per tile by
    /// default) and simulation units from ConvertUnits; positions handed to objects are in
    /// simulation units.
    /// </summary>
    public class LevelModel
    {
        /// <summary>
        /// Shared generator; AddChip draws one value from it per chip and passes it to the
        /// SensorObject.
        /// </summary>
        public Random random = new Random();
        /// <summary>
        /// Neither constructor creates the world: the first leaves it null and the second copies
        /// it. It must therefore be set before RecreateObjList, AddLaser or AddEnemyLaser activate
        /// bodies in it.
        /// </summary>
        public World world;
        public int levelNumber;
        //Dimensions of gameboard
        public float WIDTH;
        /// <summary>
        /// Display-unit size of the level, starting at 1000 by 850; setBounds only ever enlarges
        /// it, and Draw uses it to decide how many background copies to tile.
        /// </summary>
        public float HEIGHT;
        /// <summary>
        /// Tile counts; the edge and grid arrays have one extra slot per axis, so indices
        /// 0..numTiles are valid, and setBounds may replace the arrays.
        /// </summary>
        public int numTilesX;
        public int numTilesY;
        /// <summary>
        /// Display units per tile, set to DEFAULT_SCALE (25); TileToFloat and FloatToTile use
        /// these.
        /// </summary>
        public float tileSizeX;
        public float tileSizeY;

        private Texture2D exitBackgroundTex;
        private Texture2D startBackgroundTex;
        private Texture2D backgroundTex;
        private Texture2D playerTex;
        private Texture2D walk;
        private Texture2D teleport;
        private Texture2D boostStraight;
        private Texture2D boostMoving;
        private Texture2D slide;
        private Texture2D shoot;
        private Texture2D puff;
        private Texture2D enemyTex;
        private Texture2D tileTex;
        private Texture2D boostTokenTex;
        private Texture2D shootTokenTex;
        private Texture2D slideTokenTex;
        private Texture2D teleportTokenTex;
        public Texture2D bulletTex;
        private Texture2D tileHazardTex;
        private Texture2D tileBreakableTex;
        private Texture2D laserTex;
        private Texture2D laserTexEnemy;
        private Texture2D gameOverTex;
        private Texture2D destrTex;
        private Texture2D checkpointTex;
        private Texture2D snapshotTex;

        public List<Texture2D> endScreenTex;
        public List<Texture2D> alternateEndScreenTex;
        /// <summary>
        /// AddSnapshot sets this to 1, not to the number of entries in alternateEndScreenTex.
        /// </summary>
        public int altEndLength;
        
        /// <summary>
        /// When true, Draw also calls player.DrawTeleport after the other objects.
        /// </summary>
        public bool teleportNext = false;

        /// <summary>
        /// Created by setExit and AddPlayer and also appended to objList; the copying constructor
        /// carries over exit but not start.
        /// </summary>
        public SensorObject exit;
        public SensorObject start;
        
		public float GRAVITY = 9.8f;
        /// <summary>
        /// Side of one tile in display units; the constructor copies it into tileSizeX, tileSizeY
        /// and scale.
        /// </summary>
        public float DEFAULT_SCALE = 25;
        public Vector2 scale;

		/// <summary>
		/// Main object list; Draw paints every entry except the player, and RecreateObjList
		/// rebuilds it for a copied level.
		/// </summary>
		public LinkedList<PhysicsObject> objList;
		/// <summary>
		/// Decorative SensorObjects from AddImage, drawn after the grid tiles.
		/// </summary>
		public LinkedList<PhysicsObject> imgList;
		public List<Text> textList;
		/// <summary>
		/// Receives the outline bodies from initObstacles and the game-over banner from
		/// addGameOver.
		/// </summary>
		public LinkedList<PhysicsObject> platformList;
		public LinkedList<PhysicsObject> hazardList;
		/// <summary>
		/// Iteration cursors reused by both loops in Draw.
		/// </summary>
		private LinkedListNode<PhysicsObject> node;
		private LinkedListNode<PhysicsObject> next;
		private PhysicsObject obj;

		public Player player;
		public Point playerStartTile;

		/// <summary>
		/// Draw reads only its scale, as the size of every grid tile sprite.
		/// </summary>
		public Obstacle2 sampleObstacle2;

		/// <summary>
		/// Edge grid indexed [x, y, k] over tile corners: k = 0 is the horizontal edge from corner
		/// (x, y) to (x+1, y), and k = 1 is the vertical edge from (x, y) to (x, y+1). A true entry
		/// is a side of solid area still to be outlined.
		/// </summary>
		public bool[,,] edgesPlatform;
		/// <summary>
		/// AddTile and initObstacles assign one of these two fields to the other. After the first
		/// AddTile both name the same array, so edges cleared by initObstacles are cleared in both.
		/// </summary>
		public bool[,,] edgesPlatformCopy;
		/// <summary>
		/// True for each solid tile [x, y] recorded by AddTile; Draw paints a sprite for each, and
		/// AddTile uses it to ignore repeats.
		/// </summary>
		public bool[,] gridPlatform;
		/// <summary>
		/// Marks the 2 by 2 block of tile indices that each breakable crate covers.
		/// </summary>
		public bool[,] gridBreakable;
		/// <summary>
		/// Outlines from initObstacles in simulation units, one list per traced shape.
		/// </summary>
		public List<List<Vector2>> polygonsPlatform;

		/// <summary>
		/// Every fire tile made by AddFireObstacle; each is also in objList.
		/// </summary>
		public LinkedList<PhysicsObject> fireList;
        /// <summary>
        /// Set to 50 and 1 by the first constructor; the copying constructor leaves both at zero.
        /// </summary>
        public int fireTimeMax;
        public int fireTimeCurrent;
        public bool flameOn = false;
		private Texture2D fireNozzleTex;
		private Texture2D tileFireTex;
		private Texture2D tileFireEndTex;

		// sound
		private SoundEffect soundLevelWin;
		private SoundEffect soundTeleport;
		private SoundEffect soundSlide;
		private SoundEffect soundBoost;
		private SoundEffect soundShoot;
		private SoundEffect soundDie;
		private SoundEffect soundLevelWin2;
		private SoundEffect soundChipPickup;
        /// <summary>
        /// Kept from the first constructor for loads made later by AddSnapshot, AddImage and
        /// AddEnemy; the copying constructor does not set it.
        /// </summary>
        public ContentManager cm;

        /// <summary>
        /// These four are loaded from the plain TOKEN images. AddChip uses them for regenerating
        /// chips and the unsuffixed fields, loaded from the _RESPAWN images, for the rest.
        /// </summary>
        private Texture2D teleportTokenTexRespawn;
        private Texture2D slideTokenTexRespawn;
        private Texture2D shootTokenTexRespawn;
        private Texture2D boostTokenTexRespawn;

        private Texture2D death;

        private SoundEffect soundJump;
        private SoundEffect soundBoxBreak;
        
        private SoundEffect soundEnemyDie;
        private SoundEffect soundEnemyDie3;
        private SoundEffect soundEnemyDie2;
        private SoundEffect soundCheckpoint;

        /// <summary>
        /// Loads every asset and sizes the level for 100 by 100 tiles of 25 display units in a 1000
        /// by 850 area; world is left null.
        /// </summary>
        public LevelModel(ContentManager content)
		{
            objList = new LinkedList<PhysicsObject>();
            platformList = new LinkedList<PhysicsObject>();
            hazardList = new LinkedList<PhysicsObject>();
            fireList = new LinkedList<PhysicsObject>();
            imgList = new LinkedList<PhysicsObject>();
            textList = new List<Text>();
            endScreenTex = new List<Texture2D>();
            alternateEndScreenTex = new List<Texture2D>();
            altEndLength = 0;
            fireTimeMax = 50;
            fireTimeCurrent = 1; // the first Update toggles, so the flames start lit and solid

            death = content.Load<Texture2D>("images\\DIE");
			
			exitBackgroundTex = content.Load<Texture2D>("images\\EXITANIM");
			startBackgroundTex = content.Load<Texture2D>("images\\ENTRANIM");
			backgroundTex = content.Load<Texture2D>("images\\background");
			playerTex = content.Load<Texture2D>("images\\FLOAT");
			walk = content.Load<Texture2D>("images\\BO_BOB");
			teleport = content.Load<Texture2D>("images\\ENEMY_DIE");
			boostStraight = content.Load<Texture2D>("images\\BOOST_CHILL");
			boostMoving = content.Load<Texture2D>("images\\BOOST_SIDE");
			shoot = content.Load<Texture2D>("images\\SHOOT");
			slide = content.Load<Texture2D>("images\\SLIDE");
			puff = content.Load<Texture2D>("images\\PUFF");
            enemyTex = content.Load<Texture2D>("images\\ENEMY_WALK");
			tileTex = content.Load<Texture2D>("images\\WHITETILE");
			tileHazardTex = content.Load<Texture2D>("images\\hazard");
			tileBreakableTex = content.Load<Texture2D>("images\\CRATE");
            destrTex = content.Load<Texture2D>("images\\ENEMY_DIE");

            boostTokenTexRespawn = content.Load<Texture2D>("images\\TOKEN_boost");
            shootTokenTexRespawn = content.Load<Texture2D>("images\\TOKEN_shoot");
            slideTokenTexRespawn = content.Load<Texture2D>("images\\TOKEN_slide");
            teleportTokenTexRespawn = content.Load<Texture2D>("images\\TOKEN_TEL");

			boostTokenTex = content.Load<Texture2D>("images\\TOKEN_boost_RESPAWN");
			shootTokenTex = content.Load<Texture2D>("images\\TOKEN_shoot_RESPAWN");
			slideTokenTex = content.Load<Texture2D>("images\\TOKEN_slide_RESPAWN");
			teleportTokenTex = content.Load<Texture2D>("images\\TOKEN_teleport_RESPAWN");

			checkpointTex = content.Load<Texture2D>("images\\CHECKPOINT");

			laserTex = content.Load<Texture2D>("images\\BULLET_BO");
			laserTexEnemy = content.Load<Texture2D>("images\\BULLET_ENEMY");

			snapshotTex = content.Load<Texture2D>("images\\MEM2");

            endScreenTex.Add(content.Load<Texture2D>("images\\checkbox"));
            cm = content;

			fireNozzleTex = content.Load<Texture2D>("images\\laserSHOOTER");
			tileFireTex = content.Load<Texture2D>("images\\FLAME");

            soundTeleport = content.Load<SoundEffect>("music\\various\\teleport");
            soundSlide = content.Load<SoundEffect>("music\\Swoosh01");
            soundBoost = content.Load<SoundEffect>("music\\boost8");
            soundShoot = content.Load<SoundEffect>("music\\photon");
            soundDie = content.Load<SoundEffect>("music\\PowerDownBest");
            soundLevelWin = content.Load<SoundEffect>("music\\win1");
            soundLevelWin2 = content.Load<SoundEffect>("music\\shooting_star");
            soundChipPickup = content.Load<SoundEffect>("music\\beepbeep");
            soundJump = content.Load<SoundEffect>("music\\boing");
            soundBoxBreak = content.Load<SoundEffect>("music\\boxBreak");

            soundEnemyDie = content.Load<SoundEffect>("music\\crying1");
            soundEnemyDie2 = content.Load<SoundEffect>("music\\crying2");
            soundEnemyDie3 = content.Load<SoundEffect>("music\\crying3");
            soundCheckpoint = content.Load<SoundEffect>("music\\reward");

			// (900, 700) / 2 / 100 gives (4.5, 3.5), and 0.01 scales the background by the same
			// factor of 100. Draw offsets each copy by texture size / 100, so copies sit edge to
			// edge at that scale.
			backgroundPos = new Vector2(900, 700) / 2 / new Vector2(100, 100);
			backgroundOrigin = new Vector2(backgroundTex.Width / 2, backgroundTex.Height / 2);
            scaleBackground = new Vector2(0.01f, 0.01f);

			sampleObstacle2 = new Obstacle2(tileTex, ConvertUnits.ToSimUnits(TileToFloat(new Point(1, 1))), ConvertUnits.ToSimUnits(new Vector2(DEFAULT_SCALE, DEFAULT_SCALE)), ObstacleType2.Ground);
            tileSizeX = DEFAULT_SCALE;
            tileSizeY = DEFAULT_SCALE;
			
			WIDTH = 1000;
			HEIGHT = 850;
			numTilesX = 100;
			numTilesY = 100;
            scale = new Vector2(DEFAULT_SCALE, DEFAULT_SCALE);
			// One extra slot per axis, because edges and corners run from 0 to numTiles while
			// tiles use 1..numTiles.
			edgesPlatform = new bool[numTilesX + 1, numTilesY + 1, 2];
			edgesPlatformCopy = new bool[numTilesX + 1, numTilesY + 1, 2];
			gridPlatform = new bool[numTilesX + 1, numTilesY + 1];
			gridBreakable = new bool[numTilesX + 1, numTilesY + 1];
		}

		/// <summary>
		/// Builds a level from an existing one. Assets are loaded again and most state is shared by
		/// reference with level. objList is rebuilt so that enemies, the player and chips get fresh
		/// bodies in the same world.
		/// </summary>
		public LevelModel(LevelModel level, ContentManager content)
		{
            death = content.Load<Texture2D>("images\\DIE");
			exitBackgroundTex = content.Load<Texture2D>("images\\EXITANIM");
			startBackgroundTex = content.Load<Texture2D>("images\\ENTRANIM");
			backgroundTex = content.Load<Texture2D>("images\\background");
			playerTex = content.Load<Texture2D>("images\\FLOAT");
			walk = content.Load<Texture2D>("images\\BO_BOB");
			teleport = content.Load<Texture2D>("images\\DIE");
			boostStraight = content.Load<Texture2D>("images\\BOOST_CHILL");
			boostMoving = content.Load<Texture2D>("images\\BOOST_SIDE");
			shoot = content.Load<Texture2D>("images\\SHOOT");
			slide = content.Load<Texture2D>("images\\SLIDE");
			puff = content.Load<Texture2D>("images\\PUFF");
            enemyTex = content.Load<Texture2D>("images\\ENEMY_WALK");
			tileTex = content.Load<Texture2D>("images\\WHITETILE");
			tileHazardTex = content.Load<Texture2D>("images\\hazard");
			tileBreakableTex = content.Load<Texture2D>("images\\CRATE");
            destrTex = content.Load<Texture2D>("images\\BO_DIE");

			boostTokenTex = content.Load<Texture2D>("images\\TOKEN_boost");
			shootTokenTex = content.Load<Texture2D>("images\\TOKEN_shoot");
			slideTokenTex = content.Load<Texture2D>("images\\TOKEN_slide");
			teleportTokenTex = content.Load<Texture2D>("images\\TOKEN_TEL");

			checkpointTex = content.Load<Texture2D>("images\\CHECKPOINT");

			laserTex = content.Load<Texture2D>("images\\BULLET_BO");
			laserTexEnemy = content.Load<Texture2D>("images\\BULLET_ENEMY");
			gameOverTex = content.Load<Texture2D>("images\\gameOver");

            alternateEndScreenTex = new List<Texture2D>();
            endScreenTex = new List<Texture2D>();
            altEndLength = 0;
			snapshotTex = content.Load<Texture2D>("images\\MEM");

            endScreenTex.Add(content.Load<Texture2D>("images\\checkbox"));

			fireNozzleTex = content.Load<Texture2D>("images\\laserSHOOTER");
			tileFireTex = content.Load<Texture2D>("images\\FLAME");

			// world has to be copied before RecreateObjList runs below, since that method
			// activates the new bodies in it.
			world = level.world;
            levelNumber = level.levelNumber;
			WIDTH = level.WIDTH;
			HEIGHT = level.HEIGHT;
			numTilesX = level.numTilesX;
			numTilesY = level.numTilesY;
			tileSizeX = level.tileSizeX;
            tileSizeY = level.tileSizeY;

			exit = level.exit;
			GRAVITY = level.GRAVITY;
			DEFAULT_SCALE = level.DEFAULT_SCALE;
			scale = level.scale;

			// Replaced by RecreateObjList when level.objList holds a player object.
			player = level.player;
			objList = RecreateObjList(level.objList);
			platformList = level.platformList;
			hazardList = level.hazardList;
			edgesPlatform = level.edgesPlatform;

			gridPlatform = level.gridPlatform;
			polygonsPlatform = level.polygonsPlatform;
			imgList = level.imgList;
			textList = level.textList;
			sampleObstacle2 = level.sampleObstacle2;
			backgroundPos = level.backgroundPos;
			backgroundOrigin = level.backgroundOrigin;
			scaleBackground = level.scaleBackground;

			// These sound fields are private, but code in the same class may read them from level.
			soundTeleport = level.soundTeleport;
			soundSlide = level.soundSlide;
			soundBoost = level.soundBoost;
			soundShoot = level.soundShoot;
			soundDie = level.soundDie;
			soundLevelWin = level.soundLevelWin;
			soundLevelWin2 = level.soundLevelWin2;
			soundChipPickup = level.soundChipPickup;
			soundJump = level.soundJump;
			soundBoxBreak = level.soundBoxBreak;
			soundEnemyDie = level.soundEnemyDie;
			soundEnemyDie2 = level.soundEnemyDie2;
			soundEnemyDie3 = level.soundEnemyDie3;
			soundCheckpoint = level.soundCheckpoint;
		}

		/// <summary>
		/// Maps index 0..10 to one effect, and any other index plays nothing. Each call makes a new
		/// instance, so sounds can overlap. Boost, enemy death and checkpoint play at 65%, 80% and
		/// 70% of volume.
		/// </summary>
		public void playSound(int index, float volume)
		{
			if (index == 0) // win sound
			{
				SoundEffectInstance instance = soundLevelWin2.CreateInstance();
				instance.Volume = volume;
				instance.Play();
			}
			else if (index == 1) // teleport sound
			{
				SoundEffectInstance instance = soundTeleport.CreateInstance();
				instance.Volume = volume;
				instance.Play();
			}
			else if (index == 2) // slide sound
			{
				SoundEffectInstance instance = soundSlide.CreateInstance();
				instance.Volume = volume;
				instance.Play();
			}
			else if (index == 3) // boost sound
			{
				SoundEffectInstance instance = soundBoost.CreateInstance();
				instance.Volume = volume * 0.65f;
				instance.Play();
			}
			else if (index == 4) // shooting sound
			{
				SoundEffectInstance instance = soundShoot.CreateInstance();
				instance.Volume = volume;
				instance.Play();
			}
			else if (index == 5) // death sound
			{
				SoundEffectInstance instance = soundDie.CreateInstance();
				instance.Volume = volume;
				instance.Play();
			}
			else if (index == 6) // chip pickup sound
			{
				SoundEffectInstance instance = soundChipPickup.CreateInstance();
				instance.Volume = volume;
				instance.Play();
            }
            else if (index == 7) // jump sound
            {
                SoundEffectInstance instance = soundJump.CreateInstance();
                instance.Volume = volume;
                instance.Play();
            }
            else if (index == 8) // box break sound
            {
                SoundEffectInstance instance = soundBoxBreak.CreateInstance();
                instance.Volume = volume;
                instance.Play();
            }
            else if (index == 9) // enemy death sound
            {
                // Next(0, 3) returns 0, 1 or 2. Values 1 and 2 pick the first two cries and 0
                // falls to the else branch, so each of the three can play.
                Random rnd = new Random();
                int which = rnd.Next(0, 3);
                SoundEffectInstance instance;
                if (which == 1)
                {
                    instance = soundEnemyDie.CreateInstance();
                }
                else if (which == 2)
                {
                    instance = soundEnemyDie2.CreateInstance();
                }
                else
                {
                    instance = soundEnemyDie3.CreateInstance();
                }
                instance.Volume = volume * 0.8f;
                instance.Play();
            }
            else if (index == 10) // checkpoint sound
            {
                SoundEffectInstance instance = soundCheckpoint.CreateInstance();
                instance.Volume = volume * 0.7f;
                instance.Play();
            }
		}

		/// <summary>
		/// Walks objs in order and returns a new list. Enemies, the player and chips are rebuilt
		/// from their current state and activated in world, lasers are dropped, and any other
		/// object is carried over as the same instance.
		/// </summary>
		public LinkedList<PhysicsObject> RecreateObjList(LinkedList<PhysicsObject> objs)
		{
			LinkedList<PhysicsObject> newObjList = new LinkedList<PhysicsObject>();
			LinkedListNode<PhysicsObject> currObj = objs.First;
			while (currObj != null)
			{
				PhysicsObject temp = currObj.Value;
				if (temp.objtype == ObjectType.ENEMY)
				{
					Enemy e = (Enemy)temp;
                    Enemy enemy = new Enemy(e.texture, e.destroyed, e.Position, e.Dimension, e.ShootType, e.MoveType,
                        e.MovementHorizontal, e.speed, e.ldist, e.rdist, e.FacingRight);
					enemy.ActivatePhysics(world);
					newObjList.AddLast(enemy);
				}
				else if (temp.objtype == ObjectType.PLAYER)
				{
					Player p = (Player)temp;
                    // The rebuilt player keeps its position and the 20 by 32 display-unit size
                    // used by AddPlayer, and becomes this level's player.
                    Vector2 pos = new Vector2(p.Position.X, p.Position.Y);

                    Player ply = new Player(death, playerTex, walk, teleport, boostStraight, boostMoving, slide, shoot, puff, pos,
						ConvertUnits.ToSimUnits(new Vector2(20, 32)));
					ply.ActivatePhysics(world);
					newObjList.AddLast(ply);
					player = ply;
				}
				else if (temp.objtype == ObjectType.CHIP)
				{
					SensorObject sens = (SensorObject)temp;
					// Rebuilt at 20 by 20 display units rather than AddChip's 22 by 22, with 0 as
					// its last argument.
					SensorObject token = new SensorObject(sens.texture, sens.Position, ConvertUnits.ToSimUnits(new Vector2(20, 20)),
						sens.Type, sens.regenerating, 0);
					token.ActivatePhysics(world);
					newObjList.AddLast(token);
				}
				else if (temp.objtype == ObjectType.LASER)
				{
					// lasers are not carried over
				}
				else
				{
					newObjList.AddLast(temp);
				}
				currObj = currObj.Next;
			}

			return newObjList;
		}

		/// <summary>
		/// "boost", "dash" and "teleport" give BOOST, SLIDE and TELEPORT, and any other string,
		/// null included, gives SHOOT. The chip is 22 by 22 display units at the tile's corner and
		/// is not activated in the world here.
		/// </summary>
		public void AddChip(int x, int y, string type, bool regenerating)
		{
			Texture2D texture;
			SensorType sType;
			if (type == "boost")
			{
				sType = SensorType.BOOST;
				if (regenerating)
				{
					texture = boostTokenTexRespawn;
				}
				else
				{
					texture = boostTokenTex;
				}
			}
			else if (type == "dash")
			{
				sType = SensorType.SLIDE;
				if (regenerating)
				{
					texture = slideTokenTexRespawn;
				}
				else
				{
					texture = slideTokenTex;
				}
			}
			else if (type == "teleport")
			{
				sType = SensorType.TELEPORT;
				if (regenerating)
				{
					texture = teleportTokenTexRespawn;
				}
				else
				{
					texture = teleportTokenTex;
				}
			}
			else
			{
				sType = SensorType.SHOOT;
				if (regenerating)
				{
					texture = shootTokenTexRespawn;
				}
				else
				{
					texture = shootTokenTex;
				}
			}
            // One value in [0, 1) per chip, passed through to the sensor.
            float rand = (float)random.NextDouble();
			objList.AddLast(new SensorObject(texture, ConvertUnits.ToSimUnits(TileToFloat(new Point(x, y))), ConvertUnits.ToSimUnits(new Vector2(22, 22)), sType, regenerating, rand));
		}

        /// <summary>
        /// Loads images\snapshots\&lt;snap&gt; into the alternate end-screen list and places a 40
        /// by 40 snapshot sensor; altEndLength becomes 1 however many snapshots are added.
        /// </summary>
        public void AddSnapshot(int x, int y, string snap)
        {
            alternateEndScreenTex.Add(cm.Load<Texture2D>("images\\snapshots\\" + snap));
            altEndLength = 1;
            objList.AddLast(new SensorObject(snapshotTex, ConvertUnits.ToSimUnits(TileToFloat(new Point(x, y))), ConvertUnits.ToSimUnits(new Vector2(40, 40)), SensorType.SNAPSHOT, true, 0));
        }

		public void AddCheckpoint(int x, int y)
		{
			objList.AddLast(new SensorObject(checkpointTex, ConvertUnits.ToSimUnits(TileToFloat(new Point(x, y))), ConvertUnits.ToSimUnits(new Vector2(40, 40)), SensorType.CHECKPOINT, true, 0));
		}

		/// <summary>
		/// Size rules, with the last match winning: w by h by default, 19.2 by 19.2 for paths
		/// containing tiles\, and the texture's pixel size whenever w or h is zero, even for tile
		/// images. The image goes to imgList, not objList.
		/// </summary>
		public void AddImage(int x, int y, string imageLocation, float w, float h)
		{
			Texture2D tex = cm.Load<Texture2D>("images\\" + imageLocation);
			Vector2 dim = ConvertUnits.ToSimUnits(new Vector2(w, h));
			if (imageLocation.Contains("tiles\\"))
			{
				dim = ConvertUnits.ToSimUnits(new Vector2(19.2f, 19.2f));
			}
			if (w == 0 || h == 0)
			{
				dim = ConvertUnits.ToSimUnits(new Vector2(tex.Width, tex.Height));
			}
			imgList.AddLast(new SensorObject(tex, ConvertUnits.ToSimUnits(TileToFloat(new Point(x, y))), dim, SensorType.IMAGE, true, 0));
		}

		/// <summary>
		/// Only "yellow" and "red" change the colour from white; size becomes simulation units like
		/// positions.
		/// </summary>
		public void AddText(int x, int y, string text, float size, string font, string color)
		{
			Color col = Color.White;
			if (color == "yellow") col = Color.Yellow;
			else if (color == "red") col = Color.Red;

            float flSize = ConvertUnits.ToSimUnits(size);

			Vector2 pos = ConvertUnits.ToSimUnits(TileToFloat(new Point(x,y)));

			textList.Add(new Text(text, flSize, font, col, pos.X, pos.Y));
		}

		/// <summary>
		/// Sensor covering w by h tiles at 25 display units each (w = 4, h = 2 gives 100 by 50). It
		/// carries zoom and both offsets, uses the player texture and goes to objList.
		/// </summary>
		public void AddCameraAdjust(int x, int y, float zoom, float w, float h, float hOff, float vOff)
		{
			//object for camera adjustment
			Texture2D tex = playerTex;
			SensorType stype = SensorType.CAMERA_ADJUST;

			SensorObject sensObj = new SensorObject(tex, ConvertUnits.ToSimUnits(TileToFloat(new Point(x, y))), ConvertUnits.ToSimUnits(new Vector2(25 * w, 25 * h)), stype, true, 0);
			sensObj.zoom = zoom;
			sensObj.hOffset = hOff;
			sensObj.vOffset = vOff;
			objList.AddLast(sensObj);
		}

		/// <summary>
		/// Places a 20 by 20 nozzle at tile and a line of fireLength fire tiles in each requested
		/// direction. Each fire tile is added to both objList and fireList and flagged for axis and
		/// side. A direction is skipped entirely, not shortened, when its far end would leave the
		/// bounds.
		/// </summary>
		public void AddFireObstacle(Point tile, int fireLength, bool fireUp, bool fireDown, bool fireLeft, bool fireRight)
		{
			float fireScale = 2;
			Vector2 fireNozzleDim = ConvertUnits.ToSimUnits(new Vector2(20, 20));
            // Fire tiles are 18 by 18 and shifted 1 unit on each axis, so they span units 1 to 19
            // of the 20-unit cell.
            Vector2 fireDim = ConvertUnits.ToSimUnits(new Vector2(20 - fireScale, 20 - fireScale));
			PhysicsObject fireNozzle = new Obstacle2(fireNozzleTex, ConvertUnits.ToSimUnits(TileToFloat(tile)), fireNozzleDim, ObstacleType2.FireNozzle);
			objList.AddLast(fireNozzle);

			// Bounds are strict: from tile.Y = 3, fireLength 2 fits (3 - 2 = 1 > 0) and fills rows
			// 2 and 1, while fireLength 3 gives 0 and places no upward fire.
			if (fireUp && tile.Y - fireLength > 0)
			{
				// Upward tiles are added from farthest to nearest, the other directions from
				// nearest outward, which sets their order in fireList.
				for (int i = fireLength; i >= 1; i--)
				{
					Vector2 newLoc = TileToFloat(new Point(tile.X, tile.Y - i));
					newLoc.X = newLoc.X + (fireScale / 2);
					newLoc.Y = newLoc.Y + (fireScale / 2);
					Obstacle2 fireTile = new Obstacle2(tileFireTex, ConvertUnits.ToSimUnits(newLoc), fireDim, ObstacleType2.Fire);
					objList.AddLast(fireTile);
					fireList.AddLast(fireTile);
					fireTile.horizontal = false;
					fireTile.upOrLeft = true;
				}
			}
			if (fireDown && tile.Y + fireLength < numTilesY)
			{
				for (int i = 1; i <= fireLength; i++)
				{
					Vector2 newLoc = TileToFloat(new Point(tile.X, tile.Y + i));
					newLoc.X = newLoc.X + (fireScale / 2);
					newLoc.Y = newLoc.Y + (fireScale / 2);
					Obstacle2 fireTile = new Obstacle2(tileFireTex, ConvertUnits.ToSimUnits(newLoc), fireDim, ObstacleType2.Fire);
					objList.AddLast(fireTile);
					fireList.AddLast(fireTile);
					fireTile.horizontal = false;
					fireTile.upOrLeft = false;
				}
			}
			if (fireLeft && tile.X - fireLength > 0)
			{
				for (int i = 1; i <= fireLength; i++)
				{
					Vector2 newLoc = TileToFloat(new Point(tile.X - i, tile.Y));
					newLoc.X = newLoc.X + (fireScale / 2);
					newLoc.Y = newLoc.Y + (fireScale / 2);
					Obstacle2 fireTile = new Obstacle2(tileFireTex, ConvertUnits.ToSimUnits(newLoc), fireDim, ObstacleType2.Fire);
					objList.AddLast(fireTile);
					fireList.AddLast(fireTile);
					fireTile.horizontal = true;
					fireTile.upOrLeft = true;
				}
			}
			if (fireRight && tile.X + fireLength < numTilesX)
			{
				for (int i = 1; i <= fireLength; i++)
				{
					Vector2 newLoc = TileToFloat(new Point(tile.X + i, tile.Y));
					newLoc.X = newLoc.X + (fireScale / 2);
					newLoc.Y = newLoc.Y + (fireScale / 2);
					Obstacle2 fireTile = new Obstacle2(tileFireTex, ConvertUnits.ToSimUnits(newLoc), fireDim, ObstacleType2.Fire);
					objList.AddLast(fireTile);
					fireList.AddLast(fireTile);
					fireTile.horizontal = true;
					fireTile.upOrLeft = false;
				}
			}
		}

		/// <summary>
		/// Wall, ground and platform tiles are only recorded in the edge and tile grids, for
		/// initObstacles to outline. Ceiling, hazard and breakable tiles each become their own
		/// Obstacle2. Any unrecognised type string is treated as a hazard.
		/// </summary>
		public void AddTile(Point tile, string type)
		{
			edgesPlatform = edgesPlatformCopy;

			Vector2 tileDim;
			Texture2D texture = tileTex;
			ObstacleType oType;
			if (type == "wall") oType = ObstacleType.Wall;
			else if (type == "ceiling") oType = ObstacleType.Ceiling;
			else if (type == "ground") oType = ObstacleType.Ground;
			else if (type == "platform") oType = ObstacleType.Platform;
			else if (type == "breakable")
			{
				oType = ObstacleType.Breakable;
				texture = tileBreakableTex;
			}
			else
			{
				oType = ObstacleType.Hazard;
				texture = tileHazardTex;
			}

			// A solid tile outside 1..numTiles, or one already in gridPlatform, matches none of
			// the branches in the else part and is ignored.
			if (!oType.Equals(ObstacleType.Ceiling) && !oType.Equals(ObstacleType.Hazard) && 
				!oType.Equals(ObstacleType.Breakable) && tile.X <= numTilesX && tile.Y <= numTilesY && tile.Y > 0 && tile.X > 0 && !gridPlatform[tile.X, tile.Y])
			{
				// Toggles the tile's top, left, right and bottom edges. A side shared with a
				// neighbouring solid tile is toggled twice and ends false, so only the outer
				// outline remains: tiles (1,1) and (2,1) leave edge [1, 0, 1] between them false.
				edgesPlatform[tile.X - 1, tile.Y - 1, 0] = !edgesPlatform[tile.X - 1, tile.Y - 1, 0];
				edgesPlatform[tile.X - 1, tile.Y - 1, 1] = !edgesPlatform[tile.X - 1, tile.Y - 1, 1];
				edgesPlatform[tile.X, tile.Y - 1, 1] = !edgesPlatform[tile.X, tile.Y - 1, 1];
				edgesPlatform[tile.X - 1, tile.Y, 0] = !edgesPlatform[tile.X - 1, tile.Y, 0];
				gridPlatform[tile.X, tile.Y] = true;
			}
			else
			{
				float scale;
				if (oType.Equals(ObstacleType.Hazard))
				{
					// Hazards are 23 by 23 display units, shifted 1 unit on each axis.
					scale = 2;
					Vector2 newLoc = TileToFloat(tile);
					newLoc.X = newLoc.X + (scale / 2);
					newLoc.Y = newLoc.Y + (scale / 2);
					tileDim = ConvertUnits.ToSimUnits(new Vector2(25 - scale, 25 - scale));
					PhysicsObject groundTile = new Obstacle2(texture, ConvertUnits.ToSimUnits(newLoc), tileDim, ObstacleType2.Hazard);
					objList.AddLast(groundTile);
				}
				else if (oType.Equals(ObstacleType.Breakable))
				{
					// A crate spans two tiles each way: 49.9 by 49.9 units, shifted 0.05.
					scale = .1f;
					Vector2 newLoc = TileToFloat(tile);
					newLoc.X = newLoc.X + (scale / 2);
					newLoc.Y = newLoc.Y + (scale / 2);
					tileDim = ConvertUnits.ToSimUnits(new Vector2(50 - scale, 50 - scale));
					PhysicsObject groundTile = new Obstacle2(texture, ConvertUnits.ToSimUnits(newLoc), tileDim, ObstacleType2.Breakable);
					objList.AddLast(groundTile);

					// Marks all four tiles the crate covers; tile.X + 1 and tile.Y + 1 must still
					// lie inside the arrays.
					int x = tile.X;
					int y = tile.Y;
					gridBreakable[x, y] = true;
					gridBreakable[x + 1, y] = true;
					gridBreakable[x, y + 1] = true;
					gridBreakable[x + 1, y + 1] = true;

				}
				else if (oType.Equals(ObstacleType.Ceiling))
				{
					tileDim = ConvertUnits.ToSimUnits(new Vector2(25, 25));
					PhysicsObject groundTile = new Obstacle2(texture, ConvertUnits.ToSimUnits(TileToFloat(tile)), tileDim, ObstacleType2.Ceiling);
					objList.AddLast(groundTile);
				}
			}
			// Reference assignment: both fields now name the same array.
			edgesPlatformCopy = edgesPlatform;
		}

		/// <summary>
		/// Turns the edge grid into polygons. It scans corners in x-major order and, from each edge
		/// still set, walks connected edges, clearing each one used, until it returns to the start
		/// corner. Each outline is scaled to simulation units and becomes a static ground Obstacle
		/// with friction 0.5 in platformList and objList. Run it after all AddTile calls, since the
		/// walk clears the edges.
		/// </summary>
		public void initObstacles()
		{
			polygonsPlatform = new List<List<Vector2>>();
			List<Vector2> points;
			edgesPlatform = edgesPlatformCopy;
			Vector2 startV = new Vector2(-1, -1);
			Vector2 nextV = new Vector2(-1, -1);
			// Directions of the last two steps, used to merge straight runs; they are not reset
			// between outlines.
			string prev = "old";
			string now = "right";

			for (int indexI = 0; indexI < edgesPlatform.GetLength(0); indexI++)
			{
				for (int indexJ = 0; indexJ < edgesPlatform.GetLength(1); indexJ++)
				{
					for (int indexK = 0; indexK < edgesPlatform.GetLength(2); indexK++)
					{
						if (edgesPlatform[indexI, indexJ, indexK])
						{
							points = new List<Vector2>();
							startV = new Vector2(indexI, indexJ);
							points.Add(startV);
							// Every walk first steps right from the corner (i, j).
							nextV = new Vector2(indexI + 1, indexJ);
							points.Add(nextV);
							edgesPlatform[indexI, indexJ, indexK] = false;
							// Tiles (1,1) and (2,1): start (0,0), then (1,0); right to (2,0),
							// dropping (1,0); down to (2,1); left to (1,1), then to (0,1),
							// dropping (1,1); up to (0,0), which ends the walk with corners (0,0),
							// (2,0), (2,1), (0,1).
							while(!startV.Equals(nextV)) 
							{
								// At each corner the first set edge wins in the order up, right,
								// down, left; when edges lead both right and left, left is taken.
								if (nextV.Y != 0 && edgesPlatform[(int)nextV.X, (int)nextV.Y -1, 1]) 
								{
									//going up
									edgesPlatform[(int)nextV.X, (int)nextV.Y - 1, 1] = false;
									nextV = new Vector2((int)nextV.X, (int)nextV.Y - 1);
									prev = now;
									now = "up";
								} 
								else if (nextV.X != numTilesX && edgesPlatform[(int)nextV.X, (int)nextV.Y, 0])
								{
									//going right
									if (nextV.X != 0 && edgesPlatform[(int)nextV.X - 1, (int)nextV.Y, 0])
									{
										//going left
										edgesPlatform[(int)nextV.X - 1, (int)nextV.Y, 0] = false;
										nextV = new Vector2((int)nextV.X - 1, (int)nextV.Y);
										prev = now;
										now = "left";
									}
									else
									{
										edgesPlatform[(int)nextV.X, (int)nextV.Y, 0] = false;
										nextV = new Vector2((int)nextV.X + 1, (int)nextV.Y);
										prev = now;
										now = "right";
									}
								}
								else if (nextV.Y != numTilesY && edgesPlatform[(int)nextV.X, (int)nextV.Y, 1])
								{
									//going down
									edgesPlatform[(int)nextV.X, (int)nextV.Y, 1] = false;
									nextV = new Vector2((int)nextV.X, (int)nextV.Y + 1);
									prev = now;
									now = "down";
								}
								else if (nextV.X != 0 && edgesPlatform[(int)nextV.X - 1, (int)nextV.Y, 0])
								{
									//going left
									edgesPlatform[(int)nextV.X - 1, (int)nextV.Y, 0] = false;
									nextV = new Vector2((int)nextV.X - 1, (int)nextV.Y);
									prev = now;
									now = "left";
								}

								// A step in the same direction as the one before makes the
								// previous corner collinear, so that corner is removed before the
								// new one is added.
								if (points.Count != 0 && now.Equals(prev))
								{
									points.RemoveAt(points.Count - 1);
								}

								// The start corner is not added again at the end.
								if (!startV.Equals(nextV))
								{
									points.Add(nextV);
								}

							}
							List<Vector2> scaledPoints = new List<Vector2>();
							foreach (Vector2 v in points)
							{
								// Corner indices times 25 give display units, then simulation
								// units: corner (2, 1) becomes (50, 25) before conversion.
								scaledPoints.Add(ConvertUnits.ToSimUnits(v * 25));
							}
							polygonsPlatform.Add(scaledPoints);
							PhysicsObject ground = new Obstacle(tileTex, scaledPoints.ToArray(), new Vector2(250, 250), ObstacleType.Ground);
							ground.BodyType = BodyType.Static;
							ground.Density = 0;
							ground.Restitution = 0;
							ground.Friction = .5f;
							platformList.AddLast(ground);
							objList.AddLast(ground);
						}
					}
				}
			}
		}

		/// <summary>
		/// The exit is a 5 by 5 display-unit sensor, one tile size further along both axes than the
		/// tile's corner, because new Vector2(tileSizeX) sets X and Y alike. It goes to objList.
		/// </summary>
		public void setExit(Point tile)
		{
            exit = new SensorObject(exitBackgroundTex, ConvertUnits.ToSimUnits(Vector2.Add(TileToFloat(tile), new Vector2(this.tileSizeX))), ConvertUnits.ToSimUnits(new Vector2(5, 5)), SensorType.EXIT, false, 0f);
			objList.AddLast(exit);
		}

		/// <summary>
		/// Sets the tile counts and grows the grids when they need more slots. Growing allocates
		/// empty arrays and drops tiles already added, so call it before AddTile. WIDTH and HEIGHT
		/// only increase: bounds (120, 40) give 121 by 101 grids, WIDTH 3000 and HEIGHT 1000.
		/// </summary>
		public void setBounds(Point tile)
		{
			numTilesX = tile.X;
			numTilesY = tile.Y;

			// The tile arrays are made for 100 by 100 tiles; a larger level gets larger ones.
			if (numTilesX >= gridPlatform.GetLength(0) || numTilesY >= gridPlatform.GetLength(1))
			{
				int sizeX = Math.Max(numTilesX + 1, gridPlatform.GetLength(0));
				int sizeY = Math.Max(numTilesY + 1, gridPlatform.GetLength(1));
				edgesPlatform = new bool[sizeX, sizeY, 2];
				edgesPlatformCopy = new bool[sizeX, sizeY, 2];
				gridPlatform = new bool[sizeX, sizeY];
				gridBreakable = new bool[sizeX, sizeY];
			}

			if (WIDTH < numTilesX * tileSizeX)
				WIDTH = numTilesX * tileSizeX;
			if (HEIGHT < numTilesY * tileSizeY)
				HEIGHT = numTilesY * tileSizeY;
		}

		/// <summary>
		/// Places a 50 by 50 entry sensor at the tile's corner and creates the 20 by 32 player
		/// 0.154 simulation units further right and down. The player is not added to objList or
		/// activated in the world here.
		/// </summary>
		public void AddPlayer(Point tile)
		{

			Vector2 pos = TileToFloat(tile);
			pos = ConvertUnits.ToSimUnits(pos);
			start = new SensorObject(startBackgroundTex, pos, ConvertUnits.ToSimUnits(new Vector2(50, 50)), SensorType.ENTRY, false, 0);
			objList.AddLast(start);

			pos.X = pos.X + 0.154f;
			pos.Y = pos.Y + 0.154f;

			playerStartTile = tile;
            player = new Player(death, playerTex, walk, teleport, boostStraight, boostMoving, slide, shoot, puff, pos,
				ConvertUnits.ToSimUnits(new Vector2(20, 32)));
		}

        /// <summary>
        /// move and shoot count as true only for the exact string "true". The first matching case
        /// picks the texture: vertical movers get a jetpack image, still horizontal enemies a chill
        /// image, and walkers a walk image, each with or without a gun. The choice is stored in the
        /// shared enemyTex field, replacing it on every call.
        /// </summary>
        public void AddEnemy(Point tile, string move, bool moveHor, string shoot, float sp, bool rightFace, float ldist, float rdist)
		{
			bool moving = false;
			bool shooting = false;

            if (move == "true") moving = true;
            if (shoot == "true") shooting = true;
            
			if (shooting && !moveHor) enemyTex = cm.Load<Texture2D>("images\\ENEMY_JETPACK_GUN");
            else if (!shooting && !moveHor) enemyTex = cm.Load<Texture2D>("images\\ENEMY_JETPACK");
            else if (!moving && !shooting) enemyTex = cm.Load<Texture2D>("images\\ENEMY_CHILL");
            else if (!moving && shooting) enemyTex = cm.Load<Texture2D>("images\\ENEMY_CHILL_GUN");
            else if (moving && moveHor && shooting) enemyTex = cm.Load<Texture2D>("images\\ENEMY_WALK");
            else if (moving && !shooting && moveHor) enemyTex = cm.Load<Texture2D>("images\\ENEMY_WALK_GUNLESS");

			Vector2 pos = ConvertUnits.ToSimUnits(TileToFloat(tile));
            Vector2 dim = ConvertUnits.ToSimUnits(new Vector2(14, 37));
            // Patrol distances are converted to simulation units like positions.
            float l = ConvertUnits.ToSimUnits(ldist);
            float r = ConvertUnits.ToSimUnits(rdist);

            objList.AddLast(new Enemy(enemyTex, destrTex, pos, dim, shooting, moving, moveHor, sp, l, r, rightFace));
		}

        /// <summary>
        /// pos is in display units. The shot starts one player width ahead of pos in the facing
        /// direction, is activated at once and moves at 6 or -6 along X.
        /// </summary>
        public void AddLaser(Vector2 pos)
        {
            float x = player.FacingRight ? pos.X + ConvertUnits.ToDisplayUnits(player.Width) : pos.X - ConvertUnits.ToDisplayUnits(player.Width);
            Laser l = new Laser(laserTex, ConvertUnits.ToSimUnits(new Vector2(x, pos.Y)), ConvertUnits.ToSimUnits(new Vector2(22, 20)));
            l.ActivatePhysics(world);
            objList.AddLast(l);
            l.VX = player.FacingRight ? 6 : -6;
        }

        /// <summary>
        /// Like AddLaser, but width comes in simulation units, the shot is 28 by 12 and 2 display
        /// units lower, and it is marked as not the player's.
        /// </summary>
        public void AddEnemyLaser(Vector2 pos, bool facingRight, float width)
        {
            float x = facingRight ? pos.X + ConvertUnits.ToDisplayUnits(width) : pos.X - ConvertUnits.ToDisplayUnits(width);
            Laser l = new Laser(laserTexEnemy, ConvertUnits.ToSimUnits(new Vector2(x, pos.Y+2)), ConvertUnits.ToSimUnits(new Vector2(28, 12)));
            l.ActivatePhysics(world);
            l.playerLaser = false;
            l.facingRight = facingRight;
            objList.AddLast(l);
            l.VX = facingRight ? 6 : -6;
        }

		/// <summary>
		/// Adds a 700 by 150 banner at (WIDTH/6, HEIGHT/2) to platformList, not objList, so this
		/// class's Draw does not paint it. gameOverTex is loaded only by the copying constructor.
		/// </summary>
		public void addGameOver()
		{
			PhysicsObject gameOver = new Obstacle2(gameOverTex, ConvertUnits.ToSimUnits(new Vector2(WIDTH / 6, HEIGHT / 2)), ConvertUnits.ToSimUnits(new Vector2(700, 150)), ObstacleType2.GameOver);
			platformList.AddLast(gameOver);
		}

		/// <summary>
		/// Tiles are 1-based; returns the display-unit corner of the tile, half a unit higher. With
		/// 25-unit tiles, (3, 2) gives (50, 24.5) and (1, 1) gives (0, -0.5).
		/// </summary>
		public Vector2 TileToFloat(Point tile)
		{
			return new Vector2(tileSizeX * tile.X - tileSizeX, tileSizeY * tile.Y - tileSizeY - 0.5f);
		}

		/// <summary>
		/// Truncates toward zero and adds 1: (60, 30) gives (3, 2), while (50, 24.5) gives (3, 1),
		/// since TileToFloat's half-unit shift is not undone. Values between -25 and 0 also map to
		/// tile 1.
		/// </summary>
		public Point FloatToTile(Vector2 screenCoordinate)
		{
            return new Point((int)(screenCoordinate.X / this.tileSizeX) + 1, (int)(screenCoordinate.Y / this.tileSizeY) + 1);
		}

        /// <summary>
        /// Set by the first constructor, shared by the copy and read only in Draw; tilePos is
        /// scratch space for the grid loop.
        /// </summary>
        Vector2 backgroundPos;
        Vector2 backgroundOrigin;
        Vector2 scaleBackground;
        Vector2 tilePos;
        /// <summary>
        /// Paints in this order: tiled background, objList except the player, the teleport effect
        /// when teleportNext is set, a sprite per solid grid tile, imgList, then text. The player
        /// itself is not drawn here.
        /// </summary>
        public void Draw(LevelView canvas, Camera camera)
        {
			// One more copy per 1500 units of width and 900 of height: the default 1000 by 850
			// gives a single copy, and WIDTH 3000 gives three columns.
			for (int i = 0; i <= (int)(WIDTH / 1500); i++)
				for (int j = 0; j <= (int)(HEIGHT / 900); j++)
                    canvas.DrawSprite(backgroundTex, Color.White, new Vector2(backgroundPos.X + backgroundTex.Width * i / 100f, backgroundPos.Y + backgroundTex.Height * j / 100f), scaleBackground, 0.0f);

			node = objList.First;
			while (node != null)
			{
				obj = node.Value;
				if (!obj.ObjectType.Equals(ObjectType.PLAYER))
				{
					obj.Draw(canvas);
				}
				next = node.Next;
				node = next;
			}
            if (teleportNext)
            {
                player.DrawTeleport(canvas);
            }

			for (int i = 0; i < gridPlatform.GetLength(0); i++)
				for (int j = 0; j < gridPlatform.GetLength(1); j++)
					if (gridPlatform[i, j])
					{
						// Tile corner plus half of DEFAULT_SCALE gives the tile's centre: (3, 2)
						// is drawn at (62.5, 37).
						tilePos = TileToFloat(new Point(i, j));
						tilePos = new Vector2(tilePos.X + DEFAULT_SCALE / 2, tilePos.Y + DEFAULT_SCALE / 2);
						canvas.DrawSprite(tileTex, Color.White, ConvertUnits.ToSimUnits(tilePos), sampleObstacle2.scale, 0.0f);
					}

			node = imgList.First;
			while (node != null)
			{
				obj = node.Value;
				obj.Draw(canvas);
				next = node.Next;
				node = next;
			}

			foreach (Text text in textList)
			{
                // Each call moves the text by player.Movement / 50000, so the shift builds up with
                // every Draw. The text's stored font is ignored, and "Italics" is always passed.
                text.x += player.Movement / 50000f;
				canvas.DrawString2(text.text, text.x, text.y, text.scale, "Italics", text.color);
			}
        }
        
        public void DrawLine(LevelView canvas)
        {
        }
    }
}
