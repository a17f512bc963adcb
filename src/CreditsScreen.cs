/*
 * Credit rows are built once in the constructor as text plus a color, then drawn centred at x 640
 * and scrolled upward from the bottom of a 1280 by 720 screen. position is a pixel distance that
 * Update advances each frame and wraps, so the roll repeats. Draw turns that distance into a row
 * index and a sub-row offset. While the screen has focus, Update keeps a single music cue playing,
 * and any of several buttons or Escape closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Being
{
    /// <summary>
    /// Scrolls the credits.
    /// </summary>
    public class CreditsScreen : GameScreen
    {
        /// <summary>
        /// One credit row; rows made with the one-argument constructor are white, and empty strings
        /// act as spacers.
        /// </summary>
        class Line
        {
            public Color color;
            public String text;

            public Line(string t) : this(t, Color.White) { }
            public Line(string t, Color c)
            {
                text = t;
                color = c;
            }
        }

        SpriteFont font;
        List<Line> lines = new List<Line>();
        /// <summary>
        /// Scroll distance in pixels; dividing it by font.LineSpacing gives the newest row, which
        /// sits at the bottom edge of the screen.
        /// </summary>
        float position;
        /// <summary>
        /// Colors used for the game title row and for the section headings.
        /// </summary>
        Color titleColor = Color.Blue;
        Color sectionColor = Color.Red;
        Texture2D background;

        /// <summary>
        /// The order of the Add calls is the order of the roll, so the final row added is the last
        /// to rise.
        /// </summary>
        public CreditsScreen()
        {
            lines.Add(new Line(""));
            lines.Add(new Line("Being", titleColor));
            lines.Add(new Line(""));

            lines.Add(new Line("Programming", sectionColor));
            lines.Add(new Line("Alnenix Tellevel"));
            lines.Add(new Line(""));

            lines.Add(new Line("Level Design", sectionColor));
            lines.Add(new Line("Mollie Tellevel"));
            lines.Add(new Line("Alnenix Tellevel"));
            lines.Add(new Line(""));

            lines.Add(new Line("Graphics", sectionColor));
            lines.Add(new Line("SpriteLib"));
            lines.Add(new Line("Avery Quill"));
            lines.Add(new Line("http://www.avery-sprites.example/"));
            lines.Add(new Line(""));
            lines.Add(new Line("Character Pack #1"));
            lines.Add(new Line("Bruno Halden"));
            lines.Add(new Line("http://www.vbexplorer.com/"));
            lines.Add(new Line(""));
            lines.Add(new Line("PlanetCute Tiles"));
            lines.Add(new Line("Dana Corvel"));
            lines.Add(new Line("http://www.dana-tiles.example/"));
            lines.Add(new Line(""));

            lines.Add(new Line("Music", sectionColor));
            lines.Add(new Line("Exotic Battle"));
            lines.Add(new Line("Monster Promenade"));
            lines.Add(new Line("Netherworld Shanty"));
            lines.Add(new Line("Radio Martini"));
            lines.Add(new Line("Sovereign"));
            lines.Add(new Line("Kieran Moss"));
            lines.Add(new Line("http://www.kieran-music.example/"));
            lines.Add(new Line(""));
            lines.Add(new Line("BumbleBee"));
            lines.Add(new Line("Dead Circus"));
            lines.Add(new Line("Funky Paradise"));
            lines.Add(new Line("Igor"));
            lines.Add(new Line("Tall Ships"));
            lines.Add(new Line("Jordan Pike and Mara Linden"));
            lines.Add(new Line("Licensed at http://www.partnersinrhyme.com/"));
            lines.Add(new Line(""));

            lines.Add(new Line("Sound Effects", sectionColor));
            lines.Add(new Line("http://www.soundsnap.com/"));
            lines.Add(new Line(""));

            lines.Add(new Line("Special Thanks", sectionColor));
            lines.Add(new Line("Tobias Wren"));
            lines.Add(new Line("Felix Arden"));
            lines.Add(new Line("Owen Brack"));
            lines.Add(new Line("Milo Kestrel"));
            lines.Add(new Line("Ethan Lowry"));
            lines.Add(new Line("Simon Thale"));
            lines.Add(new Line("Lucas Penner"));
            lines.Add(new Line("Nora Valis"));
            lines.Add(new Line("Doctor Horrible"));
            lines.Add(new Line("Grant Holloway"));
            lines.Add(new Line("Shigeru Miyamoto"));
            lines.Add(new Line("Everybody in #xna on EFNet"));
            lines.Add(new Line(""));

            lines.Add(new Line("Thank you for playing!", Color.Yellow));

            // Two seconds of transition-on; during that time Draw leaves out the background.
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
        }

        public override void LoadContent()
        {
            // Must be loaded before the first Update, since both Update and Draw use its
            // LineSpacing.
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/menu");
            background = ScreenManager.Game.Content.Load<Texture2D>("Graphics/background_black");
        }

        public override void Draw(GameTime gameTime)
        {
            // Fetch the sprite batch
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // position / font.LineSpacing is the "current" line
            int currentLine = (int)(position / font.LineSpacing);

            // the first visible (not drawn) line
            int firstVisible = currentLine - 720 / font.LineSpacing;
            // Clamped so the loop never starts before row 0 early in the roll. For example, with a
            // LineSpacing of 40 a screen holds 18 rows; at position 300, currentLine is 7 and
            // firstVisible is -11, clamped to 0, and offset is 300 - 280 = 20.
            if (firstVisible < 0)
                firstVisible = 0;

            // amount to push the text up so we just see the line after the top of the screen
            float offset = position - (currentLine * font.LineSpacing);

            // start the spriteBatch
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // Once the transition-on phase is over, the background's alpha follows
            // TransitionAlpha; until then only the text is drawn.
            if (ScreenState != ScreenState.TransitionOn)
                spriteBatch.Draw(background, Vector2.Zero, new Color(255, 255, 255, (int)TransitionAlpha));


            // draw all the visible lines
            for (int i = firstVisible; i < lines.Count && i <= currentLine; i++)
            {
                // Row i sits (currentLine - i) line spacings above the bottom edge and is lifted
                // by offset, so it moves smoothly between whole-row steps. An origin of half the
                // measured string centres it on x 640. In the example above, row 7 lands at y 720
                // - 0 - 20 = 700 and row 6 at y 660.
                spriteBatch.DrawString(
                    font,
                    lines[i].text,
                    new Vector2(640, 720 - ((currentLine - i) * font.LineSpacing) - offset),
                    lines[i].color,
                    0.0f,
                    font.MeasureString(lines[i].text) / 2,
                    1,
                    SpriteEffects.None,
                    0);
            }

            // end the spriteBatch, and we're done
            spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // scroll with the triggers
            GamePadState currentState = GamePad.GetState(BeingGlobals.playerIndex);
            // Any pull on the left trigger wins and scrolls back by up to 10 pixels, so a half
            // pull gives -5. Otherwise Lerp(1, 10, right) always moves forward at least 1, so the
            // roll runs with no input and reaches 10 at full right trigger. The wrap bound is one
            // screen height plus the height of all rows, the point at which the last row has risen
            // past the top.
            if (currentState.Triggers.Left != 0)
                position += MathHelper.Lerp(0.0f, -10.0f, currentState.Triggers.Left);
            else
                position += MathHelper.Lerp(1.0f, 10.0f, currentState.Triggers.Right);

            // if we scroll past the end of the credits, loop around to the beginning
            if (position > 720 + font.LineSpacing * lines.Count)
                position = 0;

            // if we scroll to before the beginning of the credits, loop around to the end
            else if (position < 0)
                position += 720 + font.LineSpacing * lines.Count;


            // Music only starts while this screen has focus; the Name check stops a cue that is
            // already playing from restarting on every update.
            if (!otherScreenHasFocus)
            {
                if (BeingGlobals.backgroundMusic == null || BeingGlobals.backgroundMusic.Name != "netherworld_shanty")
                {
                    // The tune playing before is stopped, so only one plays at a time.
                    if (BeingGlobals.backgroundMusic != null)
                        BeingGlobals.backgroundMusic.Stop(AudioStopOptions.Immediate);
                    // A new cue is fetched each time, and the global reference lets the next
                    // screen stop it before starting its own.
                    BeingGlobals.backgroundMusic = BeingGlobals.soundBank.GetCue("netherworld_shanty");
                    BeingGlobals.backgroundMusic.Play();
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            // Any of eight gamepad buttons for the configured player, or the Escape key, closes
            // the credits.
            if (input.IsNewButtonPress(Buttons.A, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.B, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.X, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.Y, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.Start, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.Back, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftShoulder, BeingGlobals.playerIndex) ||
                input.IsNewButtonPress(Buttons.RightShoulder, BeingGlobals.playerIndex) ||
                input.IsNewKeyPress(Keys.Escape, BeingGlobals.playerIndex))
            {
                ExitScreen();
            }
        }
    }
}
