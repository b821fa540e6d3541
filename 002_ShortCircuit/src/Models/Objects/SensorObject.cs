using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using ShortCircuit.Controllers;
using ShortCircuit.Views;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// SensorObject : BoxObject is a class used to represent all sensors in the game. This includes the signals 
    /// located on the back side of Bo, the entry point, the exit, and the Camera adjustment points.
    /// </summary>
    public class SensorObject : BoxObject
    {
        private SensorType type = SensorType.NONE;

        /// <summary>
        /// At 0.26 per update, the entry and exit strips pass frame 11 after 43 updates (0.26 × 43
        /// ≈ 11.18). The next update sets hasWon or startBo.
        /// </summary>
        const float ANIMATION_SPEED = 0.26f; //Used when the signal tells the hub that Bo has entered or exited. Simple animation control per frame.
        const int NUM_ANIM_FRAMES = 12;      //Same as above.
        /// <summary>
        /// Chip speed bounces between -MAX_CHIP_V and MAX_CHIP_V. At ACCEL per update, a full swing
        /// from -0.001 to 0.001 takes 25 updates.
        /// </summary>
        const float MAX_CHIP_V = 0.001f;     //Used for the floating effect on the Flame and Chip. Max velocity.
        const float ACCEL = 0.00008f;        //Used for the flaoting effect. The acceleration.

        public Vector2 origin;          //Starting point for the sensor.
        public Vector2 destination;     //Used for the camera adjustment points.
        public Vector2 scaleOrig;       //Starting scale. Used for camera effect.
        public Vector2 scaleDest;       //Used for the camera adjustment points.
        public float stepSpeed;         //Speed used to travel from one point to another.
        public float currentStep;       //Current place between the origin and destination.
        public bool regenerating;       //Used for the hub and chips.
        public bool overlay;            //Used for endings and pause menu.
        public float MoveSpeed;         //Used for moving the system from origin to destination intuitively. Used in CamZoomIn and CamZoomOut.
        public float animFrame;         // Which image frame that needs to be drawn.
        public bool exitReached;        // Used in Update. Used to trigger the animation for the exit sensor.
        public bool hasWon;             // Used after the animation has played through all frames.
        public float zoom;              // Used for the zoom out after Bo has lost in the game. "The reactivation of the crossover network".
        public float hOffset;           // Specifies the horizontal offset of the camera for screen responsiveness for multi-screen. Default is 0.
        public float vOffset;           // Vertical offset. Default is 0. 
        public float offset;            // Used by the Signal type "Image". Offset specifies how much the chip is floating.
        public float chipV;             // Velocity of the floating chip.
        public float chipA;             // Acceleration of the floating chip.
        public bool startBo;            //Sees if bo is at the end of the entry animation
        public bool checkpointReached;  //Sees if the checkpoint sensor has been activated.
        /// <summary>
        /// respawnTimer counts down from respawnTimerMax while justRespawned is set.
        /// </summary>
        public int respawnTimerMax = 65; //Time to respawn stuff.
        public int respawnTimer = 65;
        public bool justRespawned;
        float multiplier;               //Multiplier to determine moving forwards or backwards through the animation frames

        public Vector2 Destination
        {
            get
            {
                return destination;
            }
            set
            {
                destination = value;
            }
        }

        public Vector2 ScaleDestination
        {
            get
            {
                return scaleDest;
            }
            set
            {
                scaleDest = value;
            }
        }

        public bool Overlay
        {
            get
            {
                return overlay;
            }
            set
            {
                overlay = value;
            }
        }

        public Vector2 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        public SensorType Type
        {
            get { return type; }
        }

        public bool Regenerates
        {
            get { return regenerating; }
        }

        public Vector2 OriginalPos
        {
            get { return origin; }
        }

        public Vector2 OriginalScale
        {
            get { return scaleOrig; }
        }

        /// <summary>
        /// Uses the texture's pixel width and height as the dimension.
        /// </summary>
        public SensorObject(Texture2D texture, Vector2 pos, SensorType type, bool regenerate, float rand)
            : this(texture, pos, new Vector2(texture.Width, texture.Height), type, regenerate, rand) { }

        public SensorObject(Texture2D texture, Vector2 pos, Vector2 dimension, SensorType type, bool regenerate, float rand)
            : base(texture, pos, dimension)
        {
            // Static with zero density, friction and restitution, so physics never moves the
            // sensor.
            BodyType = BodyType.Static;
            Density = 0.0f;
            Friction = 0.0f;
            Restitution = 0.0f;
            this.type = type;
            this.regenerating = regenerate;
            MoveSpeed = 8f;
            // pos is the top-left corner and position is the centre. For example, pos (2, 3) with
            // dimension (1, 0.5) gives (2.5, 3.25).
            position = pos;
            position.X += dimension.X / 2;
            position.Y += dimension.Y / 2;
            
            if(type == SensorType.IMAGE)
            {
                position.X += 0.03f; //Correcting positional error for chip 
                position.Y += 0.033f;
            }
            // Taken after the centring and the IMAGE correction. destination and scaleDest start
            // equal to the originals, so a sensor nobody retargets stays where it is.
            origin = position;
            destination = position;
            scaleOrig = scale;
            scaleDest = scale;
            animFrame = 0;
            exitReached = false;
            hasWon = false;
            zoom = 1f;
            offset = 0f;
            // rand sets each chip's starting speed, so chips built with different values bob out
            // of step. A rand beyond ±1 starts past MAX_CHIP_V and is clamped on the first update.
            chipV = rand* MAX_CHIP_V;
            chipA = ACCEL;
            startBo = false;
            checkpointReached = false;
            if (this.type == SensorType.IMAGE)
                Console.WriteLine("image type");
            // These power-up types become CHIP and use the bobbing and respawn branch in Update.
            if (type == SensorType.BOOST || type == SensorType.SHOOT || type == SensorType.TELEPORT || type == SensorType.SLIDE)
            {
                objtype = ObjectType.CHIP;
            }
            // Only SNAPSHOT uses multiplier. Starting at 1 plays its frames forwards first.
            if (type == SensorType.SNAPSHOT)
                multiplier = 1;
        }

        /// Overridden ActivatePhysics method - from BoxObject class. 
        /// Used to create a body to be associated with 
        /// this drawable item.
        public override bool ActivatePhysics(World world)
        {
            bool returnValue = base.ActivatePhysics(world);
            // As a sensor the body reports contacts but never pushes other bodies. Farseer never
            // collides fixtures that share the same negative group, so sensors never touch each
            // other.
            body.IsSensor = true;
            body.CollisionGroup = -1;

            // The exit body is raised by MAX_CHIP_V, 0.001 units, from the position set in the
            // constructor.
            if (type == SensorType.EXIT)
                Body.SetTransform(new Vector2(Position.X, Position.Y - MAX_CHIP_V), 0);
            return returnValue;
        }    

        /// Update method - used for animation of the sensors.
        /// Specifically the Exit sensor, the floating effect in the
        /// chip and flame, and the entry animation.
        public override void Update(float dt)
        {
            if(type == SensorType.IMAGE)
            {
                // IMAGE bobs at half speed with a quarter of the acceleration. One swing between
                // the speed limits takes 100 updates instead of 25.
                offset += chipV/2;
                chipV += chipA/4;
                if(Math.Abs(chipV) > MAX_CHIP_V)
                {
                    // A positive overshoot is clamped to MAX_CHIP_V and a negative one to -0.001.
                    // Reversing chipA then starts the swing back.
                    chipV = chipV < MAX_CHIP_V? -MAX_CHIP_V : MAX_CHIP_V;
                    chipA *= -1f;
                }
            }
            else if (objtype == ObjectType.CHIP)
            {
                offset += chipV;
                chipV += chipA;
                if (Math.Abs(chipV) > MAX_CHIP_V)
                {
                    chipV = chipV < MAX_CHIP_V ? -MAX_CHIP_V : MAX_CHIP_V;
                    chipA *= -1f;
                }

                // While justRespawned is set, the body stays disabled as the timer counts from 65
                // down through 0, which is 66 updates. It is enabled again on the 67th, and Draw
                // hides the chip for the same span.
                if (justRespawned)
                {
                    if (respawnTimer < 0)
                    {
                        body.Enabled = true;
                        // Reset here so the next respawn waits the full time again.
                        respawnTimer = respawnTimerMax;
                        justRespawned = false;
                    }
                    else
                    {
                        body.Enabled = false;
                        respawnTimer--;
                    }
                }
            }
                
            else if (type == SensorType.EXIT && exitReached){
                // hasWon is set only after the exit strip runs past its last frame, and it stays
                // set.
                if(animFrame <= NUM_ANIM_FRAMES - 1)
                    animFrame+=ANIMATION_SPEED;
                else
                {
                    hasWon = true;
                }
            }
            else if (type == SensorType.ENTRY && !startBo)
            {
                if (animFrame <= NUM_ANIM_FRAMES - 1)
                    animFrame += ANIMATION_SPEED;
                else
                {
                    startBo = true;
                }
            }
            else if (type == SensorType.SNAPSHOT)
            {
                // SNAPSHOT swings between about frame 1 and frame 10 at 0.156 per update, flipping
                // multiplier at each end. Each flip takes an update of its own with no frame
                // change.
                if (animFrame <= NUM_ANIM_FRAMES - 2 && multiplier == 1)
                {
                    animFrame += 0.156f;
                }
                else if (animFrame > NUM_ANIM_FRAMES - 2 && multiplier == 1)
                {
                    multiplier = -1;
                }
                else if (animFrame < 1 && multiplier == -1)
                {
                    multiplier = 1;
                }
                else if (animFrame > 1 && multiplier == -1)
                {
                    animFrame -= 0.156f;
                }

            }

        }
        /// Draw Method - used to draw the sprite of the sensor
        /// as well as the cursor (not overlayed)
        /// 
        /// <param name="canvas">The current level view to perform
        /// the drawing operation on</param>
        public override void Draw(LevelView canvas)
        {

            // Overlay sensors and camera adjustment points are never drawn here.
            if (!overlay && type != SensorType.CAMERA_ADJUST)
            {
                if (type == SensorType.EXIT)
                {
                    //draws the sprite of the exit
                    canvas.DrawSprite(texture, Color.White, new Vector2(Position.X - 0, Position.Y - 0.020f), Vector2.Multiply(new Vector2(scale.X * NUM_ANIM_FRAMES * 1.19f, scale.Y * 1.007f), 10), 0, (int)animFrame, NUM_ANIM_FRAMES);
                }
                else if (type == SensorType.ENTRY)
                {
                    //draws the sprite of the entry
                    canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * NUM_ANIM_FRAMES * 1.19f, scale.Y * 1.007f), 0, (int)animFrame, NUM_ANIM_FRAMES);
                }
                else if (type == SensorType.CHECKPOINT)
                {
                    //draws the sprite of the checkpoint
                    animFrame = checkpointReached ? 1 : 0;
                    // animFrame is overwritten just above on every draw, so the checkpoint shows
                    // frame 1 exactly when checkpointReached is set.
                    canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X *2, scale.Y), 0, (int)animFrame, 2);
                }
                else if (type == SensorType.SNAPSHOT)
                    canvas.DrawSprite(texture, Color.White, Position, new Vector2(scale.X * 10, scale.Y), 0, (int)animFrame, 11);
                else if (!justRespawned)
                {
                    //draws the image for the chip or cursor.
                    canvas.DrawSprite(texture, Color.White, new Vector2(position.X, position.Y + offset), Vector2.Multiply(scale, 1.3f), 0);
                }

            }
        }
    }
}
