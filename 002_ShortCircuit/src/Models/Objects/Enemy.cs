/*
 * A physics-driven enemy that either patrols sideways between leftX and rightX or moves up and
 * down between upY and downY, and can optionally count down a shot cooldown. The constructor fixes
 * the animation frame counts, patrol bounds and speed. ActivatePhysics acts only the first time it
 * is called, creating the body and a thin sensor fixture at the body's bottom edge. Update is then
 * called every frame to steer the body with forces or direct velocity writes and to advance the
 * animation. Once hit is set, movement stops being driven, and a six-frame destruction animation
 * plays until Remove is set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ShortCircuit.Views;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace ShortCircuit.Models.Objects
{
    public class Enemy : BoxObject
    {
        private const float DEFAULT_DENSITY = 0.59f;
        private const float ENEMY_FORCE = 20.0f;
        private const float ENEMY_DAMPING = 10.0f;
        /// <summary>
        /// Set in the constructor to speed / 1.5 and read through MaxSpeed. It is public, so other
        /// code can overwrite it.
        /// </summary>
        public float ENEMY_MAXSPEED;

        private const string SENSOR_NAME = "EnemyGroundSensor";
        private const float SENSOR_HEIGHT = 0.05f;
        private float ANIMATION_SPEED = 0.35f;
        int NUM_ANIM_FRAMES;
        /// <summary>
        /// Both cooldowns count Update calls, not seconds.
        /// </summary>
        public int SHOOT_COOLDOWN = 80;
        public int TURN_COOLDOWN = 30;
        private float movement;
        private bool moveHorizontal;
        private bool facingRight;
        private bool movingUp;
        private bool stopped;
        private Fixture sensorFixture;
        private bool isGrounded;
        private float animFrame;

        /// <summary>
        /// Shared by the bound turns and the stuck-walker check in Update, and refilled to
        /// TURN_COOLDOWN whenever a turn happens.
        /// </summary>
        public int turnCooldown;
        public int shootCooldown; //Count down until can shoot again
        private bool isShooting;
        private bool shootType;
        private bool moveType;

        /// <summary>
        /// Patrol bounds are taken from the constructor's unshifted pos. The horizontal pair is
        /// used for sideways movers and the vertical pair otherwise.
        /// </summary>
        public float leftX;
        public float rightX;
        public float upY;
        public float downY;
        public float ldist;
        public float rdist;

        public float Movement
        {
            get { return movement; }

            set
            {
                movement = value;

                // A movement of exactly zero leaves the facing unchanged; only a strictly negative
                // or positive value changes it.
                if (movement < 0.0f) {
                    facingRight = false;
                }
                else if (movement > 0.0f){
                    facingRight = true;
                }
            }
        }

        public bool IsShooting
        {
            // True only while the shoot flag is set and the cooldown has run down to zero.
            get { return isShooting && !(shootCooldown > 0); }
            set { isShooting = value; }
        }
        
        

        public bool IsGrounded
        {
            get { return isGrounded; }
            set { isGrounded = value; }
        }

        public float speed;

        public float Force
        {
            get { return ENEMY_FORCE; }
        }

        public float Damping
        {
            get { return ENEMY_DAMPING; }
        }

        public float MaxSpeed
        {
            get { return ENEMY_MAXSPEED; }
        }

        public string SensorName
        {
            get { return SENSOR_NAME; }
        }

        public Fixture SensorFixture
        {
            get { return sensorFixture; }
        }

        public bool FacingRight
        {
            get { return facingRight; }
        }
        public bool MovementHorizontal
        {
            get { return moveHorizontal; }
        }

        public bool ShootType
        {
            get { return shootType; }
        }

        public bool MoveType
        {
            get { return moveType; }
        }

        public Enemy(Texture2D texture, Texture2D destr, Vector2 pos, Vector2 dimension,
            bool isShootType, bool isMoveType, bool movHor, float spd, float lDist, float rDist, bool rightFace)
            : base(texture, pos, dimension)
        {
            // Animation depends on type. A stationary enemy uses 4 frames at 0.09 per update, a
            // mover uses 8 frames at the default 0.35, and any vertical enemy overrides both with
            // 2 frames at 0.2.
            if (!isMoveType)
            {
                NUM_ANIM_FRAMES = 4;
                ANIMATION_SPEED = 0.09f;
            }
            else if (isMoveType)
            {
                NUM_ANIM_FRAMES = 8;
            }

            if (!movHor)
            {
                NUM_ANIM_FRAMES = 2;
                ANIMATION_SPEED = 0.2f;
            }
               



            this.bodyType = BodyType.Dynamic;
            this.density = DEFAULT_DENSITY;

            this.isGrounded = false;
            this.isShooting = false;
            stopped = false;
            hit = false;
            turnCooldown = TURN_COOLDOWN;
            shootCooldown = 0;

            this.destroyed = destr;
            alreadyActivated = false;

            objtype = ObjectType.ENEMY;

            // The body is placed a full width and half a height away from pos, while the bounds
            // below still use the unshifted pos.
            this.position.X += dimension.X;
            this.position.Y += dimension.Y / 2;

            // Example: pos.X 5, lDist 2 and rDist 4 give leftX 3 and rightX 9. The same two
            // distances also set upY and downY from pos.Y.
            this.leftX = pos.X - lDist;
            this.rightX = pos.X + rDist;

            this.upY = pos.Y - lDist;
            this.downY = pos.Y + rDist;

            this.animFrame = 0;
            this.animFrameHit = 0;


            this.moveType = isMoveType;
            this.shootType = isShootType;
            this.moveHorizontal = movHor;
            this.facingRight = rightFace;
            this.movingUp = true;

            // A non-moving enemy gets speed 0, so its MaxSpeed is also 0.
            if (!moveType)
            {
                speed = 0;
            }
            else { 
                speed = spd;
            }
            // Example: spd 3 gives a speed cap of 2.
            ENEMY_MAXSPEED = speed / 1.5f;
            count = 0;
        }

        public override bool ActivatePhysics(World world)
        {
            // Later calls return false without creating a second body or sensor.
            if (!alreadyActivated)
            {
                alreadyActivated = true;
                bool result = base.ActivatePhysics(world);
                this.body.FixedRotation = true;

                // The sensor is centred on the body's bottom edge, a quarter of its width wide and
                // 0.05 tall. As a Farseer sensor it reports contacts without pushing anything.
                Vector2 sensorPosition = new Vector2(0, dimension.Y / 2);
                this.sensorFixture = FixtureFactory.AttachRectangle(
                    dimension.X / 4, SENSOR_HEIGHT, DEFAULT_DENSITY, sensorPosition,
                    this.Body, SensorName);
                sensorFixture.IsSensor = true;

                return result;
            }
            else return false;
        }


        int count;
        bool blocked;
        public override void Update(float dt)
        {

            // count starts at 0 and rises at the end of each Update, so a vertical enemy switches
            // gravity off on its second update and keeps it off.
            if (count == 1 && !moveHorizontal)
            {
                body.IgnoreGravity = true;
            }
            if (hit == false)
            {
                if (shootType)
                {
                    // shootCooldown drops by one per update while it is above zero. canShoot is
                    // set only once the cooldown reaches zero, and this method never clears it.
                    if (shootCooldown > 0)
                        shootCooldown = Math.Max(0, shootCooldown - 1);
                    else
                        canShoot = true;
                }





                Vector2 force;
                Vector2 velocity;
                Vector2 counterForce;

                if (moveHorizontal)
                {
                    force = new Vector2(speed, 0.0f);
                    velocity = LinearVelocity;

                    counterForce = new Vector2(-Damping * velocity.X, 0.0f);

                    if (moveType)
                    {
                        // The first slow update (|vx| <= 0.15) only marks blocked. Later slow
                        // updates spend turnCooldown, and then the direction flips. A stuck walker
                        // therefore turns after 1 + TURN_COOLDOWN slow updates. This shares
                        // turnCooldown with the bound turns below. A walker that is up to speed
                        // again is neither blocked nor stopped and has its full cooldown back.
                        if (Math.Abs(velocity.X) <= 0.15f && !blocked) 
                            blocked = true;
                        else if (Math.Abs(velocity.X) <= 0.15f && blocked && turnCooldown > 0)
                        {
                            turnCooldown--;
                            stopped = true;
                        }
                        else if (Math.Abs(velocity.X) <= 0.15f && blocked && turnCooldown <= 0)
                        {
                            if (facingRight)
                                facingRight = false;
                            else
                                facingRight = true;

                            turnCooldown = TURN_COOLDOWN;
                            blocked = false;
                            stopped = false;
                        }   
                        else if (Math.Abs(velocity.X) > 0.15f)
                        {
                            turnCooldown = TURN_COOLDOWN;
                            blocked = false;
                            stopped = false;
                        }
                    }

                    if (facingRight == true)
                    {
               
                        // At the right bound the body is held still, and turnCooldown loses one
                        // per update. The update after it reaches zero turns the enemy to face
                        // left and refills the cooldown. For a walker, the stuck check above may
                        // also spend turnCooldown in the same update, so the pause can be shorter
                        // than TURN_COOLDOWN updates.
                        if (Position.X >= rightX)
                        {
                            LinearVelocity = new Vector2(0.0f, 0.0f);
                            if (turnCooldown > 0)
                            {
                                turnCooldown--;
                                stopped = true;
                                
                            }
                            else
                            {
                                facingRight = false;
                                turnCooldown = TURN_COOLDOWN;
                                stopped = false;
                                
                            }       
                        }
                        else
                        {
                            // Any horizontal speed at or above the cap, in either direction, is
                            // replaced by exactly +MaxSpeed. Below the cap, a rightward force is
                            // applied at the body's position. For a stationary enemy the cap is 0,
                            // so this branch sets the X velocity to 0 every time it is reached.
                            if (Math.Abs(velocity.X) >= MaxSpeed)
                            {
                                velocity.X = MaxSpeed;
                                this.LinearVelocity = velocity;
                            }
                            else
                            {
                                Body.ApplyForce(force, Position);
                            }
                        }
                    }


                    else
                    {
                        // Mirrors the right-bound case, turning the enemy to face right after the
                        // same cooldown.
                        if (Position.X <= leftX)
                        {
                            LinearVelocity = new Vector2(0.0f, 0.0f);
                            //run cooldown before turn
                            if (turnCooldown > 0)
                            {
                                turnCooldown--;
                                stopped = true;
                            }
                            else
                            {
                                facingRight = true;
                                turnCooldown = TURN_COOLDOWN;
                                stopped = false;
                            }
                        }
                        else
                        {
                            // At or above the cap, the X velocity becomes exactly -MaxSpeed
                            // whatever its sign was.
                            if (Math.Abs(velocity.X) >= MaxSpeed)
                            {
                                velocity.X = -MaxSpeed;
                                this.LinearVelocity = velocity;
                            }
                            else
                            {
                                Body.ApplyForce(-force, Position);
                            }
                        }
                    }
                }

                else //!moveHorizontal means moveVertical
                {
                    // Vertical movers have no turn cooldown. The direction flips as soon as the
                    // position passes downY or upY, and that check comes after this update's push,
                    // so the new direction applies from the next update.
                    force = new Vector2(0.0f, speed);
                    velocity = LinearVelocity;
                    counterForce = new Vector2(0.0f, -Damping * velocity.Y);

                    if (!movingUp)
                    {
                        if (Math.Abs(velocity.Y) >= MaxSpeed)
                        {
                            // While not moving up, any vertical speed at or above the cap is
                            // replaced by exactly +MaxSpeed.
                            velocity.Y = MaxSpeed;
                            this.LinearVelocity = velocity;
                        }
                        else
                        {
                            Body.ApplyForce(force, Position);
                        }

                        if (Position.Y >= downY)
                            movingUp = true;
                        
                    }
                    else
                    {
                        if (Math.Abs(velocity.Y) >= MaxSpeed)
                        {
                            velocity.Y = -MaxSpeed;
                            this.LinearVelocity = velocity;
                        }
                        else
                        {
                            Body.ApplyForce(-force, Position);
                        }

                        if (Position.Y <= upY)
                            movingUp = false;
                        
                    }
                }

                // The animation holds while stopped at a bound or while blocked, and otherwise
                // wraps by subtraction. Example with 8 frames at 0.35: 7.8 becomes 8.15 and wraps
                // to 0.15.
                if (stopped == false)
                {
                    animFrame += ANIMATION_SPEED;
                    if (animFrame >= NUM_ANIM_FRAMES)
                    {
                        animFrame -= NUM_ANIM_FRAMES;
                    }
                }
            }
            else
            {
                // The destruction animation steps 0.4 frames per update through six frames, so
                // Remove is set after about 15 updates. Movement and the shot cooldown are skipped
                // meanwhile, but base.Update still runs.
                animFrameHit += 0.4f;
                if (animFrameHit >= 6)
                {

                    Remove = true;
                    
                }
            }
            count++;
            base.Update(dt);
        }

        public override void Draw(LevelView canvas)
        {
       
            SpriteEffects flip;
            // Unflipped frames are used for a left-facing enemy, and they are mirrored when it
            // faces right.
            if (facingRight == false)
            {
                flip = SpriteEffects.None;
            }
            else
            {
                flip = SpriteEffects.FlipHorizontally;
            }


            // The sprite is drawn 0.025 above the body position.
            Vector2 newPos = new Vector2(Position.X - 0f, Position.Y - 0.025f);
            if (!hit)
            {
                // The width scale grows with the frame count (times 1.9), the height scale is 1.3,
                // and (int)animFrame picks the current frame.
                canvas.DrawSprite(texture, Color.White, newPos, new Vector2(scale.X * NUM_ANIM_FRAMES*1.9f, scale.Y*1.3f),
                flip, 0, (int)animFrame, NUM_ANIM_FRAMES);
            }
            else
                canvas.DrawSprite(destroyed, Color.White, hitPosition, new Vector2(scale.X * 6, scale.Y),
                flip, 0, (int)animFrameHit, 6);
            
        }


        /// <summary>
        /// Set by Update once the shot cooldown reaches zero.
        /// </summary>
        public bool canShoot;

        public Texture2D destroyed;
        /// <summary>
        /// While true, Update only plays the destruction animation, and Draw uses the destroyed
        /// texture at hitPosition.
        /// </summary>
        public bool hit;
        public float animFrameHit;
        public Vector2 hitPosition;
    }
}
