/*
 * Runs a final scene. OnEnter adds dinoGuy, a vertical moving platform, a switch and a lit star to
 * the level, then prepares a short dialogue. Update is a state machine that walks dinoGuy left to
 * x 1024, plays the dialogue, and then returns true. Draw shows the dialogue only while it runs.
 * The switch sets the platform's speed and direction, either end stops it, and touching the star
 * plays a sound and marks the game completed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being.Scripts
{
    class final1 : Script
    {
        DinoGuy dinoGuy;
        Dialogue dialogue;
        /// <summary>
        /// Starts at ZargonEntering, the default value of the enum.
        /// </summary>
        State state;
        MovingPlatform platform;

        enum State
        {
            ZargonEntering,
            Discussion,
            ItsOn,
            StarCapture
        }

        public override void OnEnter()
        {
            dinoGuy = new DinoGuy(BeingGlobals.ContentManager);
            dinoGuy.Position = new Vector2(1350, 2784);
            dinoGuy.FacingRight = false;
            gameLevel.Actors.Add(dinoGuy);

            PlatformData data = new PlatformData();
            // The platform runs between y 1970 and y 800 at x 930.
            data.Position = new Vector2(930, 1970);
            data.StopPosition = new Vector2(930, 800); 
            data.IsPlatform = true;
            data.PlatformWidth = 4;
            data.CollisionGroup = (int)CollisionGroup.World;
            platform = new MovingPlatform(data, BeingGlobals.ContentManager);
            platform.SetActorData(data);
            // Both ends share one handler that sets the speed to 0, so the platform rests at
            // whichever end it reaches until the switch is used again.
            platform.HitStart += new EventHandler(platform_EndPoint);
            platform.HitEnd += new EventHandler(platform_EndPoint);
            gameLevel.Actors.Add(platform);

            Switch s = new Switch(BeingGlobals.ContentManager);
            s.Position = new Vector2(655, 1737);
            s.Velocity = new Vector2(0, 10);
            s.Right += new EventHandler(s_Right);
            s.Left += new EventHandler(s_Left);
            gameLevel.Actors.Add(s);

            Star star = new Star(BeingGlobals.ContentManager, 4);
            star.Collide = true;
            star.Lit = true;
            star.Position = new Vector2(224, 185);
            star.StarCollision += new EventHandler(star_StarCollision);
            gameLevel.Actors.Add(star);

            // Sorted once, after all four new actors have been added.
            gameLevel.SortActors();

            dialogue = new Dialogue();
            dialogue.AddData("Zargon", "You've been lucky to get this far, but now it's time for me to put a stop to this.");
            dialogue.AddData("Being", "No, Zargon.  I'm here to stop you!");
            dialogue.AddData("Zargon", "We shall see.");
        }

        public override void OnDeath()
        {
            // On death the level is marked exited, with hub as the next level.
            gameLevel.Player.LevelExited = true;
            gameLevel.Player.NextLevelName = "hub";
        }

        void star_StarCollision(object sender, EventArgs e)
        {
            BeingGlobals.soundBank.PlayCue("shimmer");
            gameLevel.Player.GameCompleted = true;
        }

        void platform_EndPoint(object sender, EventArgs e)
        {
            platform.PlatformVelocity = 0;
        }

        void s_Right(object sender, EventArgs e)
        {
            // Right sends the platform forward at 1; left sends it back at 5, five times as fast.
            platform.PlatformVelocity = 1;
            platform.Forward = true;
        }

        void s_Left(object sender, EventArgs e)
        {
            platform.PlatformVelocity = 5;
            platform.Forward = false;
        }

        public override bool Update(GameTime gameTime)
        {
            switch (state)
            {
                case State.ZargonEntering:
                    // Two pixels per update from x 1350, so 163 updates bring dinoGuy to x 1024,
                    // where it is snapped into place.
                    dinoGuy.Position += new Vector2(-2, 0);
                    if (dinoGuy.Position.X <= 1024)
                    {
                        dinoGuy.Position = new Vector2(1024, 2784);
                        state = State.Discussion;
                    }
                    break;
                case State.Discussion:
                    if (!dialogue.Update(gameTime))
                    {
                        state = State.ItsOn;
                        // The player's input state is reset at the moment play resumes.
                        gameLevel.Player.ResetInput();
                    }
                    break;
                case State.ItsOn:
                    // Returns true on every update after the dialogue, and false while the walk or
                    // the talk is still running.
                    return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Only Discussion draws, inside its own Begin/End pair.
            switch (state)
            {
                case State.Discussion:
                    spriteBatch.Begin();
                    dialogue.Draw(spriteBatch);
                    spriteBatch.End();
                    break;
            }
        }
    }
}
