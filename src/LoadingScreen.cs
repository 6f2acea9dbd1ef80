#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// Moves between screens: every screen on the stack exits, and once they are all gone the
    /// loading screen removes itself and adds the new screens. A slow load shows "Loading..."
    /// while the others go, and loads only after that message has been drawn.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;
        bool loadingMessageDrawn;

        GameScreen[] screensToLoad;
        #endregion

        #region Initialization

        /// <summary>
        /// Private: loading screens are made by Load.
        /// </summary>
        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Tells every screen to exit and adds a loading screen that will add the given screens,
        /// in order, for the controlling player once the others are gone.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Once this screen is fully on and the only one left, it removes itself and adds the
        /// screens to load.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
                otherScreensAreGone = true;

            if (otherScreensAreGone && (!loadingIsSlow || loadingMessageDrawn))
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                    ScreenManager.AddScreen(screen, ControllingPlayer);

                // The load may have taken long; this keeps the game from catching up on the
                // frames it missed.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws "Loading..." for a slow load, and notes when it has been drawn with the other
        /// screens gone, so that it is on screen during the load.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                const string message = "Loading...";

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textPosition = (viewportSize - font.MeasureString(message)) / 2;

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, Color.White * TransitionAlpha);
                spriteBatch.End();

                if (otherScreensAreGone)
                    loadingMessageDrawn = true;
            }
        }
        #endregion
    }
}
