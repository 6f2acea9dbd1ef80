/*
 * Draws a fixed title and credits text centred on the viewport, both fading with the screen's
 * half-second transition. Select or cancel goes through LoadingScreen.Load, which tells every
 * screen on the stack to exit and then adds the cut scene and the main menu, in that order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    /// <summary>
    /// Shows the game's title and its songs; select or cancel returns to the cut scene and the
    /// main menu.
    /// </summary>
    class CreditsScreen : GameScreen
    {
        private const string title = "Octogenarian VIP";
        private const string credits =
            "Music\n" +
            "blackbox\n" +
            "todaythentomorrow\n" +
            "thewire\n" +
            "oldschool\n" +
            "\n" +
            "Press A or B to return to the menu";

        SpriteFont titleFont;

        public CreditsScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            titleFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\leveltitle");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // The load is not slow, so no "Loading..." is shown. A null controlling player
                // lets any player drive the new screens.
                LoadingScreen.Load(ScreenManager, false, null, new CutSceneScreen(), new MainMenuScreen());
            }
        }

        /// <summary>
        /// Draws the title in the upper third and the credits centred below it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 titlePosition = (viewportSize - titleFont.MeasureString(title)) / 2f;
            // Only X keeps its centred value. For a 720-pixel-high viewport the title sits at Y
            // 120.
            titlePosition.Y = viewport.Height / 6f;
            Vector2 creditsPosition = (viewportSize - font.MeasureString(credits)) / 2f;
            // The credits start two title line spacings below the title's top, so they clear it
            // whatever the font size.
            creditsPosition.Y = titlePosition.Y + 2 * titleFont.LineSpacing;

            // Scaling by TransitionAlpha makes both strings fade in and out with the screen.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.DrawString(titleFont, title, titlePosition, color);
            spriteBatch.DrawString(font, credits, creditsPosition, color);
            spriteBatch.End();
        }
    }
}
