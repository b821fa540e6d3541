/*
 * Models the player as a dynamic physics box with rotation locked and a sensor along its bottom
 * edge. Update counts down the jump and queue cooldowns and advances the walk, death and
 * chip-collect counters. boost and slide must be called on each frame while their flag is set, and
 * they end themselves once enough game time has passed. Draw picks a texture from the public state
 * flags, and while teleporting it plays a shrink, move and grow sequence that moves the body at
 * its midpoint. DrawTeleport draws a dark, see-through copy of the player at teleportLocation.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using ShortCircuit.Models;
using ShortCircuit.Views;

namespace ShortCircuit.Models.Objects
{
    /// <summary>
    /// This represents the player in the game.  It handles drawing, input, etc.
    /// </summary>
    public class Player : BoxObject
    {

        // Constants
        public static float DEFAULT_DENSITY = 1.5f;
        public static float PLAYER_FORCE = 3.7f;
        public static float PLAYER_DAMPING = 10.0f;
        public static float PLAYER_MAXSPEED = 3.5f;
        public static float PLAYER_BOOST_FORCE = -2.6f;
        public static float PLAYER_BOOST_INTERVAL = 0.36f; //Duration of Player's boost velocity effect
        public static float PLAYER_SLIDE_IMPULSE = 2f; //Impulse on first interval of the Slide move
        public static float PLAYER_SLIDE_DAMPING_FORCE = 0.1f; //Force decay on player velocity throughout slide
        public static float PLAYER_SLIDE_FORCE = 60f;
        public static float PLAYER_SLIDE_INTERVAL = 0.36f; //Duration of Player Slide

        /// <summary>
        /// -1 means no boost or slide is running. boost and slide store the game time of their
        /// first call here and set it back to -1 when their interval ends.
        /// </summary>
        public float boostStartTime = -1f;
        public bool isSliding = false;
        public float slideStartTime = -1f;
        public bool slideStarted = false;

        /// <summary>
        /// IsUsingChip reports true only while this is true, whatever isUsingChip holds.
        /// </summary>
        public bool free = true;

        private const float ANIMATION_SPEED = 0.09f;
        private const int NUM_ANIM_FRAMES = 8;
        private const int NUM_ANIM_FRAMES_COLLECT = 4;
        private const int NUM_ANIM_FRAMES_SHOOT = 4;
        private const float TELEPORT_SPEED = 3f;

        /// <summary>
        /// These cooldowns count Update calls, not seconds. Each Update that does not restart one
        /// lowers it by one, down to zero.
        /// </summary>
        private const int JUMP_COOLDOWN = 20;
        private const int QUEUE_COOLDOWN = 10;
        private const int CHIP_COOLDOWN = 8;

        /// <summary>
        /// Passed as the user data of the ground sensor fixture in ActivatePhysics.
        /// </summary>
        private const string SENSOR_NAME = "PlayerGroundSensor";
        private const float SENSOR_HEIGHT = 0.05f;

        private const string TOP_SENSOR_NAME = "PlayerTopSensor";
        private const float TOP_SENSOR_HEIGHT = 0.05f;

        // Attributes
        private float movement; // -1 for left, 0 for none, 1 for right
        private bool facingRight; // true if right, false if left

        private int jumpCooldown;
        private bool isJumping;

        public bool isBoosting;
        public bool slidingRight;
        public bool isTeleporting;
        public float teleportDistance;
        public bool gameOver;

        private int queueCooldown;
        private bool isUsingChip;

        private Fixture sensorFixture;
        private bool isGrounded;
        public Fixture topSensorFixture;
        public bool isTouchingTop;

        public Vector2 teleportLocation;

        private bool isTurning;

        public bool firingAnim;
        public bool slidingAnim;
        public bool jumpAnim;

        public int numFrames;
        public float frame;

        public float animFrame;
        public float animFrameCollect;
        public float animFrameTurn;
        public float animFrameShoot;
        public float animFrameJump;
        public float animFrameSlide;

        public bool chipCollected;
        public Texture2D textureCollect;
        public Texture2D floating;
        public Texture2D walking;
        public Texture2D jumping;
        public Texture2D boostingStraight;
        public Texture2D boostingMoving;
        public Texture2D shooting;
        public Texture2D sliding;
        public Texture2D turnPuff;
        public Texture2D teleporting;

        private Vector2 puffPos;
        private float puffOffset;

        public bool hasWon;

        public bool disable;
        public float teleportMultiplier;

        public bool displayTeleportGhost;

        public float animFrameTel;

        private Texture2D tex;
        private SpriteEffects flip;

        private Texture2D dying;
        private float animFrameDeath;
        public bool restart;

        public float Movement
        {
            get { return movement; }
            set
            {
                movement = value;
                if (movement < 0)
                {
                    facingRight = false;
                }
                else if (movement > 0)
                {
                    facingRight = true;
                }
                // otherwise, keep last facing
            }
        }

        /// <summary>
        /// Position is the box centre, because the constructor shifts the spawn point by half the
        /// dimension. Adding half the width and half the height gives the corner that is right and
        /// down in this y-down frame, where boost pushes with negative Y.
        /// </summary>
        public Vector2 BottomRight
        {
            get { return new Vector2(Position.X + Width / 2, Position.Y + Height / 2); }
        }

        public bool IsUsingChip
        {
            // only can activate chip if free
            get { return isUsingChip && free; }
            set { isUsingChip = value; }
        }

        /// <summary>
        /// Update reads this getter. When it is true, jumpCooldown restarts at 20, so the getter
        /// stays false for about the next 20 updates even while isJumping and isGrounded stay set.
        /// </summary>
        public bool IsJumping
        {
            // only can jump when grounded
            get { return isJumping && jumpCooldown <= 0 && isGrounded; }
            set { isJumping = value; }
        }

        public bool IsGrounded
        {
            get { return isGrounded; }
            set { isGrounded = value; }
        }

        /// <summary>
        /// Gives no movement force while a slide is running, so the slide force in slide is the
        /// only push this reports for that time.
        /// </summary>
        public float Force
        {
            get
            {
                if(isSliding)
                {
                    return 0f;
                }
                else
                {
                    return PLAYER_FORCE;
                }
            }
        }

        public float Damping
        {
            get { return PLAYER_DAMPING; }
        }

        public float MaxSpeed
        {
            get { return PLAYER_MAXSPEED; }
        }

        public string SensorName
        {
            get { return SENSOR_NAME; }
        }

        public string TopSensorName
        {
            get { return TOP_SENSOR_NAME; }
        }

        public Fixture SensorFixture
        {
            get { return sensorFixture; }
        }

        public bool FacingRight
        {
            get { return facingRight; }
        }

        /// <summary>
        /// Pushes upward with negative Y on every call, including the call that ends the boost. The
        /// first call zeroes vertical velocity and records the start time. For example, a boost
        /// starting at 10.0 ends on the first call at 10.36 or later, which clears isBoosting and
        /// the timer.
        /// </summary>
        public void boost(float gameTime)
        {
            body.ApplyForce(new Vector2(0, PLAYER_BOOST_FORCE));

            if (boostStartTime == -1f)
            {
                body.LinearVelocity = new Vector2(body.LinearVelocity.X, 0f);
                boostStartTime = gameTime;
            }

            else if (gameTime - boostStartTime >= PLAYER_BOOST_INTERVAL)
            {
                boostStartTime = -1f;
                isBoosting = false;
            }
        }

        /// <summary>
        /// Pushes horizontally by PLAYER_SLIDE_FORCE toward the facing side on every call. The
        /// first call swaps the standing fixture for a low one. Later calls end the slide only
        /// after the interval has passed and nothing is reported overhead, so the player stays low
        /// under a ceiling for as long as it is there.
        /// </summary>
        public void slide(float gameTime, bool objectAbove)
        {
            if (facingRight)
            {
                body.ApplyForce(new Vector2(PLAYER_SLIDE_FORCE, 0));
            }
            else
            {
                body.ApplyForce(new Vector2(-PLAYER_SLIDE_FORCE, 0));
            }

            if (slideStartTime == -1f)
            {
                body.LinearVelocity = new Vector2(body.LinearVelocity.X, 0f);

                slideStartTime = gameTime;

                // The half-height is a third of the standing one. For dimension.Y = 0.6 it is 0.6
                // * 1.25 / 6 = 0.125, against 0.6 / 2 * 1.25 = 0.375. Density is doubled.
                Vertices shape = PolygonTools.CreateRectangle(dimension.X / 2.0f * 1.25f, dimension.Y * 1.25f / 6 );
                PolygonShape polygonShape = new PolygonShape(shape, density * 2.0f);

                // The new fixture is created before the old one is destroyed, so the body never
                // has no fixture. Mass is set both before and after DestroyFixture, and the last
                // value set, 0.1046875, is the one that stays.
                slidingFixture = body.CreateFixture(polygonShape, this);
                body.Mass = 0.2546875f;

                slidingFixture.Friction = friction;
                slidingFixture.Restitution = restitution;

                isDirty = false;

                body.DestroyFixture(fixture);
                body.Mass = 0.1046875f;
            }


            else if (gameTime - slideStartTime >= PLAYER_SLIDE_INTERVAL && !isTouchingTop && !objectAbove)
            {
                // Reached only when the interval has passed, isTouchingTop is false and
                // objectAbove is false. Until then, each call keeps the low fixture in place and
                // keeps pushing.
                slideStartTime = -1f;
                isSliding = false;

                Vertices shape = PolygonTools.CreateRectangle(dimension.X / 2.0f * 1.25f, dimension.Y / 2.0f * 1.25f);
                PolygonShape polygonShape = new PolygonShape(shape, density);

                // Rebuilds the standing rectangle at the size ActivatePhysics gives it, then sets
                // the mass back to the same 0.1546875 that ActivatePhysics sets.
                fixture = body.CreateFixture(polygonShape, this);
                body.Mass = 0.2546875f;

                fixture.Friction = friction;
                fixture.Restitution = restitution;

                isDirty = false;

                body.DestroyFixture(slidingFixture);
                body.Mass = 0.1546875f;
            }
        }

        /// <summary>
        /// Changes only the stored position field along X, by 1 unit by default, and does not move
        /// the physics body.
        /// </summary>
        public void teleport()
        {
            position.X = position.X + teleportDistance;
            isTeleporting = false;
        }
        
        /// <summary>
        /// pos is treated as the top-left corner and moved to the centre. For example, pos (2, 3)
        /// with dimension (0.5, 1) becomes (2.25, 3.5). disable starts true, so Draw shows nothing
        /// until it is cleared. animFrame starts at 8, which the first Update wraps to 0.09.
        /// </summary>
        public Player(Texture2D death, Texture2D idle, Texture2D walk, Texture2D teleport, Texture2D boostUpright, Texture2D boostMoving, Texture2D slide, Texture2D shoot, Texture2D puff, Vector2 pos, Vector2 dimension) :
            base(idle, pos, dimension)
        {
            position.X += dimension.X / 2.0f;
            position.Y += dimension.Y / 2.0f;

            bodyType = BodyType.Dynamic;
            density = DEFAULT_DENSITY;
            isGrounded = false;
            isUsingChip = false;
            isJumping = false;
            isSliding = false;
            isTeleporting = false;
            teleportDistance = 1f;
            teleportLocation = new Vector2(0,0);
            
            queueCooldown = 0;
            jumpCooldown = 0;

            animFrame = NUM_ANIM_FRAMES;
            animFrameCollect = 0;
            animFrameTurn = 0;
            animFrameShoot = 0;
            animFrameJump = 0;
            animFrameSlide = 0;

            animFrameDeath = 0;

            chipCollected = false;
            floating = idle;
            walking = walk;
            teleporting = teleport;
            boostingStraight = boostUpright;
            boostingMoving = boostMoving;
            shooting = shoot;
            sliding = slide;
            turnPuff = puff;
            dying = death;
            hasWon = false;

            isTurning = false;
            firingAnim = false;
            jumpAnim = false;
            slidingAnim = false;
            
            facingRight = true;
            restitution = 0.01f;
            friction = 0.00f;
            gameOver = false;
            disable = true;

            objtype = ObjectType.PLAYER;

            displayTeleportGhost = false;

            restart = false;
        }

        /// <summary>
        /// Copies only the textures, position and dimension. Flags, timers and the physics body
        /// start from the constructor's defaults.
        /// </summary>
        public Player(Player p) : this(p.dying, p.floating, p.walking, p.teleporting, p.boostingStraight, p.boostingMoving, p.sliding, p.shooting, p.turnPuff, new Vector2(p.position.X, p.position.Y), p.Dimension)
        {
        }

        /// <summary>
        /// Unlike Obstacle's override, this always activates the body and does not check
        /// alreadyActivated first.
        /// </summary>
        public override bool ActivatePhysics(World world)
        {
            bool retVal = base.ActivatePhysics(world);

            body.FixedRotation = true;
            
            // Wide rectangle attached to the bottom of the player to check for ground
            Vector2 pos = new Vector2(0, dimension.Y * 1.25f / 2.0f);
            // The sensor is centred at the bottom edge of the 1.25-scaled box. Its width is the
            // body width divided by 1.7, about 59 percent. For dimension.X = 0.5 that is 0.368
            // against 0.625.
            sensorFixture = FixtureFactory.AttachRectangle(dimension.X * 1.25f / 1.7f, SENSOR_HEIGHT, DEFAULT_DENSITY, pos, Body, SensorName);

            sensorFixture.IsSensor = true;

            alreadyActivated = true;
            // Set after the sensor is attached so the sensor's density does not change the final
            // mass. slide restores this same value when a slide ends.
            body.Mass = 0.1546875f;

            return retVal;
        }

        public override void Update(float dt) 
        {
            float maxSpeed = PLAYER_MAXSPEED;
            if (IsJumping)
            {
                jumpCooldown = JUMP_COOLDOWN;
            }
            else
            {
                jumpCooldown = Math.Max(0, jumpCooldown - 1);
            }

            if (IsUsingChip)
            {
                queueCooldown = QUEUE_COOLDOWN;
            }
            else
            {
                queueCooldown = Math.Max(0, queueCooldown - 1);
            }

            if (!gameOver)
            {
                animFrame += ANIMATION_SPEED;
                if (animFrame >= NUM_ANIM_FRAMES)
                {
                    animFrame -= NUM_ANIM_FRAMES;
                }
            }

            else
            {
                // Advances 0.243 per call and sets restart once it reaches 3.8, which happens on
                // the 16th call (15 calls give 3.645, 16 give 3.888).
                animFrameDeath += ANIMATION_SPEED * 2.7f;
                if (animFrameDeath >= NUM_ANIM_FRAMES * 0.475f)
                {
                    restart = true;
                }
            }

            if (chipCollected)
            {
                // Runs in steps of 0.09 while the counter is at most 4, then resets both the
                // counter and chipCollected on the next call.
                if (animFrameCollect <= NUM_ANIM_FRAMES_COLLECT)
                    animFrameCollect += ANIMATION_SPEED;
                else
                {
                    chipCollected = false;
                    animFrameCollect = 0;
                }
            }

            base.Update(dt);
        }

        public override void Draw(LevelView canvas)
        {
            // The three branches do not overlap. Normal drawing needs the player alive, enabled
            // and not teleporting. The dying strip shows only on a loss. The teleport sequence
            // runs otherwise while isTeleporting is set.
            if (!gameOver && !disable && !isTeleporting)
            {
                flip = (FacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally);

                numFrames = NUM_ANIM_FRAMES;
                frame = animFrame;

                if (movement > 0) tex = walking;
                else if (movement < 0) tex = walking;
                else tex = floating;

                if (isBoosting)
                {
                    if (movement == 0)
                    {
                        tex = boostingStraight;
                    }
                    else
                    {
                        tex = boostingMoving;
                    }
                }

                // The shot counter advances here, at 0.18 per draw, not in Update. When it
                // finishes, drawing falls back to floating, with animFrame set to frame 6 of 8.
                if (firingAnim)
                {
                    tex = shooting;
                    animFrameShoot += ANIMATION_SPEED * 2;
                    numFrames = NUM_ANIM_FRAMES_SHOOT;
                    frame = animFrameShoot;

                    if (animFrameShoot >= NUM_ANIM_FRAMES_SHOOT)
                    {
                        firingAnim = false;
                        animFrameShoot = 0;
                        animFrame = NUM_ANIM_FRAMES - 2;
                        frame = animFrame;
                        tex = floating;
                        numFrames = NUM_ANIM_FRAMES;
                    }
                }

                // With numFrames at 1, numFrames * 8 gives the same drawn width as the 8-frame
                // strips below.
                if (isSliding)
                {
                    tex = sliding;
                    numFrames = 1;
                    frame = 0;

                    canvas.DrawSprite(tex, Color.White, Position, new Vector2(scale.X * (numFrames * 8) * 1.25f, scale.Y * 1.25f),
                        flip, Rotation, (int)frame, numFrames);
                }

                if(!isSliding)
                canvas.DrawSprite(tex, Color.White, Position, new Vector2(scale.X * 8 * 1.25f, scale.Y * 1.25f),
                    flip, Rotation, (int)frame, numFrames);

                // The puff is flipped the opposite way to the body.
                flip = (FacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None);

                if (isTurning)
                {
                    // The puff runs 8 frames at 0.18 per draw, which takes about 45 draws before
                    // it clears itself.
                    animFrameTurn += ANIMATION_SPEED * 2;
                    canvas.DrawSprite(turnPuff, Color.White, puffPos, new Vector2(scale.X * 8 / 1.5f * 1.25f, scale.Y * 1.25f / 4),
                        flip, Rotation, (int)animFrameTurn, 8);
                    if (animFrameTurn >= 8)
                    {
                        isTurning = false;
                        animFrameTurn = 0;
                    }
                }
            }
            else if (gameOver && !hasWon)
            {
                canvas.DrawSprite(dying, Color.White, Position, new Vector2(scale.X * 1.21f * 11, scale.Y * 1.25f),
                    SpriteEffects.None, Rotation, (int)animFrameDeath, 11);
            }
            else if (isTeleporting)
            {
                
                // teleportMultiplier acts as the direction of play and must be 1 when a teleport
                // starts. Going forward, the frame rises by 0.36 per draw until it reaches 3,
                // which takes 9 draws to reach 3.24. Then the body jumps to teleportLocation and
                // the direction turns to -1. Going backward, the frame falls until it is below
                // zero, and then the body is enabled, its dynamics are reset and the state returns
                // to normal.
                if (animFrameTel < 3 && teleportMultiplier == 1)
                    animFrameTel += ANIMATION_SPEED * teleportMultiplier * 4;
                else if (animFrameTel >= 3 && teleportMultiplier == 1)
                {
                     Body.SetTransform(teleportLocation, 0);
                    teleportMultiplier = -1;
                }
                else if (animFrameTel >= 0 && teleportMultiplier == -1)
                {
                    animFrameTel += ANIMATION_SPEED * teleportMultiplier * 4;
                }
                else if (animFrameTel < 0 && teleportMultiplier == -1)
                {
                    Body.Enabled = true;
                    Body.ResetDynamics();
                    isTeleporting = false;
                    teleportMultiplier = 1;
                    animFrame = 0;
                }

                 // The size shrinks as the frame rises. The height factor is (6 - animFrameTel) /
                 // 6, giving full size at frame 0 and half size at frame 3. The width also holds
                 // all 6 frames of the strip.
                 canvas.DrawSprite(teleporting, Color.White, Position, new Vector2(scale.X * 1.25f * (NUM_ANIM_FRAMES_COLLECT + 2) * (6-animFrameTel) / (NUM_ANIM_FRAMES_COLLECT + 2), scale.Y  * 1.25f * (6-animFrameTel) / (NUM_ANIM_FRAMES_COLLECT + 2)),
                     SpriteEffects.None, Rotation, (int)animFrameTel, 6);
            }

        }

        /// <summary>
        /// Puts the puff 0.16 below the centre and 0.12 behind the facing side. When facing right
        /// the offset is -1, so the puff goes to the left.
        /// </summary>
        public void Turn()
        {
            isTurning = true;
            puffPos = Position;
            puffOffset = (FacingRight ? -1 : 1);
            puffPos.Y += .16f;
            puffPos.X += puffOffset * 0.12f;
        }

        /// <summary>
        /// Uses the same texture choice as Draw but has no boost textures. Colour (0, 0, 0, 150)
        /// gives a dark, partly see-through copy. It advances the same shot and turn counters as
        /// Draw, so calling both in one frame moves those animations forward twice.
        /// </summary>
        public void DrawTeleport(LevelView canvas)
        {
            if (!gameOver)
            {
                Color color = new Color(0, 0, 0, 150);
                SpriteEffects flip = (FacingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally);
                int directionMultiple = (FacingRight ? 1 : -1);
                Vector2 telPos = teleportLocation;

                numFrames = NUM_ANIM_FRAMES;
                frame = animFrame;

                Texture2D tex;
                if (movement > 0) tex = walking;
                else if (movement < 0) tex = walking;
                else tex = floating;

                if (firingAnim)
                {
                    tex = shooting;
                    animFrameShoot += ANIMATION_SPEED * 2;
                    numFrames = NUM_ANIM_FRAMES_SHOOT;
                    frame = animFrameShoot;

                    if (animFrameShoot >= NUM_ANIM_FRAMES_SHOOT)
                    {
                        firingAnim = false;
                        animFrameShoot = 0;
                        animFrame = NUM_ANIM_FRAMES - 2;
                        frame = animFrame;
                        tex = floating;
                        numFrames = NUM_ANIM_FRAMES;
                    }
                }

                if (isSliding)
                {
                    tex = sliding;
                    numFrames = 1;
                    frame = 0;

                    canvas.DrawSprite(tex, color, telPos, new Vector2(scale.X * (numFrames * 8) * 1.25f, scale.Y * 1.25f),
                        flip, Rotation, (int)frame, numFrames);
                }

                if (!isSliding)
                    canvas.DrawSprite(tex, color, telPos, new Vector2(scale.X * 8 * 1.25f, scale.Y * 1.25f),
                    flip, Rotation, (int)frame, numFrames);

                flip = (FacingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None);

                if (isTurning)
                {
                    animFrameTurn += ANIMATION_SPEED * 2;
                    if (animFrameTurn >= 8)
                    {
                        isTurning = false;
                        animFrameTurn = 0;
                    }
                }
            }
        }
    }
}
