/*
 * Shows a winning title, a self-destruct message and a ten-second countdown, stacked near the
 * middle of the screen. Once the countdown reaches zero, the background and text colors change
 * randomly every frame, and a cancel press exits to a loading screen for the credits. Update
 * lowers the remaining time each frame and clamps it at zero. HandleInput acts only when it is
 * zero, and Draw takes both the layout and the countdown's pulsing size from that same value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OctogenarianVIP
{
    /// <summary>
    ///  Shows a screen for game over and the end credits. Runs a timer prior to blowing up the 
    ///  game.
    /// </summary>
    class EndGameScreen : GameScreen
    {
        private const string winningTitle = "WINNING! DUH!";
        private const string sdMessage = "This game will self-destruct in: ";
        Vector2 titlePosition = Vector2.Zero;
        Texture2D background;
        SpriteFont winningFont;

        /// <summary>
        /// Gives the random colors for the flashing that follows the countdown.
        /// </summary>
        Random rando = new Random();
        
        /// <summary>
        /// Starts at ten seconds. Update brings it to exactly zero and keeps it there.
        /// </summary>
        TimeSpan timeUntilDestruction = new TimeSpan(0, 0, 10);

        
        public EndGameScreen() 
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
            winningFont = this.ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\winningtitle"); 
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (timeUntilDestruction.TotalMilliseconds > 0)
            {
                // Runs only while time remains, so an expired countdown is never pushed further
                // below zero.
                timeUntilDestruction = timeUntilDestruction.Subtract(gameTime.ElapsedGameTime);

                // Negative time means that all people are dead!
                if(timeUntilDestruction.TotalMilliseconds < 0) 
                {
                   // Clamping matters for Draw. At -0.3 s, Milliseconds would be -300 and the
                   // scale 1 + 2 * -300 / 1000 = 0.4, and the flash and input checks also expect
                   // zero.
                   timeUntilDestruction = new TimeSpan(0);
                    // Self destruct!
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Cancel is ignored until the countdown is over, so the sequence can't be skipped.
            if(timeUntilDestruction.TotalMilliseconds <= 0)
            {                
                PlayerIndex playerIndex;

                if (input.IsMenuCancel(null, out playerIndex))
                {
                    ExitScreen();
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new CreditsScreen());
                }
            }
        }

        /// <summary>
        /// Draws the end screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
           
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            
            // Measure title and subtitle.
            Vector2 titleSize = winningFont.MeasureString(winningTitle);
            Vector2 titlePosition = (viewportSize - titleSize) / 2f;

            // Lifts the title two line spacings above centre. The message then sits one line below
            // the title and the countdown one line below that.
            titlePosition.Y = titlePosition.Y - (2 * winningFont.LineSpacing);

            Vector2 sdMessagePosition = (viewportSize - winningFont.MeasureString(sdMessage)) / 2f;

            sdMessagePosition.Y = titlePosition.Y + winningFont.LineSpacing;

            string countdown = ((int)timeUntilDestruction.TotalSeconds).ToString();
            // Milliseconds is the part of the current second that is left, from 0 to 999, so the
            // digit shrinks from nearly 3x to 1x during each second. With 9.75 s left, the text is
            // "9" and the scale is 1 + 2 * 750 / 1000 = 2.5.
            float scale = 1f + 2 * timeUntilDestruction.Milliseconds / 1000f;
            // Scaling the measured size keeps the enlarged digit centred, because DrawString
            // scales from its top-left origin (Vector2.Zero).
            Vector2 countdownPosition = (viewportSize - (winningFont.MeasureString(countdown) * scale)) / 2f;
            countdownPosition.Y = sdMessagePosition.Y + winningFont.LineSpacing;

            spriteBatch.Begin();

            Color c_bg = Color.Black;
            Color c_txt = Color.White;

            if(timeUntilDestruction.TotalMilliseconds <= 0) // We need to flash!
            {
                // Random.Next excludes its upper bound, so each channel falls in 0 to 254.
                c_bg = new Color(rando.Next(0, 255), rando.Next(0, 255), rando.Next(0, 255));
                c_txt = new Color(rando.Next(0, 255), rando.Next(0, 255), rando.Next(0, 255));
            }

            // Clears the whole render target in the chosen color before the text is drawn over it.
            device.Clear(c_bg);
            spriteBatch.DrawString(winningFont, winningTitle, titlePosition, c_txt);
            spriteBatch.DrawString(winningFont, sdMessage, sdMessagePosition, c_txt);
            spriteBatch.DrawString(winningFont, countdown, countdownPosition, c_txt, 0,
                Vector2.Zero, scale, SpriteEffects.None, 0);
            
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
