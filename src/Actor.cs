using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Being {
    /// <summary>
    /// The Actor class represents a movable entity in the game world.  Any objects
    /// in the game world that move are subclasses of Actor.
    /// </summary>
    public abstract class Actor {
        protected int sortOrder;
        protected Vector2 velocity = Vector2.Zero;
        protected Vector2 position;
        protected Vector2 size;
        protected float rotation;
        protected string name;
        protected bool facingRight = true; // moving right/left
        protected bool isActive = true; // active/inactive
        protected bool facingLocked;
        protected bool onGround;
        protected bool hitWall;
        protected bool hitCeiling;
        protected bool isPlatform;
        /// <summary>
        /// Move adds this platform's velocity and then clears it, so it must be assigned again
        /// before each Move to keep carrying the actor.
        /// </summary>
        protected Actor platform; // reference the platform we're standing on
        protected CollisionGroup collisionGroup;
        protected CollisionGroup collidesWith;
        // Our collision information (saved for performance)
        protected CollisionInfo collisionInfo = new CollisionInfo();
        // Tells us if the collision information changed and we need to recompute
        protected bool validCollisionInfo;
        // Animation sequences
        protected Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        protected string currentAnimation;
        protected int currentFrame;
        protected int animationTime;
        /// <summary>
        /// Divides the frame time; PlayAnimation resets it to 1 when the animation changes.
        /// </summary>
        protected float animationScale;
        protected GameLevel gameLevel;
        protected FiniteStateMachine physicsStateMachine;
        protected FiniteStateMachine animationStateMachine;
        /// <summary>
        /// Kept so Reset can restore the level-file values.
        /// </summary>
        private ActorData actorData;

        /// <summary>
        /// Update the position of the Actor
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call.</param>
        /// <param name="level">Game level current being played, used to access other entities e.g. level data and the players.</param>
        public abstract void Update(GameTime gameTime, GameLevel level);

        /// <summary>
        /// Handle collision logic against the passed actor
        /// </summary>
        /// <param name="actor">Actor to use when processing our collision logic.</param>
        /// <param name="pushVector">Required distance to apply to the actors to have no collision overlap.</param>
        /// <param name="gameTime">Time elapsed since the last call.</param>
        public abstract bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime);

        /// <summary>
        /// Create an Actor instance.
        /// </summary>
        /// <param name="actorData">A data object (subclass of ActorData) describing the actor.</param>
        /// <param name="contentManager">Used to load external resources, such as graphical resources (textures/sprites/etc.).</param>
        /// <returns>An Actor matching the data type, or null if the item was already picked up.</returns>
        public static Actor CreateActor(ActorData actorData, ContentManager contentManager) {
            // Returns null only for a coin or powerup already collected in the save data; any
            // unmatched data type throws below.
            Actor actor = null;
            if (actorData is HoundData) {
                actor = new Hound((HoundData)actorData, contentManager);
            } else if (actorData is BeeData) {
                actor = new Bee((BeeData)actorData, contentManager);
            } else if (actorData is GrenadeGuyData) {
                actor = new GrenadeGuy((GrenadeGuyData)actorData, contentManager);
            } else if (actorData is PlantManData) {
                actor = new PlantMan((PlantManData)actorData, contentManager);
            } else if( actorData is DoorData) {
                actor = new Door((DoorData)actorData, contentManager);
            } else if (actorData is PlatformData) {
                actor = new MovingPlatform((PlatformData)actorData, contentManager);
            } else if (actorData is HelpData) {
                actor = new Help((HelpData)actorData, contentManager);
            } else if (actorData is CoinData) {
                // The save-data entry must exist and hold a bool, e.g. key Coin3 for coin number
                // 3; the cast fails otherwise.
                CoinData coinData = (CoinData)actorData;
        // if the coin associated with our savegame data is picked already, don't create it
                if ((bool)BeingGlobals.saveGameData["Coin" + coinData.Number]) {
                    return null;
                }

                actor = new Coin(coinData, contentManager);
            } else if (actorData is PowerupData) {
                // Keyed by powerup type rather than a number, with the same bool requirement.
                PowerupData powerupData = (PowerupData)actorData;
        // same if the powerup associated with our savegame data is picked already
                if ((bool)BeingGlobals.saveGameData["PowerUp" + powerupData.Type]) {
                    return null;
                }

                actor = new Powerup(powerupData, contentManager);
            } else if (actorData is KeyData) {
                actor = new Key((KeyData)actorData, contentManager);
            } else if (actorData is LockData) {
                actor = new Lock((LockData)actorData, contentManager);
            }

            if (actor != null) {
                // Copies the level-file values over whatever the subclass constructor set for
                // position, facing and groups.
                actor.SetActorData(actorData);
                return actor;
            }

            throw new Exception("Unknown actor type encountered.");
        }

        /// <summary>
        /// Assigned order to draw entities on screen; the lower the order the earlier the object
        /// is drawn.
        /// </summary>
        public int SortOrder
        {
            get { return sortOrder; }
        }

        /// <summary>
        /// Gets/sets the X and Y position values.
        /// This value is used in the drawing loop.
        /// </summary>
        public Vector2 Position {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets the width and height values of the item associated with this Actor.
        /// </summary>
        public virtual Vector2 Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets or sets the velocity (speed) of the actor
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Set/get property to determine if an actor is 'active'.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Gets/Sets the direction to which the actor is currently facing (left or right).
        /// Different behavior with actors can leverage this, for example
        /// a sprite may look right or left depending on the value of this property.
        /// </summary>
        public bool FacingRight {
            get { return facingRight; }
            set { facingRight = value; }
        }

        /// <summary>
        /// Gets/Sets weather or not the actor is platform.
        /// </summary>
        public bool IsPlatform
        {
            get { return isPlatform; }
            set { isPlatform = value; }
        }

        /// <summary>
        /// Gets/Sets the collision group this actor belongs to.
        /// </summary>
        public CollisionGroup CollisionGroup
        {
            get { return collisionGroup; }
            set { collisionGroup = value; }
        }

        /// <summary>
        /// What other items this actor collides with.
        /// </summary>
        public CollisionGroup CollidesWith
        {
            get { return collidesWith; }
            set { collidesWith = value; }
        }

        /// <summary>
        /// Gets the width and height used for collisions against the level tiles.
        /// </summary>
        public virtual Vector2 TileCollisionSize
        {
            get { return size; }
        }

        /// <summary>
        /// Returns information about our collision box for pixel perfect collisions.
        /// </summary>
        public virtual CollisionInfo CollisionInfo {
            get {
                // Throws if currentAnimation is not a key of animations, so an animation must be
                // playing before collisions are tested.
                Animation animation = animations[currentAnimation];
                // If our information needs to be updated
                if (!validCollisionInfo) {
                    // Load up the rectangle of this sprite from it's spritesheet
                    Rectangle curRectangle = animation.frames[currentFrame];
                    // Record its width/height
                    collisionInfo.Width = curRectangle.Width;
                    // Pixels are re-read only when validCollisionInfo is false, which
                    // PlayAnimation and UpdateAnimation set on every frame change; Data must hold
                    // at least Width * Height entries.
                    collisionInfo.Height = curRectangle.Height;

                    // Unset the textures we're using before writing to a texture (we don't want
                    //  XNA to freak out)
                    BeingGlobals.GraphicsDevice.Textures[0] = null;
                    // Get the pixel information of this sprite and record if for pixel perfect
                    //  collisions
                    animation.texture.GetData(
                        0, curRectangle, collisionInfo.Data, 0,
                        animation.frames[currentFrame].Width * animation.frames[currentFrame].Height);

                    // Record that we updated our information
                    validCollisionInfo = true;
                }

                // If we're facing right, we don't need to flip the sprite
                if (facingRight) {
                    // Translate the position of the sprite on the screen to where our bounding box
                    //  is supposed to be
                    collisionInfo.Transform = Matrix.CreateTranslation(
                        position.X - size.X / 2f, position.Y - size.Y / 2f, 0f);
                // If we're facing left, we need to flip the sprite
                } else {
                    // Flip the sprite horizontally
                    collisionInfo.Transform = Matrix.CreateScale(-1, 1, 1) *
                        // Center the collision box around 
                        //  (same as the above call, but adding the frame width to flip it)
                        Matrix.CreateTranslation(
                        position.X - size.X / 2f + animation.frames[currentFrame].Width,
                        position.Y - size.Y / 2f, 0f);
                }

                // Only the pixels are cached; the transform above is rebuilt on every call, since
                // position and facing change between frame changes.
                return collisionInfo;
            }
        }

        /// <summary>
        /// Determine if 2 actors' bounding boxes collide with eachother or not, if they do collide
        /// return true and a pushVector indicative of how much overlap there is between them.
        /// </summary>
        public static bool TestBoundingBoxCollision(Actor actor1, Actor actor2, out Vector2 pushVector) {
            // Positions are centres. Example: actor1 at (0,0) and actor2 at (15,5), both 20x20,
            // give xtotal 5 and ytotal 15, so the push is (-5,0), moving actor1 away from actor2.
            float ydiff = actor1.Position.Y - actor2.Position.Y;
            float xdiff = actor1.Position.X - actor2.Position.X;
            float ytotal = (actor1.Size.Y / 2f + actor2.Size.Y / 2f) - Math.Abs(ydiff);
            float xtotal = (actor1.Size.X / 2f + actor2.Size.X / 2f) - Math.Abs(xdiff);

            // If there is no collision, return false
            if (ytotal <= 0 || xtotal <= 0) {
                // Boxes that only touch edges (overlap 0) do not count as colliding.
                pushVector = Vector2.Zero;
                return false;
            }

            // Determine the direction we should be pushing our actor to get out of
            //  the collision box of the other actor
            float xdir = Math.Sign(xdiff);
            // Identical centres push in the positive direction rather than not at all.
            if (xdir == 0)
                xdir = 1;
            float ydir = Math.Sign(ydiff);
            if (ydir == 0)
                ydir = 1;

            // If there is less y distance to overlap, push it in the y but leave the x intact
            if (ytotal <= xtotal) {
                // Ties go to the Y axis. The vector always points from actor2 towards actor1, so
                // it is meant for moving actor1.
                pushVector = Vector2.UnitY * ydir * ytotal;
            } else {
                // Push it out along the x
                pushVector = Vector2.UnitX * xdir * xtotal;
            }

            return true;
        }

        /// <summary>
        /// Use pixel perfect collision, as the transparent pixels are not collided with, useful for some irregular shaped sprites.
        /// </summary>
        public static bool TestPixelPerfectCollision(Actor actor1, Actor actor2) {
            // Both actors need a playing animation, since their CollisionInfo is read here.
            return Collision.IntersectPixels(actor1.CollisionInfo, actor2.CollisionInfo);
        }

        public Actor() {
            // Runs before any subclass constructor body, so an override of CreateStateMachines
            // cannot rely on fields the subclass constructor sets.
            CreateStateMachines();
        }

        /// <summary>
        /// Duplicates the passed data into the actor object.
        /// </summary>
        /// <param name="actorData">A subclass object of the ActorData base class.</param>
        public void SetActorData(ActorData actorData) {
            collisionGroup = (CollisionGroup)actorData.CollisionGroup;
            collidesWith = (CollisionGroup)actorData.CollidesWith;
            facingRight = actorData.FacingRight;
            position = actorData.Position;
            isPlatform = actorData.IsPlatform;
            name = actorData.Name;
            this.actorData = actorData;
        }

        /// <summary>
        /// Reset the actor back to the values defined within the actor level datafile.
        /// </summary>
        public virtual void Reset() {
            // Velocity, the current animation and the ground and wall flags are left as they were;
            // only the level-file values, the animation frame and the active state are restored.
            collisionGroup = (CollisionGroup)actorData.CollisionGroup;
            collidesWith = (CollisionGroup)actorData.CollidesWith;
            facingRight = actorData.FacingRight;
            position = actorData.Position;
            isPlatform = actorData.IsPlatform;
            name = actorData.Name;
            animationTime = 0;
            currentFrame = 0;
            isActive = true;
        }

        /// <summary>
        /// Draw the current animation frame of the actor, rotated and flipped to the facing direction.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) {
            Animation animation = animations[currentAnimation];
            Rectangle curRectangle = animation.frames[currentFrame];

            // The origin is the frame centre, so position is the sprite centre; integer division
            // rounds odd sizes down, e.g. width 33 gives 16.
            spriteBatch.Draw(
                animation.texture, position, curRectangle, Color.White, rotation,
                new Vector2(curRectangle.Width / 2,
                    curRectangle.Height / 2),
                1, facingRight ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
        }

        /// <summary>
        /// Move an actor on the x,y plane using this method in the update method of the child.
        /// </summary>
        /// <param name="level">The gameLevel whose properties are used (such as the tile size/tile array)</param>
        /// <param name="gameTime">Time elapsed since last call (usually taken from the child update methods GameTime argument passed in)</param>
        public virtual void Move(GameLevel level, GameTime gameTime) {
            Vector2 tempVelocity = velocity;

            if (platform != null) {
                // Riding a platform adds its velocity only to this move; the stored velocity stays
                // the actor's own.
                tempVelocity = tempVelocity + platform.Velocity;
            }

            // level.Move can alter tempVelocity through ref before it is applied, and its result
            // flags the blocked sides.
            Bounds b = level.Move(position, TileCollisionSize, ref tempVelocity);
            // Contact flags and the platform are reset every move, so they describe only this
            // move's result.
            onGround = hitWall = hitCeiling = false;
            platform = null;

            position = position + tempVelocity;

            if ((b & Bounds.Left) != 0 || (b & Bounds.Right) != 0) {
                velocity.X = 0;
                hitWall = true;
            }

            // A Top bound is treated as standing on ground and Bottom as a ceiling hit; either one
            // stops vertical speed.
            if ((b & Bounds.Top) != 0) {
                velocity.Y = 0;
                onGround = true; 
            }

            if ((b & Bounds.Bottom) != 0) {
                velocity.Y = 0;
                hitCeiling = true;
            }

            // If the direction we're facing is locked (by the lock state we're
            //  in), don't set any direction information
            if (!facingLocked) {
                // Facing follows the stored velocity after wall clipping, so running into a wall
                // keeps the last facing.
                if (velocity.X < 0)
                    facingRight = false;
                else if (velocity.X > 0)
                    facingRight = true;
            }
        }

        /// <summary>
        /// Plays the supplied animation (a key of the animations dictionary), restarting it from
        /// its first frame if it is not already playing.
        /// </summary>
        /// <param name="animationName">Name of the animation to play.</param>
        public virtual void PlayAnimation(string animationName) {
            // Replaying the current animation does not restart it or reset its speed scale.
            if (currentAnimation != animationName) {
                currentAnimation = animationName;
                animationTime = 0;
                currentFrame = 0;
                animationScale = 1f;
                validCollisionInfo = false;
            }
        }

        /// <summary>
        /// Advances the current animation to the next frame once the frame time has elapsed,
        /// looping or stopping at the last frame.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call.</param>
        /// <returns>True if a non-looping animation has finished.</returns>
        public virtual bool UpdateAnimation(GameTime gameTime) {
            // Example: 100 ms per frame at scale 2 gives a 50 ms frame time.
            float elapsedTime =
                animations[currentAnimation].millisecondsPerFrame / animationScale;

            bool isDone = false;
            animationTime = animationTime + gameTime.ElapsedGameTime.Milliseconds;

            // At most one frame advances per call, however much time has built up; the remainder
            // carries over, with the frame time truncated to whole milliseconds.
            if (animationTime > elapsedTime) {
                currentFrame++;
                animationTime = animationTime - (int)elapsedTime;

                validCollisionInfo = false;

                if (currentFrame >= animations[currentAnimation].frames.Length) {
                    if (animations[currentAnimation].loop) {
                        currentFrame = 0;
                    } else {
                        // A non-looping animation holds its last frame and reports done each time
                        // another frame period passes.
                        currentFrame = currentFrame - 1;
                        isDone = true;
                    }
                }
            }

            return isDone;
        }

        /// <summary>
        /// Scales the playback speed of the current animation.
        /// </summary>
        /// <param name="scale">Speed factor of the animation.</param>
        protected void SetAnimationSpeedScale(float scale) {
            // A scale of 0 would make the frame time infinite and freeze the animation.
            animationScale = scale;
        }

        /// <summary>
        /// Creates both the physics and the animation state machines.
        /// </summary>
        protected virtual void CreateStateMachines() {
            physicsStateMachine = new FiniteStateMachine(this);
            animationStateMachine = new FiniteStateMachine(this);
        }
    }
}
