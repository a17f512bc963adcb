/*
 * Two xUnit tests run the game through GameDriver.Play with iterator scripts, checking the
 * driver's top screen between yields. One reads back a 1280x720 frame to find bright text at the
 * centre and expects Enter to open the main menu; the other expects Escape to end the game before
 * its script finishes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Being.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartScreenShowsPressStartAndEnterOpensTheMainMenu()
        {
            // One Color per pixel of the 1280x720 back buffer that the later asserts require.
            Color[] pixels = new Color[1280 * 720];
            GameDriver.Play(d => Script(d, pixels));

            IEnumerable<int> Script(GameDriver d, Color[] backBuffer)
            {
                yield return 10;
                Assert.IsType<StartScreen>(d.Top);
                d.BeingGame.GraphicsDevice.GetBackBufferData(backBuffer);
                // White text in the middle of a black screen.
                int white = 0;
                // Scans a 240x40 band around the centre; pixel (640,360) sits at index
                // 360*1280+640.
                for (int y = 340; y < 380; y++)
                    for (int x = 520; x < 760; x++)
                        if (backBuffer[y * 1280 + x].R > 200) white++;
                Assert.True(white > 100, "no text drawn at the centre");
                Assert.Equal(1280, d.BeingGame.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, d.BeingGame.GraphicsDevice.PresentationParameters.BackBufferHeight);

                foreach (int f in d.Press(GameDriver.Enter)) yield return f;
                Assert.IsType<MainMenuScreen>(d.Top);
            }
        }

        [Fact]
        public void EscapeOnTheStartScreenEndsTheGame()
        {
            GameDriver driver = GameDriver.Play(d => Script(d));
            // The game ended by itself, not when the script ran out.
            Assert.False(driver.ScriptDone);

            IEnumerable<int> Script(GameDriver d)
            {
                yield return 10;
                foreach (int f in d.Press(GameDriver.Escape)) yield return f;
                // Keeps the script from ending first, so ScriptDone stays false only if Escape
                // closes the game.
                yield return 600;
            }
        }
    }
}
