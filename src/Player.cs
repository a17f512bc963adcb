/*
 * Controls the gamepad-driven player actor. Each Update reads input and applies horizontal
 * acceleration, gravity, slow fall, and the invulnerability and dying timers, then runs two state
 * machines. The physics states OnGround and InAir handle jumping, variable jump height and the
 * double jump, while the animation states choose among the Idle, Running, Jumping and Dying clips
 * built in the constructor. Collisions arrive through HandleCollision, which dispatches by actor
 * type to handlers that push the player out of solids, take damage with knockback, collect coins,
 * power-ups and keys, or open a short interaction window. Pressing B during that window calls
 * Interact, which shows dialogue, toggles a switch or marks the level as exited for the caller to
 * act on. Draw adds a display of health and keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;     // Required for ContentManager.

namespace Being
{
	public class Player : Actor
	{
		protected Vector2 viewOffset = Vector2.Zero;
        /// <summary>
        /// Right-stick camera look offset, rewritten on each Update within plus or minus 160 pixels
        /// on each axis.
        /// </summary>
        protected Vector2 freeLookOffset = Vector2.Zero;

		/// <summary>
		/// True from a jump impulse until A is released while rising or the player starts to fall;
		/// once it is false, InAir damps the rise.
		/// </summary>
		protected bool jumping = false;
		/// <summary>
		/// Set when the in-air second jump is used and cleared by OnGround.Enter, so only one
		/// double jump is allowed per stretch in the air.
		/// </summary>
		protected bool doubleJump = false;

        /// <summary>
        /// A press counts only when the current reading is Pressed and the previous one is
        /// Released.
        /// </summary>
        protected GamePadState lastGamepadState;
        protected GamePadState gamepadState;
        protected PlayerIndex playerIndex;

        protected Texture2D interactionTexture;
        /// <summary>
        /// Counts the Update calls left before the interaction prompt clears; the contact handlers
        /// refill it to 10 each time they detect a qualifying overlap.
        /// </summary>
        protected int interactionCountdown = 0;
        protected bool interactionAvailable = false;
        protected bool levelExited = false;
        protected bool starExit     = false;
        /// <summary>
        /// The Door, Switch or Friend touched most recently; Interact acts on it.
        /// </summary>
        protected Actor interactionObject = null;
        protected String nextLevelName;

        protected bool dead = false;
        protected bool dying = false;
        /// <summary>
        /// Dying and invulnerability each track progress as a fraction from 0 to 1, advanced by
        /// elapsed time divided by the span stored in dyingTime or invulnerableTime.
        /// </summary>
        protected TimeSpan dyingTime;
        protected float dyingPosition;

        protected bool invulnerable = false;
        protected TimeSpan invulnerableTime;
        protected float invulnerablePosition;

        protected Texture2D healthTexture;
        /// <summary>
        /// Reset sets this to 3, and dying begins only once it drops below zero, so the fourth hit
        /// without healing is fatal.
        /// </summary>
        protected float health = 0;
        protected float maxHealth = 0;

        protected Texture2D keyTexture;
        /// <summary>
        /// Keys held per colour. Key pickups add to these counts, Lock contacts spend them, and
        /// Reset clears all three.
        /// </summary>
        protected int redKeys    = 0;
        protected int greenKeys = 0;
        protected int blueKeys  = 0;

        protected Dialogue doorLockedDialogue;

        /// <summary>
        /// Flag store keyed by strings such as "Coin" plus a number and "PowerUp" plus a type;
        /// PowerUp0 enables slow falling and PowerUp1 the double jump.
        /// </summary>
        protected SaveGameData saveGameData;

        protected bool gameCompleted = false;

        /// <summary>
        /// Gets the view offset for the player.
        /// </summary>
        public Vector2 ViewOffset
        {
            // Because the look offset is the stick position times 160, the camera look returns to
            // the plain view offset as soon as the stick is centred.
            get { return viewOffset + freeLookOffset; }
        }

        /// <summary>
        /// Toggles whether the player has exited the current level.
        /// </summary>
        public bool LevelExited
        {
            get { return levelExited; }
            set { levelExited = value; }
        }

        /// <summary>
        /// Toggles whether the exit is a star exit (goes back to the hub) or not.
        /// </summary>
        public bool StarExit
        {
            get { return starExit; }
            set { starExit = value; }
        }

        /// <summary>
        /// Sets the name of the next level to go to, if the player chooses to exit at the current point.
        /// </summary>
        public String NextLevelName
        {
            get { return nextLevelName; }
            set { nextLevelName = value; }
        }

		/// <summary>
		/// Added to or taken from horizontal velocity on each Update until the target is reached;
		/// going from rest to the full speed of 5 takes 16 updates, since 15 steps reach 4.8 and
		/// the 16th clamps to 5.
		/// </summary>
		private const float PLAYER_ACCEL = .32F;
		private const float PLAYER_MAX_RUN_VELOCITY = 5.0f;
		private const float PLAYER_TERMINAL_VELOCITY = 25.0F;
        private const float PLAYER_SLOW_FALL_TERMINAL_VELOCITY = 1.5F;
        /// <summary>
        /// Upward is negative Y here, because falling speeds are positive and capped at 25; this
        /// vertical velocity is set by both the ground jump and the double jump.
        /// </summary>
        private const float PLAYER_JUMP = -8.0F;

        /// <summary>
        /// Speed on each axis of the knockback after an enemy or grenade hit.
        /// </summary>
        private const float PLAYER_DAMAGE_RESPONSE = 7.0F;

        /// <summary>
        /// Number of Update calls an interaction stays available after the last qualifying contact.
        /// </summary>
        private const int PLAYER_INTERACTION_COUNTDOWN = 10;

        private const int PLAYER_MAXIMUM_HEALTH = 3;

        private const float PLAYER_MAX_CAMERA_LOOK_X = 160;
        private const float PLAYER_MAX_CAMERA_LOOK_Y = 160;

        /// <summary>
        /// Seconds of damage immunity after a hit.
        /// </summary>
        private const float PLAYER_INVULNERABLE_TIME = 1.0f;
        /// <summary>
        /// Determines if an interaction is available, such as pressing a door or friend.
        /// If there is an interaction ready, an "A" will appear over the player's head.
        /// Pressing A causes the interaction.
        /// </summary>
        public bool InteractionAvailable
        {
            get { return interactionAvailable; }
            set { interactionAvailable = value; }
        }

        /// <summary>
        /// Sets whether the game has been completed or not, because you've reached this player.
        /// </summary>
        public bool GameCompleted
        {
            get { return gameCompleted; }
            set { gameCompleted = value; }
        }

        /// <summary>
        /// Tests whether or not the player is dead.
        /// </summary>
        public bool Dead
        {
            get 
            {
                return dead;
            }
        }

        /// <summary>
        /// Builds the four sprite animations from one sheet, registers the physics and animation
        /// states, and sizes the collision box from the widest and tallest non-dying frames.
        /// Reading the pad here gives the first Update a real previous reading, so a button already
        /// held is not taken as a fresh press.
        /// </summary>
        public Player(ContentManager content, PlayerIndex playerIndex, SaveGameData saveGameData, GameLevel gameLevel)
        {
            this.gamepadState = GamePad.GetState(playerIndex);
            this.playerIndex = playerIndex;
            this.saveGameData = saveGameData;
            this.gameLevel = gameLevel;

            // Load animations
            animations["Running"] = new Animation();
            // Two looping frames at 150 ms each; Running.Execute scales the playback speed by run
            // speed.
            animations["Running"].frames = new Rectangle[2];
            animations["Running"].loop = true;
            animations["Running"].millisecondsPerFrame = 150;
            animations["Running"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Running"].frames[0] = new Rectangle(29, 1, 32, 43);
            animations["Running"].frames[1] = new Rectangle(1, 1, 26, 43);

            animations["Idle"] = new Animation();
            // Idle and Jumping are single-frame clips, so the long frame time and the absence of
            // looping just hold one pose.
            animations["Idle"].frames = new Rectangle[1];
            animations["Idle"].loop = false;
            animations["Idle"].millisecondsPerFrame = 10000;
            animations["Idle"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Idle"].frames[0] = new Rectangle(1, 1, 26, 43);

            animations["Jumping"] = new Animation();
            animations["Jumping"].frames = new Rectangle[1];
            animations["Jumping"].loop = false;
            animations["Jumping"].millisecondsPerFrame = 10000;
            animations["Jumping"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Jumping"].frames[0] = new Rectangle(63, 1, 26, 43);

            animations["Dying"] = new Animation();
            // Four non-looping frames at 150 ms last 600 ms in all. The last frame is 43 pixels
            // wide, which is why this clip is skipped in the size calculation below.
            animations["Dying"].frames = new Rectangle[4];
            animations["Dying"].loop = false;
            animations["Dying"].millisecondsPerFrame = 150;
            animations["Dying"].texture = content.Load<Texture2D>("Graphics/sprites");
            animations["Dying"].frames[0] = new Rectangle(91, 1, 26, 43);
            animations["Dying"].frames[1] = new Rectangle(119, 1, 30, 43);
            animations["Dying"].frames[2] = new Rectangle(151, 1, 30, 43);
            animations["Dying"].frames[3] = new Rectangle(183, 1, 43, 43);
			
			currentFrame = 0;
			currentAnimation = "Idle";
			animationTime = 0;

			// Physics states return the name of the next state from Execute; the player starts on
			// the ground.
			physicsStateMachine.RegisterState<OnGround>("OnGround");
            physicsStateMachine.RegisterState<InAir>("InAir");
            physicsStateMachine.CurrentState = "OnGround";

            animationStateMachine.RegisterState<Idle>("Idle");
			animationStateMachine.RegisterState<Running>("Running");
			animationStateMachine.RegisterState<Jumping>("Jumping");
            animationStateMachine.RegisterState<Dying>("Dying");
			animationStateMachine.CurrentState = "Idle";

            // Load interaction texture
            interactionTexture = content.Load<Texture2D>("Graphics/sprites");
            keyTexture = content.Load<Texture2D>("Graphics/sprites");
            healthTexture = content.Load<Texture2D>("Graphics/sprites");

            // Calculate a bounding rectangle for the player.
            int width = int.MinValue, height = int.MinValue;
            // Taking the maximum over every non-dying frame gives 32 by 43: the width of 32 comes
            // from the first running frame, and every frame is 43 tall.
            foreach(KeyValuePair<String,Animation> kv in animations)
            {
                // Don't count the dying animations.
                if (kv.Key == "Dying")
                    continue;

                for (int i = 0; i < kv.Value.frames.Length; ++i)
                {
                    width = Math.Max(kv.Value.frames[i].Width, width);
                    height = Math.Max(kv.Value.frames[i].Height, height);
                }
            }
            size.X = width;
            size.Y = height;

            // One colour per pixel of the 32 by 43 box, 1376 entries in all.
            collisionInfo.Data = new Color[width * height];
			// The player is in Group1 and is tested against every group.
			collisionGroup = CollisionGroup.Group1;
			collidesWith = CollisionGroup.All;
			name = "Player";

			sortOrder = 5;

            velocity.Y = PLAYER_ACCEL;

            doorLockedDialogue = new Dialogue();
            doorLockedDialogue.AddData("Being", "This door seems to be locked.");

            Reset();
        }

        /// <summary>
        /// Restores the starting health of 3, drops all keys and clears the dying and dead flags.
        /// Position, velocity and invulnerability are left unchanged.
        /// </summary>
        public override void Reset()
        {
            health = PLAYER_MAXIMUM_HEALTH;

            redKeys = greenKeys = blueKeys = 0;

            this.dying = this.dead = false;
        }

        /// <summary>
        /// Resets the gamepad state exactly to it's original state.
        /// </summary>
        public void ResetInput()
        {
            // Setting both readings to the same current state means a button held now cannot count
            // as newly pressed on the next Update.
            this.gamepadState = GamePad.GetState(playerIndex);
            this.lastGamepadState = GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// Draws the player sprite, then the health and key display placed relative to the camera,
        /// then the interaction prompt above the player.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            if (gameLevel != null)
            {
                // Shifts the camera position by half of a 1280 by 720 view and insets it by 128
                // and 72, so the display keeps its place on screen as the camera moves.
                float originX = gameLevel.Camera.Position.X - (1280.0f / 2.0f) + 128;
                float originY = gameLevel.Camera.Position.Y - (720.0f / 2.0f) + 72;
                
                // Draw health.
                for (int i = 0; i < health; ++i)
                    spriteBatch.Draw(healthTexture, new Vector2(originX + i * 50, originY), new Rectangle(283, 46, 45, 45), Color.White);

                // Hearts are spaced 50 pixels apart. When any health remains, the keys move down
                // one 50-pixel row to sit below the hearts.
                if (health > 0)
                    originY += 50;

                // Draw keys.
                int keyIndex = 0;
                // Keys share one running index across colours, red then green then blue, laid out
                // 7 to a row with 20 pixels between columns and 36 between rows, drawn at 75%
                // scale. Index 9 falls at column 2, row 1, which is 40 pixels right and 36 down.
                for (int i = 0; i < this.redKeys; ++i, ++keyIndex)
                    spriteBatch.Draw(keyTexture, new Vector2((keyIndex % 7) * 20 + originX, (keyIndex / 7) * 36 + originY), new Rectangle(35, 112, 25, 48), Color.White, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
                for (int i = 0; i < this.greenKeys; ++i, ++keyIndex)
                    spriteBatch.Draw(keyTexture, new Vector2((keyIndex % 7) * 20 + originX, (keyIndex / 7) * 36 + originY), new Rectangle(62, 112, 25, 48), Color.White, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
                for (int i = 0; i < this.blueKeys; ++i, ++keyIndex)
                    spriteBatch.Draw(keyTexture, new Vector2((keyIndex % 7) * 20 + originX, (keyIndex / 7) * 36 + originY), new Rectangle(89, 112, 25, 48), Color.White, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            }

            if (InteractionAvailable == true)
            {
                // Drawn 40 pixels above the player position, centred on the 80-pixel icon, scaled
                // to 40% and slightly transparent.
                spriteBatch.Draw(interactionTexture, position + new Vector2(0, -40), new Rectangle(1, 163, 80, 80), new Color(255, 255, 255, 230), 0.0f, new Vector2(40, 40), 0.40f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Runs once per frame in a fixed order: input, horizontal speed, gravity and slow fall,
        /// the invulnerability and dying timers, the interaction countdown, and finally both state
        /// machines, which therefore see this frame's input and velocity.
        /// </summary>
        public override void Update(GameTime gameTime, GameLevel level)
        {
            // Assign some locals to make code more readable
			gameLevel = level;
            // The previous reading is saved before the new one is taken, so the edge checks here
            // and in the state classes compare consecutive frames.
            this.lastGamepadState = gamepadState;
            this.gamepadState = GamePad.GetState(playerIndex);
            float targetVelocity;

            // Process input & update velocity based off of it.
            GamePadThumbSticks leftStick = gamepadState.ThumbSticks;
            // Stick X runs from -1 to 1, giving a target speed of up to 5 either way; a half tilt
            // targets 2.5.
            targetVelocity = leftStick.Left.X * PLAYER_MAX_RUN_VELOCITY;

            // Set free look offset.  This should scale the thumbstick values based off of the current "max look X/Y"
            freeLookOffset.X = gamepadState.ThumbSticks.Right.X * PLAYER_MAX_CAMERA_LOOK_X;
            // Negated because the stick reports up as positive while screen Y grows downward.
            freeLookOffset.Y = -gamepadState.ThumbSticks.Right.Y * PLAYER_MAX_CAMERA_LOOK_Y;

            // Alternatively use the directional pad.
            if (gamepadState.IsButtonDown(Buttons.DPadLeft))
				targetVelocity = -1 * PLAYER_MAX_RUN_VELOCITY;
			else if (gamepadState.IsButtonDown(Buttons.DPadRight))
				targetVelocity = PLAYER_MAX_RUN_VELOCITY;

            // If the player is dying or dead, stop the movement.
            if (dying || dead)
                targetVelocity = 0;

            // Process interactions
            if (dying == false && dead == false && this.InteractionAvailable == true)
            {
                // Acts only on the frame when B goes from released to pressed, so holding B
                // interacts once.
                if (this.gamepadState.Buttons.B == ButtonState.Pressed && this.lastGamepadState.Buttons.B == ButtonState.Released)
                {
                    this.Interact();
                }
            }

            // Target max velocity value & then accelerate linearly to it.
            if (targetVelocity > velocity.X)
            {
                velocity.X += PLAYER_ACCEL;
                velocity.X = Math.Min(velocity.X, targetVelocity);
            }
            else if (targetVelocity < velocity.X)
            {
                velocity.X -= PLAYER_ACCEL;
                velocity.X = Math.Max(velocity.X, targetVelocity);
            }

            // Process gravity effect plus terminal velocity.
            velocity.Y += level.Gravity;
            if (velocity.Y > PLAYER_TERMINAL_VELOCITY)
                velocity.Y = PLAYER_TERMINAL_VELOCITY;

            // Process slow falling
            if (this.dying == false && this.dead == false && this.saveGameData["PowerUp0"] == true)
            {
                if (this.gamepadState.Buttons.X == ButtonState.Pressed)
                    if (velocity.Y > PLAYER_SLOW_FALL_TERMINAL_VELOCITY)
                        velocity.Y = PLAYER_SLOW_FALL_TERMINAL_VELOCITY;
            }

            // Process invulnerability
            if (invulnerable == true)
            {
                // Each step adds elapsed time divided by the 1-second span; with 16 ms steps, the
                // immunity ends on the 63rd update.
                float amount = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / this.invulnerableTime.TotalMilliseconds);
                this.invulnerablePosition += amount;
                if (this.invulnerablePosition >= 1)
                {
                    this.invulnerable = false;
                }
            }

            // Process dying
            if (this.dying == true)
            {
                // 1.5 seconds (total)
                float amount = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / this.dyingTime.TotalMilliseconds);
                // Dead is set once the fraction reaches 1. Dying itself is cleared only by Reset.
                this.dyingPosition += amount;
                if (this.dyingPosition >= 1)
                    this.dead = true;
            }
            else
            {
                // If health is < 0, or the player is off the bottom of the level, player is dying!
                if (health < 0 || position.Y > gameLevel.SizeInPixels.Y + this.size.Y)
                {
                    this.dying = true;
                    this.dyingTime = TimeSpan.FromSeconds(1.5);
                    this.dyingPosition = 0;

                    BeingGlobals.soundBank.PlayCue("awman");
                }
            }

            // Process the interaction countdown
            this.interactionCountdown--;
            if (this.interactionCountdown == 0)
            {
                this.interactionObject = null;
                this.interactionAvailable = false;
            }

            // Update internal state machines.
			physicsStateMachine.Update(gameTime);
			animationStateMachine.Update(gameTime);
        }

        /// <summary>
        /// Determines if an interaction source is available (door) and if so, does it.
        /// </summary>
        private void Interact()
        {
            // Called only from Update on a fresh B press; it acts on the most recent Door, Switch
            // or Friend contact.
            if (this.interactionAvailable == true && this.interactionObject != null)
            {
                if (this.interactionObject is Door)
                {
                    Door d = (Door)this.interactionObject;
                    
                    // Make sure that trial mode isn't trying to enter the hard1 level.
                    if (Guide.IsTrialMode == true && d.ExitPoint == "hard1")
                    {
                        Dialogue cannotEnter = new Dialogue();
                        cannotEnter.AddData("Being", "Sorry, this door cannot be opened in trial mode.  Please purchase the game if you would like to explore this level.");
                        gameLevel.ActiveDialogue = cannotEnter;
                        gameLevel.ActiveDialogue.Reset();
                    }
                    else if (d.Locked == true)
                    {
                        // One dialogue instance is shared by every locked door and is reset before
                        // it is shown.
                        gameLevel.ActiveDialogue = this.doorLockedDialogue;
                        gameLevel.ActiveDialogue.Reset();
                    }
                    // Instead of updating the level and making the door travel, set an "ExitLevel" flag (also with the next level), and go from that stage.
                    else
                    {
                        // Exiting only sets flags and the destination, to be read through
                        // LevelExited and NextLevelName. Clearing the prompt hides it until
                        // another contact sets it again.
                        this.interactionAvailable = false;
                        this.levelExited = true;
                        this.starExit = false;
                        this.nextLevelName = d.ExitPoint;

                        BeingGlobals.soundBank.PlayCue("door");
                        BeingGlobals.soundBank.PlayCue("footsteps");
                    }
                }
                else if (this.interactionObject is Switch)
                {
                    Switch s = (Switch)this.interactionObject;
                    // The switch toggles once for each fresh B press.
                    s.Toggle();
                }
                else if (this.interactionObject is Friend)
                {
                    Friend f = (Friend)this.interactionObject;
                    gameLevel.ActiveDialogue = f.Dialogue;
                    gameLevel.ActiveDialogue.Reset();
                }
            }
        }

        /// <summary>
        /// Starts the 1-second immunity window. Update advances it, and every damage handler
        /// returns early while it runs.
        /// </summary>
        private void StartTemporaryInvulnerability()
        {
            invulnerable = true;
            invulnerableTime = TimeSpan.FromSeconds(PLAYER_INVULNERABLE_TIME);
            invulnerablePosition = 0.0f;
        }

		/// <summary>
		/// Dispatches by actor type to the handlers below. Platforms are checked first, so any
		/// actor flagged IsPlatform is treated as solid whatever its type. Actors of any other type
		/// are ignored, and every path returns true.
		/// </summary>
		public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
		{
            if (actor.IsPlatform == true)
            { 
                return HandleCollisionPlatform(actor, pushVector); 
            }
            else if (actor is Hound)
            {
                return HandleCollision((Hound)actor, pushVector); 
            }
            else if (actor is Friend)
            {
                return HandleCollision((Friend)actor, pushVector); 
            }
            else if (actor is Bee)
            {
                return HandleCollision((Bee)actor, pushVector); 
            }
            else if (actor is GrenadeGuy)
            {
                return HandleCollision((GrenadeGuy)actor, pushVector);
            }
            else if (actor is PlantMan)
            {
                return HandleCollision((PlantMan)actor, pushVector);
            }
            else if (actor is DinoGuy)
            {
                return HandleCollision((DinoGuy)actor, pushVector);
            }
            else if (actor is Grenade)
            {
                return HandleCollision((Grenade)actor, pushVector);
            }
            else if (actor is Door)
            {
                return HandleCollision((Door)actor, pushVector);
            }
            else if (actor is Switch)
            {
                return HandleCollision((Switch)actor, pushVector);
            }
            else if (actor is Coin)
            {
                return HandleCollision((Coin)actor, pushVector);
            }
            else if (actor is Powerup)
            { 
                return HandleCollision((Powerup)actor, pushVector);
            }
            else if (actor is Key)
            { 
                return HandleCollision((Key)actor, pushVector);
            }
            else if (actor is Lock)
            { 
                return HandleCollision((Lock)actor, pushVector);
            }

            return true;
		}

        /// <summary>
        /// Handle colliding with a platform.
        /// </summary>
        /// <param name="actor">The platform with which the player is coming into contact.</param>
        /// <param name="pushVector">The vector to use when determining what to do.  The pushVector denotes which side the player is coming into contact with.</param>
        /// <returns>Flag indiciating whether the collision should be processed further, or treated as the last collision event.</returns>
		protected bool HandleCollisionPlatform(Actor actor, Vector2 pushVector)
		{
            // Moves the player out of the overlap by the push vector. A sideways push stops
            // horizontal motion. An upward push means landing on top, so falling stops, the
            // platform is recorded and onGround is set, which moves physics to OnGround. A push
            // from below only cancels upward speed.
            this.position += pushVector;
            if (pushVector.X != 0)
                this.velocity.X = 0;
            else if (pushVector.Y < 0)
            {
                this.velocity.Y = 0;
                this.platform = actor;
                this.onGround = true;
            }
            else if (velocity.Y < 0)
                this.velocity.Y = 0;
   
            return true;
		}

        protected bool HandleCollision(Friend friend, Vector2 pushVector)
        {
            // Touching a friend opens the interaction window for its dialogue unless the player is
            // dying or dead.
            if (this.dying == true || this.dead == true)
                return true;

            this.interactionAvailable = true;
            this.interactionObject = friend;
            this.interactionCountdown = PLAYER_INTERACTION_COUNTDOWN;

            return true;
        }

        protected bool HandleCollision(Hound hound, Vector2 pushVector)
        {
            // Contact is ignored while the player is dying, dead or invulnerable, and it counts
            // only when the pixels overlap, not just the boxes.
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, hound))
            {
                this.health--;

                // Set the player's velocity to go away from the Hound, and make sure it can't easily control him (like the UFO) or do a double jump.
                this.velocity.Y = Math.Sign(this.Position.Y - hound.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - hound.Position.X) * PLAYER_DAMAGE_RESPONSE;
                // Keeps the facing fixed; OnGround releases the lock on landing, or after 22
                // locked updates on the ground.
                this.facingLocked = true;

                this.StartTemporaryInvulnerability();

                // The hurt cue is skipped on the hit that takes health below zero, where the dying
                // cue plays instead.
                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(Bee bee, Vector2 pushVector)
        {
            // Same damage rule as the hound: one health point, a knockback of 7 away from the bee,
            // and one second of immunity.
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, bee))
            {
                this.health--;

                // Set the player's velocity to go away from the Bee, and make sure it can't easily control them.
                this.velocity.Y = Math.Sign(this.Position.Y - bee.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - bee.Position.X) * PLAYER_DAMAGE_RESPONSE;
                this.facingLocked = true;

                this.StartTemporaryInvulnerability();

                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(GrenadeGuy grenadeGuy, Vector2 pushVector)
        {
            // Same damage rule as the other enemies, with the knockback directed away from this
            // enemy.
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, grenadeGuy))
            {
                this.health--;
                this.velocity.Y = Math.Sign(this.Position.Y - grenadeGuy.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - grenadeGuy.Position.X) * PLAYER_DAMAGE_RESPONSE;
                this.facingLocked = true;
                
                this.StartTemporaryInvulnerability();

                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(PlantMan plantMan, Vector2 pushVector)
        {
            // Same damage rule as the other enemies.
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, plantMan))
            {
                this.health--;
                this.velocity.Y = Math.Sign(this.Position.Y - plantMan.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - plantMan.Position.X) * PLAYER_DAMAGE_RESPONSE;
                this.facingLocked = true;

                this.StartTemporaryInvulnerability();

                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(DinoGuy dinoGuy, Vector2 pushVector)
        {
            // Same damage rule as the other enemies.
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, dinoGuy))
            {
                this.health--;

                // Set the player's velocity to go away from the DinoGuy, and make sure it can't easily control him.
                this.velocity.Y = Math.Sign(this.Position.Y - dinoGuy.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - dinoGuy.Position.X) * PLAYER_DAMAGE_RESPONSE;
                this.facingLocked = true;

                this.StartTemporaryInvulnerability();

                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(Grenade grenade, Vector2 pushVector)
        {
            if (this.dying == true || this.dead == true)
                return true;

            if (this.invulnerable == true)
                return true;

            // A grenade that is already exploding does no damage, and contact makes it explode, so
            // each grenade hurts the player at most once.
            if (grenade.Exploding == true)
                return true;

            if (Actor.TestPixelPerfectCollision(this, grenade))
            {
                grenade.Explode();

                this.health--;
                this.velocity.Y = Math.Sign(this.Position.Y - grenade.Position.Y) * PLAYER_DAMAGE_RESPONSE;
                this.velocity.X = Math.Sign(this.Position.X - grenade.Position.X) * PLAYER_DAMAGE_RESPONSE;
                this.facingLocked = true;

                this.StartTemporaryInvulnerability();

                if (this.health >= 0)
                    BeingGlobals.soundBank.PlayCue("ouch");
            }

            return true;
        }

        protected bool HandleCollision(Coin coin, Vector2 pushVector)
        {
            if (Actor.TestPixelPerfectCollision(this, coin))
            {
                // Marks the numbered coin as collected in the save data and removes it from play;
                // unlike a power-up, this does not save at once.
                saveGameData["Coin" + coin.Number.ToString()] = true;
                coin.IsActive = false;

                BeingGlobals.soundBank.PlayCue("shimmer");
            }

            return true;
        }

        protected bool HandleCollision(Powerup powerup, Vector2 pushVector)
        {
            if (Actor.TestPixelPerfectCollision(this, powerup))
            {
                saveGameData["PowerUp" + powerup.Type.ToString()] = true;
                // Saved straight away, so the power-up stays unlocked in the save data.
                saveGameData.Save();
                powerup.IsActive = false;

                BeingGlobals.soundBank.PlayCue("shimmer");
            }

            return true;
        }

        protected bool HandleCollision(Key key, Vector2 pushVector)
        {
            if (Actor.TestPixelPerfectCollision(this, key))
            {
                key.IsActive = false;

                // Colour 0 is red, 1 is green, and any other value is blue.
                if (key.Color == 0)
                    redKeys++;
                else if (key.Color == 1)
                    greenKeys++;
                else
                    blueKeys++;

                BeingGlobals.soundBank.PlayCue("key");
            }

            return true;
        }

        protected bool HandleCollision(Lock l, Vector2 pushVector)
        {
            // A lock that is already unlocking, or whose key colour the player lacks, acts as
            // solid. The player is pushed out as with a platform, but no platform is recorded.
            if (l.Unlocking == true || (l.Color == 0 && redKeys == 0) || (l.Color == 1 && greenKeys == 0) || (l.Color == 2 && blueKeys == 0))
            {
                this.position += pushVector;
                if (pushVector.X != 0)
                    this.velocity.X = 0;
                else if (pushVector.Y < 0)
                {
                    this.velocity.Y = 0;
                    this.onGround = true;
                }
                else if (velocity.Y < 0)
                    this.velocity.Y = 0;
            }
            else if (Actor.TestPixelPerfectCollision(this, l))
            {
                if (l.Color == 0)
                    redKeys--;
                else if (l.Color == 1)
                    greenKeys--;
                else
                    blueKeys--;

                l.Unlock();
                BeingGlobals.soundBank.PlayCue("lock");
            }

            return true;
        }

        protected bool HandleCollision(Door door, Vector2 pushVector)
        {
            // If the player is already inside the door, they're totally triggering it to open.  Otherwise, they're only "touching it"
            // and it's harmless.
            if (Math.Abs(pushVector.X) >= (this.size.X / 2.0f) || Math.Abs(pushVector.Y) >= this.size.Y / 2.0f)
            {
                this.interactionAvailable = true;
                this.interactionObject = door;
                this.interactionCountdown = PLAYER_INTERACTION_COUNTDOWN;
            }

            return true;
        }

        protected bool HandleCollision(Switch s, Vector2 pushVector)
        {
            // Same depth rule as doors: the switch becomes the interaction target only when the
            // overlap reaches half the player width or height.
            if (Math.Abs(pushVector.X) >= (this.size.X / 2.0f) || Math.Abs(pushVector.Y) >= this.size.Y / 2.0f)
            {
                this.interactionAvailable = true;
                this.interactionObject = s;
                this.interactionCountdown = PLAYER_INTERACTION_COUNTDOWN;
            }

            return true;
        }

		/// <summary>
		/// Base class for the physics states. SetParent stores the owning player so the nested
		/// states can read and write its private fields.
		/// </summary>
		private abstract class PlayerState : State
		{
			protected Player playerObject;

			protected PlayerState()
			{
			}

			public override void SetParent(Object parentObject)
			{
				playerObject = (Player)parentObject;
			}
		}

        private class OnGround : PlayerState
        {
            /// <summary>
            /// Counts OnGround updates while the facing is locked. The post-increment test first
            /// passes on the 22nd of them, when the lock is released and the count starts again.
            /// </summary>
            int facingLockedCount = 0;

            public override void Enter()
            {
                // Landing allows another double jump and releases any knockback facing lock.
                playerObject.doubleJump = false;
                playerObject.facingLocked = false;
            }

            public override string Execute(GameTime gameTime)
            {
                // Check if the player is being "facingLocked".
                if (playerObject.facingLocked == true)
                    if (facingLockedCount++ > 20)
                    {
                        facingLockedCount = 0;
                        playerObject.facingLocked = false;
                    }

                // Process the jump impulse
                if (playerObject.dying == false && playerObject.dead == false)
                {
                    // A fresh A press while alive jumps at -8 and leaves the ground, which
                    // switches to InAir on this same update.
                    if (playerObject.gamepadState.Buttons.A == ButtonState.Pressed)
                    {
                        if (playerObject.lastGamepadState.Buttons.A == ButtonState.Released)
                        {
                            playerObject.velocity.Y = PLAYER_JUMP;
                            playerObject.jumping = true;
                            playerObject.onGround = false;
                        }
                    }
                }

                if (playerObject.onGround == false)
                    return "InAir";

                return "OnGround";
            }
        }

        /// <summary>
        /// Handles variable jump height and the double jump, and returns to OnGround once a
        /// platform landing sets onGround.
        /// </summary>
        private class InAir : PlayerState
        {
            public override string Execute(GameTime gameTime)
            {
                // Try and smooth out the arc of the jump if the player doesn't keep holding the jump button.
                if (playerObject.velocity.Y < 0)
                {
                    if (playerObject.dying == true || playerObject.dead == true)
                        playerObject.jumping = false;
                    else if (playerObject.jumping == true)
                    {
                        // Releasing A during the rise ends the held jump.
                        if (playerObject.gamepadState.Buttons.A == ButtonState.Released)
                        {
                            if (playerObject.lastGamepadState.Buttons.A == ButtonState.Pressed)
                            {
                                playerObject.jumping = false;
                            }
                        }
                    }
                    else
                    {
                        // Once A is no longer held, upward speed loses a fifth on each update,
                        // ignoring gravity: -8 becomes -6.4, then -5.12.
                        playerObject.velocity.Y -= playerObject.velocity.Y / 5;
                    }
                }
                else
                {
                    // Falling clears the held-jump flag.
                    playerObject.jumping = false;
                }

                // See if double jump activated
                if (playerObject.doubleJump == false && playerObject.saveGameData["PowerUp1"] == true)
                    if (playerObject.dying == false && playerObject.dead == false)
                    {
                        if (playerObject.gamepadState.Buttons.A == ButtonState.Pressed)
                        {
                            if (playerObject.lastGamepadState.Buttons.A == ButtonState.Released)
                            {
                                playerObject.velocity.Y = PLAYER_JUMP;
                                playerObject.jumping = true;
                                playerObject.doubleJump = true;
                            }
                        }
                    }

                if (playerObject.onGround == true)
                    return "OnGround";

                return "InAir";
            }
        }

        /// <summary>
        /// Each update advances the current clip and names the next state. Dying takes priority; on
        /// the ground any horizontal speed gives Running and no speed gives Idle, and in the air
        /// the result is always Jumping.
        /// </summary>
        private abstract class PlayerAnimationState : State
        {
            protected Player playerActor;

            protected PlayerAnimationState()
            {
            }

            public override void SetParent(Object parentObject)
            {
                playerActor = (Player)parentObject;
            }

            public override string Execute(GameTime gameTime)
            {
                playerActor.UpdateAnimation(gameTime);

                if (playerActor.dying == true)
                    return "Dying";

                if (playerActor.onGround == true)
                {
                    if (Math.Abs(playerActor.velocity.X) > 0)
                        return "Running";

                    return "Idle";
                }
                else
                {
                    if (playerActor.velocity.Y < 0)
                        return "Jumping";

                    return "Jumping";
                }
            }
        }

        /// <summary>
        /// Each animation state starts its clip on Enter and uses the shared transition rules.
        /// </summary>
        private class Idle : PlayerAnimationState
        {
            public override void Enter()
            {
                playerActor.PlayAnimation("Idle");
            }
        }

        private class Running : PlayerAnimationState
        {
            public override void Enter()
            {
                playerActor.PlayAnimation("Running");
            }

            /// <summary>
            /// Scales playback by speed divided by 5 before applying the shared transitions; at a
            /// speed of 2.5 the scale is 0.5.
            /// </summary>
            public override string Execute(GameTime gameTime)
            {
                // The running animation speeds up with horizontal speed and plays at normal rate
                // at the full run speed.
                playerActor.SetAnimationSpeedScale(Math.Abs(playerActor.velocity.X) / PLAYER_MAX_RUN_VELOCITY);
                return base.Execute(gameTime);
            }
        }

        private class Jumping : PlayerAnimationState
        {
            public override void Enter()
            {
                playerActor.PlayAnimation("Jumping");
            }
        }

        /// <summary>
        /// Entered as soon as dying is set and never left through the shared rules, because Dying
        /// is checked first.
        /// </summary>
        private class Dying : PlayerAnimationState
        {
            public override void Enter()
            {
                playerActor.PlayAnimation("Dying");
            }
        }
    }
}
