/*
 * An enemy that stays put, turns to face the player and lobs grenades from a pool of three that it
 * creates once and reuses. Each Update adds gravity, then runs two state machines: the physics
 * machine moves between OnGround and ThrowGrenade, and the animation machine between Idle and
 * Throwing. The two machines share only the private throwing flag, which ThrowGrenade sets on
 * Enter and clears when the throw ends, and which the animation states read to pick their sprite
 * sequence. Update stores the level before the machines run, because the states read the player's
 * position from it and hand thrown grenades to it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Being
{
    /// <summary>
    /// A PlantMan actor
    /// </summary>
    public class PlantMan : Actor
    {
        //constants
        private const float PLANTMAN_TERMINAL_VELOCITY = 25.0f;
        /// <summary>
        /// Cast to Bounds and passed to TestRay as the mask for the line-of-sight test in OnGround.
        /// </summary>
        private const int COLLISION_ALL = 15;

        //attributes
        bool throwing;

        bool freeThrow;  //forces the plantman to throw
        /// <summary>
        /// While true, OnGround returns ThrowGrenade on every frame, whatever the player's distance
        /// or visibility.
        /// </summary>
        public bool FreeThrow
        {
            get { return freeThrow; }
            set { freeThrow = value; }
        }

        //grenades to throw
        List<Grenade> grenades = new List<Grenade>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plantManData">actor properties</param>
        /// <param name="content">content manager</param>
        public PlantMan(PlantManData plantManData, ContentManager content)
        {
            //create grenades
            for (int i = 0; i < 3; i++)
            {
                // These are the only grenades this actor ever throws; GetGrenade hands back
                // whichever one is not active.
                grenades.Add(new Grenade(content));
            }

            //load animations
            animations["Idle"] = new Animation();
            // Idle's single frame is the same rectangle as the first Throwing frame, so switching
            // between the two animations starts from the same pose.
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].frames[0] = new Rectangle(123, 284, 82, 70);
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;

            animations["Throwing"] = new Animation();
            animations["Throwing"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Throwing"].frames = new Rectangle[4];
            animations["Throwing"].frames[0] = new Rectangle(123, 284, 82, 70);
            animations["Throwing"].frames[1] = new Rectangle(207, 284, 85, 70);
            animations["Throwing"].frames[2] = new Rectangle(294, 284, 72, 70);
            animations["Throwing"].frames[3] = new Rectangle(366, 284, 72, 70);
            animations["Throwing"].loop = false;
            // Four frames at 100 ms make 400 ms of animation, while the ThrowGrenade state lasts
            // one second.
            animations["Throwing"].millisecondsPerFrame = 100;

            currentFrame = 0;
            currentAnimation = "Idle";
            animationTime = 0;

            //register actor physics states
            this.physicsStateMachine.RegisterState<OnGround>("OnGround");
            this.physicsStateMachine.RegisterState<ThrowGrenade>("ThrowGrenade");
            // Set after registration so that the state name is already known to the machine.
            physicsStateMachine.CurrentState = "OnGround";

            //register actor animation states
            this.animationStateMachine.RegisterState<Idle>("Idle");
            this.animationStateMachine.RegisterState<Throwing>("Throwing");
            animationStateMachine.CurrentState = "Idle";


            //compute largest height and width of all the animation frames
            int width = int.MinValue;
            int height = int.MinValue;
            foreach (KeyValuePair<string, Animation> pair in animations)
            {
                for (int i = 0; i < pair.Value.frames.Length; i++)
                {
                    width = Math.Max(pair.Value.frames[i].Width, width);
                    height = Math.Max(pair.Value.frames[i].Height, height);
                }
            }
            size.X = width;
            size.Y = height;
            collisionInfo.Data = new Color[width * height];
            this.sortOrder = 1;

        }

        /// <summary>
        /// Retrieve an unfired grenade
        /// </summary>
        /// <returns>grenade actor</returns>
        public Grenade GetGrenade()
        {
            // Scans in list order and returns the first grenade that is not active, or null when
            // all of them are.
            for (int i = 0; i < grenades.Count; i++)
            {
                if (!grenades[i].IsActive)
                    return grenades[i];
            }
            return null;
        }

        /// <summary>
        /// Update the plantman
        /// </summary>
        /// <param name="gameTime">frame update time</param>
        /// <param name="level">game level</param>
        public override void Update(GameTime gameTime, GameLevel level)
        {
            //store the level for general usage
            this.gameLevel = level;

            //add acceleration due to gravity
            velocity.Y += level.Gravity;
            // Example: a falling velocity of 24.5 plus a gravity of 1 gives 25.5, which is clamped
            // to 25.
            if (velocity.Y > PLANTMAN_TERMINAL_VELOCITY)
            {
                velocity.Y = PLANTMAN_TERMINAL_VELOCITY;
            }

            // Physics runs first, so any change it makes to the throwing flag in this frame is
            // already visible when the animation states run.
            this.physicsStateMachine.Update(gameTime);
            this.animationStateMachine.Update(gameTime);
        }

        /// <summary>
        /// Plantmen ignore collisions
        /// </summary>
        /// <param name="actor">other actor in the collision</param>
        /// <param name="pushVector">push to perform to resolve the collisions</param>
        /// <param name="gameTime">frame update time</param>
        /// <returns>true</returns>
        public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
        {
            // pushVector is ignored, so collisions never move the plantman.
            return true;
        }

        #region PlantMan States
        /// <summary>
        /// The state machine must pass the PlantMan itself as the parent, or this cast throws.
        /// </summary>
        abstract class PlantManState : State
        {
            protected PlantMan plantManObject;


            public override sealed void SetParent(Object parentObject)
            {
                this.plantManObject = (PlantMan)parentObject;
            }
        }



        class OnGround : PlantManState
        {
            public override sealed void Enter()
            {
            }

            public override string Execute(GameTime gameTime)
            {
                //turn to face player
                if (plantManObject.position.X > plantManObject.gameLevel.Player.Position.X)
                    plantManObject.facingRight = false;
                else
                    plantManObject.facingRight = true;


                // Checked after the turn, so a forced throw still goes toward the player.
                if (plantManObject.freeThrow)
                    return "ThrowGrenade";

                //throw when the player is near, in front and in sight
                if (Math.Abs(plantManObject.Position.Y - plantManObject.gameLevel.Player.Position.Y) < 160
                 && Math.Abs(plantManObject.Position.X - plantManObject.gameLevel.Player.Position.X) < 320
                 && ((plantManObject.FacingRight && plantManObject.Position.X <= plantManObject.gameLevel.Player.Position.X)
                     || (!plantManObject.FacingRight && plantManObject.Position.X >= plantManObject.gameLevel.Player.Position.X))
                 && !(plantManObject.gameLevel.TestRay(plantManObject.Position,
                                                        plantManObject.gameLevel.Player.Position, 
                                                        (Bounds)COLLISION_ALL)))
                {
                    
                    return "ThrowGrenade";
                }


                return "OnGround";
            }

        }



        class ThrowGrenade : PlantManState
        {
            /// <summary>
            /// position is the throw's progress from 0 to 1, and time is the full duration of the
            /// throw.
            /// </summary>
            float position;
            TimeSpan time;
            bool haveThrown;

            public override void Enter()
            {
                // Resetting on Enter makes each visit start a fresh one-second throw; zeroing
                // velocity stops any sideways motion, though gravity is still added in Update.
                this.time = TimeSpan.FromSeconds(1);
                this.position = 0;
                plantManObject.Velocity = Vector2.Zero;
                plantManObject.throwing = true;
                haveThrown = false;
            }

            public override string Execute(GameTime gameTime)
            {

                // Example: at about 16.7 ms per frame each step adds about 0.0167, so the release
                // at 0.3 comes after about 300 ms and the state ends after one second.
                position += (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
                if (position >= 0.3f && !haveThrown)
                {
                    // GetGrenade returns null when all three grenades are in flight, and then
                    // this throw releases none.
                    Grenade grenade = plantManObject.GetGrenade();
                    if (grenade != null)
                    {
                        // Spawns five units above the plantman with a velocity of five up and five
                        // toward the facing side.
                        grenade.Throw(plantManObject.Position - new Vector2(0, 5),
                                      plantManObject.FacingRight ? new Vector2(5, -5) : new Vector2(-5, -5));
                        plantManObject.gameLevel.NewActors.Add(grenade);
                    }
                    // Set even when no grenade was free, so each throw releases at most one
                    // grenade and never retries later in the same throw.
                    haveThrown = true;
                }


                if (position >= 1f)
                {
                    // Cleared before leaving, so the Throwing animation state sees false on its
                    // next run and returns to Idle.
                    plantManObject.throwing = false;
                    return "OnGround";
                }

                return "ThrowGrenade";
            }

        }

        #endregion

        #region PlantMan Animation States
        abstract class PlantManAnimationState : State
        {
            protected PlantMan plantManActor;

            /// <summary>
            /// Same cast as in the physics states; the parent must be a PlantMan.
            /// </summary>
            public override sealed void SetParent(Object parentObject)
            {
                this.plantManActor = (PlantMan)parentObject;
            }
        }


        class Idle : PlantManAnimationState
        {
            public override sealed void Enter()
            {
                plantManActor.animationScale = 1.0f;
                plantManActor.PlayAnimation("Idle");
            }

            public override string Execute(GameTime gameTime)
            {
                // The frame is advanced before the flag is checked, so the current animation still
                // plays in the frame that switches.
                plantManActor.UpdateAnimation(gameTime);


                // The animation follows only the throwing flag that ThrowGrenade sets.
                if (plantManActor.throwing)
                    return "Throwing";


                return "Idle";

            }
        }


        class Throwing : PlantManAnimationState
        {
            public override sealed void Enter()
            {
                plantManActor.animationScale = 1.0f;
                plantManActor.PlayAnimation("Throwing");       
            }

            public override string Execute(GameTime gameTime)
            {
                plantManActor.UpdateAnimation(gameTime);

                if (!plantManActor.throwing)
                    return "Idle";

                return "Throwing";

            }
        }

        #endregion


    }
}
