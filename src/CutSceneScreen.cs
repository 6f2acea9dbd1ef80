/*
 * Runs a level as a self-playing cut scene on a loop. The level is loaded with the screen and
 * updated every tick. Each time a 12-second countdown runs out, the level is loaded again from
 * scratch and the countdown restarts. Drawing wraps the level's draw in Begin/End on the screen
 * manager's shared sprite batch.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
#endregion


namespace OctogenarianVIP
{
    class CutSceneScreen : GameScreen
    {
        #region Fields
        ContentManager content;

        Level cutSceneLevel;
        SpriteFont gameFont;

        float pauseAlpha;

        TimeSpan timeToPlay = new TimeSpan(0, 0, 12);
        TimeSpan TIME_TO_PLAY_DEFAULT = new TimeSpan(0, 0, 12);
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CutSceneScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }


        /// <summary>
        /// Loads the font and the cut scene level for this screen, using a
        /// ContentManager created for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created once and reused if LoadContent runs again;
            // UnloadContent releases everything loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Fonts\gamefont");
            cutSceneLevel = ((OctogenarianVIPGame)ScreenManager.Game).LoadLevel("level_00", true);
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Forwards false instead of the incoming coveredByOtherScreen value to the base
            // update.
            base.Update(gameTime, otherScreenHasFocus, false);
            if (cutSceneLevel != null)
                cutSceneLevel.Update(gameTime);
            // Subtracts this tick's elapsed time and tests the result in one step; at 60 ticks a
            // second the 12 seconds last about 720 ticks before the reload.
            if ((this.timeToPlay = this.timeToPlay.Subtract(gameTime.ElapsedGameTime)).TotalMilliseconds <= 0)
            {
                this.cutSceneLevel = ((OctogenarianVIPGame)ScreenManager.Game).LoadLevel("level_00");
                // This reload uses the one-argument LoadLevel, so the cut-scene flag is set here;
                // Player.Update skips reading input while it is set.
                this.cutSceneLevel.IsCutScene = true;
                this.timeToPlay = this.TIME_TO_PLAY_DEFAULT;

            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            cutSceneLevel.Draw(gameTime);
            spriteBatch.End();
        }
        #endregion
    }
}
