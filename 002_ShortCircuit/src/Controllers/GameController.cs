/*
 * Runs one level of the game. The constructor reads the level XML into a LevelModel, builds a
 * Farseer World with downward gravity, activates physics for each object in the level's object
 * list and for the player, and hooks ContactStarted and ContactEnded to the world's contact
 * manager. The contact callbacks only set flags such as Remove, hit, gameOver, IsGrounded and
 * stopUpdate. Update acts on those flags each frame: it turns input into forces, toggles fire
 * obstacles on a timer, spends HUD chips, steps the world, then sweeps the object list. After a
 * death countdown, RestartToCheckpoint or Reset rebuilds the world, level, HUD and handlers from
 * the same XML path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ShortCircuit.Models;
using ShortCircuit.Models.Objects;
using ShortCircuit.Views;
using Physics.Platform;


namespace ShortCircuit.Controllers
{
    public class GameController
    {
        /* GameController:
         * contains all the game logic, loads all the different levels, resets all the models when needed or sees when the game is over
         */
        public static string path = null;
        public bool isDead; //dead when player dies
        public bool isDone; //done when player finishes all levels
        public bool Dead { get { return this.isDead; } }
        public LevelModel level; 
        public LevelModel checkpoint;
        /// <summary>
        /// A second name for the level field: reads and writes go to the same LevelModel, so a
        /// level replaced by Reset is also what lm returns.
        /// </summary>
        public LevelModel lm { get { return this.level; } set { this.level = value; } }
        public bool Won { get { return this.isDone; } }
        public Camera camera;
        ContentManager cm;
        private HUDModel hm; //current level of the HUD

        private Player avatar;
        /// <summary>
        /// Copied from the avatar at construction, but getTeleportLocation measures with
        /// teleportDistanceInTiles instead.
        /// </summary>
        private float teleportDistance; //teleport distance, dependent on how far the character teleports based on how long player holds button down
        /// <summary>
        /// The farthest jump, in tiles, that getTeleportLocation tries first before stepping back
        /// one tile at a time.
        /// </summary>
        private int teleportDistanceInTiles;

        protected World world;
        /// <summary>
        /// Fixtures currently touching the player's foot sensor and top sensor. Counting them keeps
        /// IsGrounded true while the player leaves one platform but still stands on another.
        /// </summary>
        protected HashSet<Fixture> sensorFixtures, topSensorFixtures;
        protected Vector4 bounds;
        protected Vector2 scale;

        public bool stopUpdate;
        public bool paused;
        public string levelNumber;
        /// <summary>
        /// Holds -2 until the first Update call copies in the game clock.
        /// </summary>
        public float totalGameTime = -2;
        /// <summary>
        /// gameOverTime counts down once per Update after a death, and GAMEOVERTIME is the value it
        /// is refilled with. Starting at 50, the restart happens on the 51st frame after gameOver
        /// is set.
        /// </summary>
        public int gameOverTime = 50, GAMEOVERTIME = 50;
        /// <summary>
        /// Captured when a checkpoint sensor is touched. checkpointSet decides whether
        /// RestartToCheckpoint respawns here or does a full Reset.
        /// </summary>
        private Vector2 checkpointPos;
        private float checkpointZoom;
        private bool checkpointSet;
        public bool stillHoldingUp;
        /// <summary>
        /// When true, PlaySound drops every sound request, so each sound helper below falls silent.
        /// </summary>
        public bool mute;
        private Physics.Platform.Form1 form;
        public Physics.Platform.Form1 form1
        {
            get { return this.form; }
            set { this.form = value; }
        }
        public GameController(Game game, ContentManager manager, string levelNum)
        {
            this.paused = false;
            // Only a leading zero is stripped. "03" becomes "3" and loads level3.xml, while "10"
            // is kept whole because its '0' is not at index 0.
            if (levelNum.IndexOf('0') == 0)
            {
                this.levelNumber = levelNum.Substring(1);
            }
            else
            {
                this.levelNumber = levelNum;
            }
            // Built from the content root with backslash separators, giving for example
            // Content\Levels\level3.xml.
            string levelPath = manager.RootDirectory + "\\Levels\\level" + levelNumber + ".xml";
            GameController.path = levelPath; //the file path of the current level xml file
            this.stopUpdate = false;
            this.isDead = false;
            this.isDone = false;
            this.cm = manager;
            // The HUD gets the trimmed level number, so "03" and "3" give the same HUD.
            this.hm = new HUDModel(cm, levelNumber);

            // Gravity points along +Y in simulation units, which is why the jump impulse in Update
            // is negative.
            this.world = new World(new Vector2(0, 9.8f));
            this.level = LevelCreator.ReadXMLFile(cm, levelPath); //reads the xml file to initialize all the positions of the objects including the player, and adds all the objects to obj List
            this.avatar = level.player;
            teleportDistance = avatar.teleportDistance;
            teleportDistanceInTiles = 4;

            // The camera starts centred on the player at scale 1 and is limited to the level's
            // width and height.
            this.camera = new Camera(game, avatar.Position, 1f, level.WIDTH, level.HEIGHT); //initializes camera based on center of player position
            // Seeds the restart zoom with the starting scale, so a restart before any checkpoint
            // returns to this zoom.
            this.checkpointZoom = this.camera.Scale;
            // The level gets the world before initObstacles runs and before the objects below are
            // activated in it.
            this.level.world = this.world;

            this.level.initObstacles();

            System.Threading.Thread formThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.ThreadStart));
            formThread.TrySetApartmentState(System.Threading.ApartmentState.STA);
            
            // Level extent in the level's own width and height, rebuilt the same way on every
            // restart.
            this.bounds = new Vector4(0f,0f,level.WIDTH, level.HEIGHT);

            //Take the objects in the obj linked list and add them to FarseerPhysics
            var node = lm.objList.First;
            // The next node is read before ActivatePhysics, so the walk does not depend on the
            // current node after that call.
            LinkedListNode<PhysicsObject> next;
            PhysicsObject obj;
            while (node != null)
            {
                obj = node.Value;
                next = node.Next;
                obj.ActivatePhysics(world);
                node = next;
            }
            // The player is activated on its own, after every object in the list.
            avatar.ActivatePhysics(world); //Adds avatar to FarseerPhysics


            sensorFixtures = new HashSet<Fixture>();
            this.topSensorFixtures = new HashSet<Fixture>();
            // The handlers are attached to this World instance only. Each restart creates a new
            // World and attaches them again.
            this.world.ContactManager.BeginContact += new BeginContactDelegate(this.ContactStarted);
            this.world.ContactManager.EndContact += new EndContactDelegate(this.ContactEnded);

        }
        /// <summary>
        /// Sounds are chosen by an index into the level's sound set, with a volume given at each
        /// call.
        /// </summary>
        private void PlaySound(int index, float volume)
        {
            if (mute == false)
            {
                this.lm.playSound(index, volume);
            }
        }

        /// <summary>
        /// Farseer calls this when two fixtures begin touching. A and B come in no fixed order, so
        /// each rule is checked with the pair both ways round. Body UserData holds the game object,
        /// and fixture UserData holds the sensor name. Returning true lets Farseer keep the
        /// contact.
        /// </summary>
        private bool ContactStarted(Contact contact)
        {
            Body b0 = contact.FixtureA.Body;
            Body b1 = contact.FixtureB.Body;
            Object f0 = contact.FixtureA.UserData;
            Object f1 = contact.FixtureB.UserData;
            // A player laser hitting a live enemy removes the laser, marks the enemy hit and
            // stores where it was hit. Enemy lasers pass through enemies, and an enemy already hit
            // is skipped so its death sound plays once.
            if (b0.UserData is Laser && b1.UserData is Enemy)
            {
                Laser l = b0.UserData as Laser;
                Enemy e = b1.UserData as Enemy;                
                if (!e.hit)
                {
                    if (l.playerLaser)
                    {
                        l.Remove = true;
                        e.hit = true;
                        e.hitPosition = e.Position;
                        enemyDieSound();
                    }
                }
            }
            // Mirror of the rule above with the enemy on fixture A.
            if (b0.UserData is Enemy && b1.UserData is Laser)
            {
                Laser l = b1.UserData as Laser;
                Enemy e = b0.UserData as Enemy;
                if (!e.hit)
                {
                    if (l.playerLaser)
                    {
                        l.Remove = true;
                        e.hit = true;
                        e.hitPosition = e.Position;
                        enemyDieSound();
                    }
                }
            }
            //Check if avatar has stepped on a platform
            if ((this.avatar.SensorName.Equals(f1) && this.avatar != b0.UserData && !(b0.UserData is SensorObject))
                || (this.avatar.SensorName.Equals(f0) && this.avatar != b1.UserData && !(b1.UserData is SensorObject)))
            {
                // The foot sensor touched a body that is neither the player nor a SensorObject, so
                // the player counts as grounded and the jump animation ends.
                this.avatar.IsGrounded = true;
                avatar.jumpAnim = false;
                avatar.animFrameJump = 0f;
                // Stores whichever fixture of the pair is not the player's, so ContactEnded can
                // remove that same fixture.
                this.sensorFixtures.Add(this.avatar == b0.UserData ? contact.FixtureB : contact.FixtureA);
            }
            
            // Unlike the foot sensor, the top sensor has no SensorObject exclusion, so pickups and
            // other sensors above the player also set isTouchingTop.
            if ((this.avatar.TopSensorName.Equals(f1) && (this.avatar != b0.UserData))
                || (this.avatar.TopSensorName.Equals(f0) && (this.avatar != b1.UserData)))
            {
                avatar.isTouchingTop = true;
                this.topSensorFixtures.Add(this.avatar == b0.UserData ? contact.FixtureB : contact.FixtureA);
            }
            //If player touches an enemy, game over
            if (b1.UserData is Player && b0.UserData is Enemy)
            {

                // Touching an enemy kills the player, unless the player is sliding or the enemy is
                // already hit. In those cases the enemy is flagged for removal instead, so a slide
                // destroys enemies.
                Enemy e = (Enemy)b0.UserData;
                if (!avatar.isSliding && !e.hit)
                {
       
                    PlaySound(5, 1f);
                    avatar.gameOver = true;
                    hm.gameOverDisplay = true;
                }
                else
                {
                    e.Remove = true;
                    enemyDieSound();
                }
            }
            // Mirror of the enemy rule above with the player on fixture A.
            if (b1.UserData is Enemy && b0.UserData is Player)
            {
                Enemy e = (Enemy)b1.UserData;
                if (!avatar.isSliding && !e.hit)
                {
     
                    PlaySound(5, 1f);
                    avatar.gameOver = true;
                    hm.gameOverDisplay = true;
                }
                else
                {

                    e.Remove = true;
                    enemyDieSound();
                }
            }
            // Only enemy lasers kill. A player laser touching the player has no effect here.
            if ((b1.UserData is Player && b0.UserData is Laser) || (b1.UserData is Laser && b0.UserData is Player))
            {
                Laser l;
                if (b1.UserData is Laser)
                {
                    l = b1.UserData as Laser;
                }
                else
                    l = b0.UserData as Laser;
                if (!l.playerLaser)
                {
           
                    PlaySound(5, 1f);
                    avatar.gameOver = true;
                    hm.gameOverDisplay = true;
                }

            }
            // Lasers stop at every Obstacle except fire, which they pass through.
            if (b1.UserData is Obstacle && b0.UserData is Laser)
            {
                Obstacle o = b1.UserData as Obstacle;
                if (!o.Type.Equals(ObstacleType.Fire))
                {
                    Laser l = b0.UserData as Laser;
                    l.Remove = true;
                }
            }
            if (b1.UserData is Laser && b0.UserData is Obstacle)
            {
                Obstacle o = b0.UserData as Obstacle;
                if (!o.Type.Equals(ObstacleType.Fire))
                {
                    Laser l = b1.UserData as Laser;
                    l.Remove = true;
                }
            }
            // The breakable rule for a laser hitting an Obstacle2, with the obstacle on fixture A.
            if (b1.UserData is Laser && b0.UserData is Obstacle2)
            {
                Obstacle2 o = b0.UserData as Obstacle2;
                Laser l = b1.UserData as Laser;
                if (o.Type.Equals(ObstacleType2.Breakable))
                {
                    // The obstacle's simulation position is turned into display units and then
                    // into a grid cell, which is treated as the top-left of a 2x2 block. For cell
                    // (5,7), cells (5,7), (6,7), (5,8) and (6,8) are cleared so the teleport
                    // search no longer sees them as walls.
                    int xTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).X;
                    int yTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).Y;

                    this.lm.gridBreakable[xTile, yTile] = false; //it should always be a 2x2 box
                    this.lm.gridBreakable[xTile + 1, yTile] = false;
                    this.lm.gridBreakable[xTile, yTile + 1] = false;
                    this.lm.gridBreakable[xTile + 1, yTile + 1] = false;
                    o.Body.Enabled = false; //when we update models, it automatically deletes the Farseer Object
                    o.hit = true;
                    l.Remove = true;
                    boxBreakSound();
                }
                // Lasers are consumed by every Obstacle2 except hazards and fire. For a breakable
                // block this sets Remove a second time, which changes nothing.
                if (!o.Type.Equals(ObstacleType2.Hazard) && !o.Type.Equals(ObstacleType2.Fire))
                {
                    l.Remove = true;
                }
            }
            // Mirror of the breakable rule with the obstacle on fixture B.
            if (b0.UserData is Laser && b1.UserData is Obstacle2)
            {
                Obstacle2 o = b1.UserData as Obstacle2;
                Laser l = b0.UserData as Laser;
                if (o.Type.Equals(ObstacleType2.Breakable))
                {
                    int xTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).X;
                    int yTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).Y;

                    this.lm.gridBreakable[xTile, yTile] = false; //it should always be a 2x2 box
                    this.lm.gridBreakable[xTile + 1, yTile] = false;
                    this.lm.gridBreakable[xTile, yTile + 1] = false;
                    this.lm.gridBreakable[xTile + 1, yTile + 1] = false;
                    o.Body.Enabled = false; //when we update models, it automatically deletes the Farseer Object
                    o.hit = true;
                    l.Remove = true;
                    boxBreakSound();
                }  
                if (!o.Type.Equals(ObstacleType2.Hazard) && !o.Type.Equals(ObstacleType2.Fire))
                {
                    l.Remove = true;
                }
            }
            // Hazards and fire kill the player on contact. A breakable block only breaks when the
            // player is sliding into it and otherwise acts as a solid body.
            if (b1.UserData is Player && b0.UserData is Obstacle2)
            {
                Obstacle2 o = b0.UserData as Obstacle2;
                if (o.Type.Equals(ObstacleType2.Hazard) || o.Type.Equals(ObstacleType2.Fire))
                {
                    deathSound();
                    avatar.gameOver = true;
                    hm.gameOverDisplay = true;
                }
                else if (o.Type.Equals(ObstacleType2.Breakable))
                {
                    if (avatar.isSliding)
                    {
                        int xTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).X;
                        int yTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).Y;

                        this.lm.gridBreakable[xTile, yTile] = false; //it should always be a 2x2 box
                        this.lm.gridBreakable[xTile + 1, yTile] = false;
                        this.lm.gridBreakable[xTile, yTile + 1] = false;
                        this.lm.gridBreakable[xTile + 1, yTile + 1] = false;
                        o.Body.Enabled = false; //when we update models, it automatically deletes the Farseer Object
                        o.hit = true;
                        boxBreakSound();
                    }
                }
            }
            // Mirror of the rule above with the player on fixture A.
            if (b0.UserData is Player && b1.UserData is Obstacle2)
            {
                Obstacle2 o = b1.UserData as Obstacle2;
                if (o.Type.Equals(ObstacleType2.Hazard) || o.Type.Equals(ObstacleType2.Fire))
                {
                    deathSound();
                    avatar.gameOver = true;
                    hm.gameOverDisplay = true;
                }
                else if (o.Type.Equals(ObstacleType2.Breakable))
                {
                    if (avatar.isSliding)
                    {
                        int xTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).X;
                        int yTile = this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(o.position)).Y;

                        this.lm.gridBreakable[xTile, yTile] = false; //it should always be a 2x2 box
                        this.lm.gridBreakable[xTile + 1, yTile] = false;
                        this.lm.gridBreakable[xTile, yTile + 1] = false;
                        this.lm.gridBreakable[xTile + 1, yTile + 1] = false;
                        o.Body.Enabled = false; //when we update models, it automatically deletes the Farseer Object
                        o.hit = true;
                        boxBreakSound();
                    }
                }
            }
            //If player touches an exit sensor, game is done
            if (b1.UserData == this.avatar && (b0.UserData is SensorObject)                              
                && ((SensorObject)b0.UserData).Type == SensorType.EXIT)
                {
                        // Reaching the exit sets the win flags and stopUpdate. Update then stops
                        // reading input and stepping physics, and keeps only the exit sensor
                        // animating until it reports hasWon.
                        this.PlaySound(0, 0.55f);
                        SensorObject o = b0.UserData as SensorObject;
                        o.exitReached = true;
                        avatar.gameOver = true;
                        avatar.hasWon = true;
                        stopUpdate = true;
                }
            else if(b1.UserData == this.avatar && (b0.UserData is SensorObject)
                && ((SensorObject)b0.UserData).Remove == false
                && ((SensorObject)b0.UserData).overlay == false
              && (((SensorObject)b0.UserData).Type == SensorType.BOOST
              || ((SensorObject)b0.UserData).Type == SensorType.SHOOT
              || ((SensorObject)b0.UserData).Type == SensorType.SLIDE
              || ((SensorObject)b0.UserData).Type == SensorType.TELEPORT)
                && hm.isFull == false)
                {
                
                // A chip is picked up only if it is not already removed or overlaid and the HUD
                // queue has room. Its position and scale are turned into view coordinates for the
                // HUD.
                SensorObject o = b0.UserData as SensorObject;
                
                hm.AddToQueue(o, this.camera.WorldToView(o.position), this.camera.WorldToView(o.scale));
                // A regenerating chip stays in the level with overlay set, which the check above
                // rejects, so it cannot be collected twice. Any other chip is flagged for removal
                // by the sweep in Update.
                if (o.regenerating == false)
                    o.Remove = true;
                else
                    o.overlay = true;
                avatar.chipCollected = true;
                // Picking up a teleport chip turns on the ghost, and Update then recomputes
                // teleportLocation every frame.
                if (o.Type == SensorType.TELEPORT)
                    avatar.displayTeleportGhost = true;
                chipPickupSound();
            }
            else if (b1.UserData == this.avatar && (b0.UserData is SensorObject)
                && ((SensorObject)b0.UserData).Type == SensorType.CAMERA_ADJUST)
            {
                SensorObject o = b0.UserData as SensorObject;
                // The sensor's zoom is multiplied by 90 to give the camera's target scale, so a
                // zoom of 1 gives 90. Its offsets are stored in display units and converted to
                // simulation units.
                camera._targetScale = o.zoom * 90;
                camera.vOffset = ConvertUnits.ToSimUnits(o.vOffset);
                camera.hOffset = ConvertUnits.ToSimUnits(o.hOffset);
            }
            //If player touches a checkpoint, remember it
            else if (b1.UserData == this.avatar && (b0.UserData is SensorObject)
                && ((SensorObject)b0.UserData).Type == SensorType.CHECKPOINT && !((SensorObject)b0.UserData).checkpointReached)
            {
                // Each checkpoint fires once. The respawn point takes the sensor's X but the
                // player's current Y, and the current zoom is kept for the restart.
                SensorObject o = b0.UserData as SensorObject;
                o.checkpointReached = true;
                checkpointSet = true;
                checkpointPos = new Vector2(o.Position.X, avatar.Position.Y);
                checkpointZoom = camera._targetScale;
            }
            else if (b1.UserData == this.avatar && (b0.UserData is SensorObject)
                && ((SensorObject)b0.UserData).Type == SensorType.SNAPSHOT)
            {
                // A snapshot is shown on the HUD, switches the level's end screen to the alternate
                // texture and is then removed.
                SensorObject o = b0.UserData as SensorObject;
                hm.AddSnapshot(o, this.camera.WorldToView(o.position), this.camera.WorldToView(o.scale));
                level.endScreenTex = level.alternateEndScreenTex;
                o.Remove = true;
                PlaySound(10, 0.7f);
            }
                //If player touches chip, add chip functionality to queue
            if (b1.UserData is SensorObject
                && ((SensorObject)b1.UserData).Remove == false 
                && ((SensorObject)b1.UserData).overlay == false 
                && b0.UserData == this.avatar
                && (((SensorObject)b1.UserData).Type == SensorType.BOOST
                || ((SensorObject)b1.UserData).Type == SensorType.SHOOT
                || ((SensorObject)b1.UserData).Type == SensorType.SLIDE
                || ((SensorObject)b1.UserData).Type == SensorType.TELEPORT) 
                && hm.isFull == false)
                {
                // Same pickup rule as above with the sensor on fixture B. The two chains are
                // independent, but within each chain only the first matching sensor branch runs.
                var o = b1.UserData as SensorObject;
                                
                hm.AddToQueue(o, this.camera.WorldToView(o.position), this.camera.WorldToView(o.scale));
                    if (o.regenerating == false)
                        o.Remove = true;
                    else
                        o.overlay = true;
                avatar.chipCollected = true;
                if (o.Type == SensorType.TELEPORT)
                    avatar.displayTeleportGhost = true;
                chipPickupSound();
            }
            else if (b1.UserData is SensorObject
                && b0.UserData == this.avatar
                && ((SensorObject)b1.UserData).Type == SensorType.EXIT)
            {
                // The exit rule with the sensor on fixture B. This path plays the exit sound at
                // 0.75, against 0.55 in the branch above.
                this.PlaySound(0, 0.75f);
                SensorObject o = b1.UserData as SensorObject;
                o.exitReached = true;
                avatar.gameOver = true;
                avatar.hasWon = true;
                stopUpdate = true;
            }
            
            else if (b1.UserData is SensorObject
                    && ((SensorObject)b1.UserData).Type == SensorType.CAMERA_ADJUST
                    && b0.UserData == this.avatar)
            {
                // The camera rule with the sensor on fixture B.
                SensorObject o = b1.UserData as SensorObject;
                camera._targetScale = o.zoom * 90;
                camera.vOffset = ConvertUnits.ToSimUnits(o.vOffset);
                camera.hOffset = ConvertUnits.ToSimUnits(o.hOffset);
            }
            //If player touches a checkpoint, remember it
            else if (b1.UserData is SensorObject
                    && ((SensorObject)b1.UserData).Type == SensorType.CHECKPOINT && !((SensorObject)b1.UserData).checkpointReached
                && b0.UserData == this.avatar)
            {
                // The checkpoint rule with the sensor on fixture B.
                SensorObject o = b1.UserData as SensorObject;
                o.checkpointReached = true;
                checkpointPos = new Vector2(o.Position.X, avatar.Position.Y);
                checkpointSet = true;
                checkpointZoom = camera._targetScale;
            }
            else if (b1.UserData is SensorObject
                && ((SensorObject)b1.UserData).Type == SensorType.SNAPSHOT
                && b0.UserData == this.avatar)
            {
                // The snapshot rule with the sensor on fixture B.
                SensorObject o = b1.UserData as SensorObject;
                hm.AddSnapshot(o, this.camera.WorldToView(o.position), this.camera.WorldToView(o.scale));
                level.endScreenTex = level.alternateEndScreenTex;
                o.Remove = true;
                PlaySound(10, 0.7f);
            }

            // No contact is ever rejected here. Every effect above is carried by flags.
            return true;
        }
        /// <summary>
        /// Farseer calls this when two fixtures stop touching. Each sensor's set loses the other
        /// fixture, and the state is cleared only once the set is empty.
        /// </summary>
        private void ContactEnded(Contact contact)
        {
            Body b0 = contact.FixtureA.Body;
            Body b1 = contact.FixtureB.Body;
            Object f0 = contact.FixtureA.UserData;
            Object f1 = contact.FixtureB.UserData;

            if ((this.avatar.SensorName.Equals(f1) && this.avatar != b0.UserData)
                || (this.avatar.SensorName.Equals(f0) && this.avatar != b1.UserData))
            {
                
                // This test does not exclude SensorObjects, but ContactStarted never added them,
                // and removing a fixture that is not in a HashSet leaves the count unchanged.
                this.sensorFixtures.Remove(this.avatar == b0.UserData ? contact.FixtureB : contact.FixtureA);
                if (this.sensorFixtures.Count == 0)
                    this.avatar.IsGrounded = false;
            }

            if ((this.avatar.TopSensorName.Equals(f1) && this.avatar != b0.UserData)
                    || (this.avatar.TopSensorName.Equals(f0) && this.avatar != b1.UserData))
            {
    
                // Same bookkeeping for the top sensor, clearing isTouchingTop when nothing is left
                // above.
                this.topSensorFixtures.Remove(this.avatar == b0.UserData ? contact.FixtureB : contact.FixtureA);
                if (this.topSensorFixtures.Count == 0)
                    this.avatar.isTouchingTop = false;
            }
        }

        public void Update(InputController input, float dt, float totalGameTime)
        {
            // Stored so other members and the boost and slide timers see the same clock.
            this.totalGameTime = totalGameTime;
            // Re-applied every frame, so the body stays out of the simulation exactly while the
            // player is disabled or mid-teleport.
            if (avatar.disable || avatar.isTeleporting)
            avatar.Body.Enabled = false;
            else
            avatar.Body.Enabled = true;
            // Once the exit is reached, input, fire timing, chip use, stepping and the death
            // countdown are all skipped. The object sweep and view updates below still run.
            if (!stopUpdate)
            {
                // While disabled, for example before the entry sensor releases the player, input
                // is ignored but fire timing and physics still run.
                if (!avatar.disable)
                {
                    if (avatar.displayTeleportGhost)
                        avatar.teleportLocation = getTeleportLocation(level, avatar);
                    // Horizontal input is scaled by the player's force to give the push for this
                    // frame.
                    avatar.Movement = input.Movement * avatar.Force;
                    avatar.IsJumping = input.Jumping;
                    avatar.IsUsingChip = input.UsingChip;
                    // Turning is allowed only while standing on something.
                    if (input.isTurning && avatar.IsGrounded)
                        avatar.Turn();
                    Vector2 moveForce = new Vector2(avatar.Movement, 0);
                    Vector2 velocity = avatar.LinearVelocity;
                    // Damping applies when there is no input or the input opposes the motion,
                    // which makes the ratio negative. With velocity.X = 2 and moveForce.X = -5 the
                    // ratio is -2.5, so a force of -Damping*2 is added. When velocity.X is 0 the
                    // ratio is infinite, but the damping force is then zero.
                    if (moveForce.X == 0 || moveForce.X / velocity.X < 0)
                    {
                        Vector2 dampForce = new Vector2(-avatar.Damping * velocity.X, 0);
                        avatar.Body.ApplyForce(dampForce, avatar.Position);
                    }

                    // At or above MaxSpeed the horizontal speed is clamped to its signed limit and
                    // no push is applied. Below it the input force is applied. Sliding skips both
                    // steps, so the slide sets its own speed.
                    if (!avatar.isSliding)
                    {
                        if (Math.Abs(velocity.X) >= avatar.MaxSpeed)
                        {
                            velocity.X = Math.Sign(velocity.X) * avatar.MaxSpeed;
                            avatar.LinearVelocity = velocity;
                        }
                        else
                        {
                            avatar.Body.ApplyForce(moveForce, avatar.Position);
                        }
                    }

                    // The upward impulse is negative because gravity is +Y. A boost replaces the
                    // normal jump.
                    if (avatar.IsJumping && !avatar.isBoosting)
                    {
                        avatar.Body.ApplyLinearImpulse(new Vector2(0, -0.53f));
                        avatar.jumpAnim = true;
                        PlaySound(7, 0.5f);
                    }
                    if (avatar.isBoosting)
                    {
                        avatar.boost(totalGameTime);
                    }
                    // The slide is told whether the tile above the player is blocked, using
                    // ObjectAbove.
                    if (avatar.isSliding)
                    {
                        avatar.slide(totalGameTime, ObjectAbove(level, avatar));
                    }
                    // The level is told when the chip at the front of the HUD queue is a teleport.
                    if (this.hm.queue.Count > 0 && this.hm.Peek().Type == SensorType.TELEPORT)
                    {
                        this.lm.teleportNext = true;
                    }
                    else
                    {
                        this.lm.teleportNext = false;
                    }

                    // Leaving the grid kills the player: a tile X below 1, a tile X past
                    // numTilesX, or a tile Y past numTilesY. There is no upper-Y test, so going
                    // above the top row is not fatal.
                    if( this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(avatar.Position)).X < 1 || (this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(avatar.Position)).X > this.lm.numTilesX) || this.lm.FloatToTile(ConvertUnits.ToDisplayUnits(avatar.Position)).Y > this.lm.numTilesY)
                    {
                        avatar.gameOver = true;
                        hm.gameOverDisplay = true;
                      
                    }
                }


                // The counter drops by one per frame. When it falls below 1 it is refilled to
                // fireTimeMax and every fire obstacle flips, so with fireTimeMax at 60 the flames
                // toggle every 60 frames.
                lm.fireTimeCurrent -= 1;
                if (lm.fireTimeCurrent < 1)
                {
                    lm.fireTimeCurrent = lm.fireTimeMax;
                    // Turning flames off disables their bodies so they stop colliding, and turning
                    // them on enables the bodies again. flameOn is flipped after the loop so both
                    // branches test the old state.
                    if (lm.flameOn)
                    {
                        var node = lm.fireList.First;
                        Obstacle2 obj;
                        while (node != null)
                        {
                            obj = (Obstacle2)node.Value;
                            var next = node.Next;
                            obj.Body.Enabled = false;
                            obj.flameOn = false;
                            node = next;
                        }
                    }
                    else
                    {
                        var node = lm.fireList.First;
                        Obstacle2 obj;
                        while (node != null)
                        {
                            obj = (Obstacle2)node.Value;
                            var next = node.Next;
                            obj.Body.Enabled = true;
                            obj.flameOn = true;
                            node = next;
                        }
                    }

                    lm.flameOn = !lm.flameOn;
                }
                // Using a chip needs the button, a non-empty queue, and no teleport already
                // running. free stays false until the button is released, below.
                if (avatar.IsUsingChip && this.hm.isEmpty == false && !avatar.isTeleporting)
                {
                    avatar.free = false;
                    
                    // UseQueue hands back the type of the chip at the front of the HUD queue, and
                    // the branches below start that ability.
                    SensorType functionality = this.hm.UseQueue();
                    if (functionality == SensorType.BOOST)
                    {
                        avatar.isBoosting = true;
                        avatar.boostStartTime = -1;
                        PlaySound(3, 0.7f);
                    }
                    else if (functionality == SensorType.SLIDE)
                    {
                        avatar.isSliding = true;
                        PlaySound(2, 0.85f);
                    }
                    else if (functionality == SensorType.SHOOT)
                    {
                        CreateLaser();
                        avatar.firingAnim = true;
                        avatar.animFrame = 0;
                        PlaySound(4, 0.55f);
                    }
                    else if (functionality == SensorType.TELEPORT)
                    {
                        // Teleport disables the body at once. The check at the top of Update keeps
                        // it disabled for as long as isTeleporting stays set.
                        avatar.isTeleporting = true;
                        avatar.animFrameTel = 0;
                        avatar.Body.Enabled = false;
                        avatar.teleportMultiplier = 1;
                        PlaySound(1, 0.7f);
                    }
                }
                if (!input.UsingChip)
                {
                    avatar.free = true;
                }
                // The world is stepped only while the player is alive. After a death it freezes,
                // and the countdown runs once per frame until the restart.
                if (!avatar.gameOver)
                {
                    this.world.Step(dt);
                }
                else
                {
                    // When the countdown runs out it is refilled for the next death, and the level
                    // is rebuilt from the checkpoint or from the start.
                    if (gameOverTime < 1)
                    {
                        avatar.restart = false;
                        gameOverTime = GAMEOVERTIME;
                        this.RestartToCheckpoint();
                    }
                    else
                    {
                        gameOverTime--;
                    }

                }

            }
            // The object list is swept every frame, even after the exit. The next node is saved
            // first so unlinking the current one does not break the walk.
            var node1 = this.lm.objList.First;
            LinkedListNode<PhysicsObject> next1;
            PhysicsObject obj1;
            while (node1 != null)
            {
                obj1 = node1.Value;
                next1 = node1.Next;
                // Removal is deferred to here: flagged objects are taken out of the world and out
                // of the list, outside the contact callbacks.
                if (obj1.Remove)
                {
                    obj1.DeactivatePhysics(this.world);
                    this.lm.objList.Remove(node1);
                }
                else
                {
                    if (!stopUpdate )
                    {
                        if (obj1.Body.UserData is Enemy)
                        {
                            Enemy e = obj1.Body.UserData as Enemy;
                            // The enemy sets canShoot itself. The controller spawns the laser at
                            // the enemy's display position, in the direction it faces, then clears
                            // the flag and restarts the enemy's cooldown.
                            if (e.canShoot)
                            {
                                this.lm.AddEnemyLaser(ConvertUnits.ToDisplayUnits(e.Position), e.FacingRight, e.Width);
                                e.canShoot = false;
                                e.shootCooldown = e.SHOOT_COOLDOWN;
                            }
                        }
                        else if(obj1.Body.UserData is SensorObject)
                        {
                            SensorObject o = obj1.Body.UserData as SensorObject;
                            // Once the entry sensor has started, the player is released from its
                            // disabled state.
                            if (o.Type == SensorType.ENTRY && o.startBo)
                                avatar.disable = false;
                        }
                        obj1.Update(dt);
                    }
                    else if (obj1.Body.UserData is SensorObject)
                    {
                        // After the exit is reached only exit sensors keep updating. Once an exit
                        // reports hasWon, the controller marks the game done.
                        SensorObject o = obj1.Body.UserData as SensorObject;
                        if (o.Type == SensorType.EXIT && !o.hasWon)
                            o.Update(dt);
                        else if (o.Type == SensorType.EXIT && o.hasWon)
                            isDone = true;
                    }
                }
                node1 = next1;
            }
            

            // The player, the HUD and the camera update every frame, whether or not the game is
            // stopped or over.
            avatar.Update(dt);
            hm.Update(dt);
            this.camera.Update(dt, avatar.Position);
        }

        public bool ObjectAbove(LevelModel level, Player player) //does a space above the player exist
        {
            // Checks the grid cell directly above the player. Returning false means there is open
            // space above.
            Point pos = level.FloatToTile(ConvertUnits.ToDisplayUnits(player.Position));
            // The space counts as open only if the cell above is inside the grid and holds no
            // platform. Row 0 and any cell out of range count as blocked. For a player at tile
            // (4,3), the cell checked is gridPlatform[4,2].
            if ((pos.X >= 0 && pos.X <= level.numTilesX && pos.Y - 1 > 0 && pos.Y - 1 < level.numTilesY && level.gridPlatform[pos.X, pos.Y - 1] != true))
            {
                return false;
            }
            else
                return true;
        }

        public void SetCheckpoint()
        {
            // The copy is built from the current level through the LevelModel copy constructor.
            this.checkpoint = new LevelModel(level, cm);
        }
        private void ThreadStart()
        {
            if (form1 == null)
            {

            }
        }
        public void Reset()
        {
            // Rebuilds everything from the level file: HUD, world, level, player and obstacles.
            // The camera target goes back to checkpointZoom, and fresh fixture sets keep contacts
            // from the old world from holding the player grounded.
            this.isDead = false;
            this.isDone = false;
            this.hm = new HUDModel(cm, levelNumber);
            this.world = new World(new Vector2(0, 9.8f));
            this.level = LevelCreator.ReadXMLFile(cm, GameController.path);
            this.level.world = this.world;
            this.avatar = level.player;
            this.level.initObstacles();
            this.stopUpdate = false;
            // checkpointZoom is still the starting zoom if no checkpoint was ever reached.
            this.camera._targetScale = checkpointZoom;
            this.bounds = new Vector4(0, 0, level.WIDTH, level.HEIGHT);
            var node1 = this.lm.objList.First;
            LinkedListNode<PhysicsObject> next1;
            PhysicsObject obj1;
            while (node1 != null)
            {
                obj1 = node1.Value;
                next1 = node1.Next;
                obj1.ActivatePhysics(this.world);
                node1 = next1;
            }
            avatar.ActivatePhysics(world);
            // New empty sets, so contacts from the old world cannot leave the player grounded or
            // touching the top.
            sensorFixtures = new HashSet<Fixture>();
            topSensorFixtures = new HashSet<Fixture>();
            // The handlers must be attached again because the world above is new.
            this.world.ContactManager.BeginContact += new BeginContactDelegate(this.ContactStarted);
            this.world.ContactManager.EndContact += new EndContactDelegate(this.ContactEnded);
        }
        public void RestartToCheckpoint()
        {
            // Without a checkpoint this is a full restart. checkpointSet is never cleared here, so
            // later deaths keep using the last checkpoint.
            if (!checkpointSet)
            {
                Reset();
            }
            else
            {
                // Same rebuild as Reset, except the player is moved to the saved checkpoint and
                // entry sensors are forced into their started state.
                this.isDead = false;
                this.isDone = false;
                this.hm = new HUDModel(cm, levelNumber);
                this.world = new World(new Vector2(0, 9.8f));
                this.level = LevelCreator.ReadXMLFile(cm, GameController.path);
                this.level.world = this.world;
                this.avatar = level.player;
                this.level.initObstacles();
                this.stopUpdate = false;
                this.camera._targetScale = checkpointZoom;
                avatar.ActivatePhysics(world);
                // The player is placed after ActivatePhysics has run for it.
                avatar.Position = checkpointPos;
                this.bounds = new Vector4(0, 0, level.WIDTH, level.HEIGHT);
                var node1 = this.lm.objList.First;
                LinkedListNode<PhysicsObject> next1;
                PhysicsObject obj1;
                while (node1 != null)
                {
                    obj1 = node1.Value;
                    next1 = node1.Next;
                    obj1.ActivatePhysics(this.world);
                    // The reloaded level starts every checkpoint sensor unreached again, so
                    // touching one again simply records the position again.
                    if (obj1.Body.UserData is SensorObject)
                    {
                        SensorObject s = obj1.Body.UserData as SensorObject;
                        // Entry sensors are marked started so the player is not held back by the
                        // level-start entry sequence.
                        if (s.Type == SensorType.ENTRY)
                        {
                            avatar.disable = false;
                            s.startBo = true;
                            s.animFrame = 11;
                        }
                    }
                    node1 = next1;
                   
                }
              
                sensorFixtures = new HashSet<Fixture>();
                topSensorFixtures = new HashSet<Fixture>();
                this.world.ContactManager.BeginContact += new BeginContactDelegate(this.ContactStarted);
                this.world.ContactManager.EndContact += new EndContactDelegate(this.ContactEnded);
            }
        }

        public void DrawLevel(LevelView lv)
        {
            //background first
            lv.BeginSpritePass(BlendState.AlphaBlend, camera.Transform);
            // The level and then the player are drawn inside the camera-transformed pass, so they
            // move with the camera.
            lm.Draw(lv, camera);
            avatar.Draw(lv);
            lv.EndSpritePass();
            // The HUD is drawn in a second pass given the inverse of the camera transform.
            lv.BeginSpritePass2(BlendState.AlphaBlend, Matrix.Invert(camera.Transform));
            this.DrawHUD(lv);
            lv.EndSpritePass();
        }

        public void DrawHUD(LevelView lv)
        {
            hm.Draw(lv);

        }
        public void DrawLine(LevelView lv)
        {
            this.lm.DrawLine(lv);
        }
        private void CreateLaser()
        {
            // The laser spawns at the player's position, converted from simulation units to
            // display units.
            this.lm.AddLaser(ConvertUnits.ToDisplayUnits(avatar.Position));
        }
        private void deathSound()
        {
            // Each helper below pairs a fixed sound index with a fixed volume and goes through
            // PlaySound, so mute applies to all of them.
            PlaySound(5, 0.85f);
        }
        private void boxBreakSound()
        {
            PlaySound(8, 0.1f);
        }
        private void chipPickupSound()
        {
            PlaySound(6, 0.6f);
        }
        private void enemyDieSound()
        {
            PlaySound(9, 0.68f);
        }
        //Checks how far player can go and if there is any obstacles between the current position and the position after teleporting
        public Vector2 getTeleportLocation(LevelModel level, Player player)
        {
            // Searches from teleportDistanceInTiles tiles ahead back toward the player. It takes
            // the farthest cell on the player's row that is inside the grid and is neither
            // platform nor breakable.
            int direction = player.FacingRight ? 1 : -1; //1 if right, -1 if left
            Point playerPos = level.FloatToTile(ConvertUnits.ToDisplayUnits(player.Position));
            int distance = teleportDistanceInTiles;
            bool distanceFound = false;
            bool distanceShortened = false;
            // If the player's tile is outside this range, the search is skipped and the full
            // distance is used without checking walls.
            if (playerPos.X >= 0 && playerPos.Y >= 0 && playerPos.Y <= level.numTilesY)
            {
                while (!distanceFound && distance > 0)
                {
                    // X must be strictly above 0 and below numTilesX, so column 0 and the last
                    // column are never accepted.
                    if (playerPos.X + (direction * distance) > 0
                        && playerPos.X + (direction * distance) < level.numTilesX
                        && level.gridPlatform[playerPos.X + (direction * distance), playerPos.Y] != true
                        && level.gridBreakable[playerPos.X + (direction * distance), playerPos.Y] != true)
                    {
                        distanceFound = true;
                    }
                    else
                    {
                        // Each blocked or out-of-range cell shortens the jump by one tile. If
                        // every cell is blocked, distance ends at 0.
                        distance--;
                        distanceShortened = true;
                    }
                }
            }
            // The tile count is turned into a simulation-unit distance using the level's tile
            // width.
            float dis = ConvertUnits.ToSimUnits(distance * level.tileSizeX);

            float x;
            // A shortened jump is measured from the player's tile position plus a fixed pixel
            // offset for each facing, not from the exact position. For example, facing right at
            // tile 10 with tile 14 walled and tile 13 free gives distance 3, measured from tile
            // 10's X plus 15.
            if (distanceShortened)
            {
                if (direction == 1)
                {
                    x = ConvertUnits.ToSimUnits(level.TileToFloat(playerPos).X + 15);
                }
                else
                {
                    x = ConvertUnits.ToSimUnits(level.TileToFloat(playerPos).X + 10);
                }
            }
            else
            {
                // An unblocked jump starts from the player's exact X, so the full distance is
                // added to where the player stands.
                x = player.Position.X;
            }
            
            // Only X changes. The player keeps the same height after the teleport.
            return new Vector2(x + (direction * dis),
                                player.Position.Y);
        }
    }
}
