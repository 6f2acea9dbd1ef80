#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// Plays the game's current level. A won level moves on to the next one or to the ending, a
    /// lost level is played again, and in trial mode the levels past the trial are not played.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        OctogenarianVIPGame game;
        Level level;

        /// <summary>
        /// How far the level is darkened while the pause menu covers it, from 0 to 1.
        /// </summary>
        float pauseAlpha;

        /// <summary>
        /// Set once the next screens have been loaded, so the level's end is acted on only once.
        /// </summary>
        bool leaving;

        internal Level Level { get { return level; } }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the game's current level, unless the trial ends before it.
        /// </summary>
        public override void LoadContent()
        {
            game = (OctogenarianVIPGame)ScreenManager.Game;

            if (!game.isEndOfTrial())
                level = game.LoadNewLevel();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Runs the level while this screen has the focus and loads the screens that follow once
        /// the level has finished.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // False keeps the level drawn under the pause menu, which pauseAlpha darkens instead.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            if (leaving)
                return;

            if (level == null)
            {
                // The trial is over: back to the menu, with a message offering the full game.
                MessageBoxScreen trialOverMessageBox = new MessageBoxScreen(
                    "That was the last level of the trial.\nBuy the full game to keep playing?");
                trialOverMessageBox.Accepted += TrialOverMessageBoxAccepted;

                LoadingScreen.Load(ScreenManager, false, null, new CutSceneScreen(), new MainMenuScreen(),
                    trialOverMessageBox);
                leaving = true;
                return;
            }

            if (IsActive)
                level.Update(gameTime);

            if (level.LevelFinished)
            {
                // LevelCompleted moves the game on to the next level and is true once the last
                // one is won. A lost level leaves the index where it is, so the new screen plays
                // the same level again.
                if (level.WinningDuh && game.LevelCompleted())
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new EndGameScreen());
                else
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen());
                leaving = true;
            }
        }

        /// <summary>
        /// Opens the marketplace for the first gamer signed in to Live, when there is one.
        /// </summary>
        void TrialOverMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamer gamer = game.getFirstSignedInGamer();

            if (gamer != null)
            {
                try
                {
                    Guide.ShowMarketplace(gamer.PlayerIndex);
                }
                catch (GamerServicesNotAvailableException)
                {
                    // Without gamer services there is no marketplace to show.
                }
            }
        }

        /// <summary>
        /// Pauses the game when the controlling player asks for it, unless the screens that follow
        /// are already being loaded.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (!leaving && input.IsPauseGame(ControllingPlayer))
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Draws the level, darkened while it fades in or out or a menu covers it.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (level == null)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            level.Draw(gameTime);
            spriteBatch.End();

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        #endregion
    }
}
