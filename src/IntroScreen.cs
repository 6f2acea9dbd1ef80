using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace OctogenarianVIP
{
    /// <summary>
    /// The title screen: the game's title and a prompt over the background, with the menu song
    /// playing. Select goes on to the cut scene and the main menu.
    /// </summary>
    class IntroScreen : BackgroundScreen
    {
        private const string title = "Octogenarian VIP";
        private const string prompt = "Press A or Enter to start";

        SpriteFont titleFont;

        public override void LoadContent()
        {
            base.LoadContent();
            titleFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\leveltitle");

            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(((OctogenarianVIPGame)ScreenManager.Game).menuMusic);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                LoadingScreen.Load(ScreenManager, false, null, new CutSceneScreen(), new MainMenuScreen());
        }

        /// <summary>
        /// Draws the background, then the title in the upper third and the prompt in the lower
        /// third, both fading with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont promptFont = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 titlePosition = (viewportSize - titleFont.MeasureString(title)) / 2f;
            titlePosition.Y = viewport.Height / 3f;
            Vector2 promptPosition = (viewportSize - promptFont.MeasureString(prompt)) / 2f;
            promptPosition.Y = viewport.Height * 2 / 3f;

            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.DrawString(titleFont, title, titlePosition, color);
            spriteBatch.DrawString(promptFont, prompt, promptPosition, color);
            spriteBatch.End();
        }
    }
}
