using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    /// <summary>
    /// A popup with the goal of the game and its controls; cancel returns to the screen under it.
    /// </summary>
    class InstructionsScreen : GameScreen
    {
        private const string instructions =
            "How to play\n" +
            "\n" +
            "Lead granny to her dentures with at least one player alive.\n" +
            "\n" +
            "Left stick: walk\n" +
            "A, Space or Shift: jump\n" +
            "Right trigger, K or Z: attack\n" +
            "Left trigger or B: regroup\n" +
            "X: granny follows you, or stops\n" +
            "Back or C: show or hide the HUD\n" +
            "Start or Escape: pause\n" +
            "\n" +
            "Press B or Escape to go back";

        public InstructionsScreen()
        {
            // A popup, so the menu under it stays drawn, darkened, behind the text.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                ExitScreen();
        }

        /// <summary>
        /// Darkens the screens beneath and draws the text centred over them.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 4 / 5);

            Vector2 textPosition = (viewportSize - font.MeasureString(instructions)) / 2f;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, instructions, textPosition, Color.White * TransitionAlpha);
            spriteBatch.End();
        }
    }
}
