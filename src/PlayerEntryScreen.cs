/*
 * Lets up to four controllers join. Each slot shows connect, press, or ready, depending on that
 * pad's connection and its select and cancel presses. HandleInput keeps readyUped, readyStatuses
 * and readyPlayers in step for each slot. A Start press from a ready player stores the ready list
 * on the game and loads gameplay, but only if every ready player has a signed-in gamer. Update
 * lays the slots out as four equal columns of the title-safe area. Draw renders the title and the
 * four statuses. Cancel from a player who isn't ready leaves the screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OctogenarianVIP
{
    class PlayerEntryScreen : GameScreen
    {
        private const string INPUT_CONNECT = @"Connect controller!";
        private const string INPUT_PRESS_KEY = @"Press A!";
        private const string INPUT_READY = @"Ready!";
        private const string INPUT_START = @"Press start when all players are ready!";

        Vector2 inputStartPosition = Vector2.Zero;
        /// <summary>
        /// One entry per slot, and slot i stands for PlayerIndex i.
        /// </summary>
        Vector2[] textPositions;
        string[] readyStatuses;

        /// <summary>
        /// readyUped[i] is true exactly when PlayerIndex i is in readyPlayers. Add happens only on
        /// a false-to-true change, and every change back removes it, so no index is listed twice.
        /// </summary>
        bool[] readyUped;
        int baseTextX = 20;
        int spacing = 40;
        int baseTextY = 200;

        SpriteFont connectFont;
        SpriteFont titleFont;

        private List<PlayerIndex> readyPlayers;

        public PlayerEntryScreen()
        {
            readyPlayers = new List<PlayerIndex>();
            textPositions = new Vector2[4];
            readyStatuses = new string[4];
            readyUped = new bool[4];
            for(int i = 0; i < textPositions.Length; i++)
            {
                // Update replaces these every frame with column-centred positions.
                textPositions[i] = new Vector2(baseTextX + spacing, baseTextY); 
                readyUped[i] = false;
                readyStatuses[i] = INPUT_CONNECT;
            }
        }

        public override void LoadContent()
        {
            connectFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\playersignin");
            titleFont = ScreenManager.Game.Content.Load<SpriteFont>(@"Fonts\entrytitle");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            Rectangle titleSafeArea = ScreenManager.Game.GraphicsDevice.Viewport.TitleSafeArea;
            // Every slot is centred by the width of the connect message, not by its current text,
            // so a slot's left edge stays fixed when its status changes.
            Vector2 textSize = connectFont.MeasureString(INPUT_CONNECT);
            float fourth = titleSafeArea.Width / 4f;

            for (int i = 0; i < textPositions.Length; i++)
            {
                // Example: with a safe area Left of 64 and Width of 1152, fourth is 288. With a
                // text width of 200, slot 2 starts at 64 + 44 + 576 = 684.
                textPositions[i] = new Vector2(titleSafeArea.Left + ((fourth - textSize.X) / 2) +
                    fourth * i, baseTextY);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            GamePadState[] gpStates = input.CurrentGamePadStates;
            bool allReady = false;
            // Set when a ready player cancels this pass. The same cancel press is then checked
            // again below and would otherwise also exit the screen.
            bool readyUping = false;
            for (int i = 0; i < gpStates.Length; i++)
            {
                GamePadState gp = gpStates[i];
                PlayerIndex index = (PlayerIndex)i;
                PlayerIndex disposable;
                if (!gp.IsConnected)
                {
                    readyUped[i] = false;
                    readyStatuses[i] = INPUT_CONNECT;
                    // Remove does nothing when the index isn't listed, so repeating it each frame
                    // for a disconnected pad is harmless.
                    readyPlayers.Remove(index);
                }
                else if (readyUped[i])
                {
                    
                    if (input.IsMenuCancel(index, out disposable))
                    {
                        readyUped[i] = false;
                        readyStatuses[i] = INPUT_PRESS_KEY;
                        readyPlayers.Remove(index);
                        readyUping = true;
                    }

                }
                else if (input.IsMenuSelect(index, out disposable))
                {
                    readyUped[i] = true;
                    readyStatuses[i] = INPUT_READY;
                    readyPlayers.Add(index);

                }
                else
                {
                    // A connected pad that isn't ready and didn't press select is set back to the
                    // press prompt every frame.
                    readyUped[i] = false;
                    readyStatuses[i] = INPUT_PRESS_KEY;
                    readyPlayers.Remove(index);
                }

                // Only a ready player's Start press counts toward starting the game.
                if (readyUped[i])
                {
                    if (input.IsNewButtonPress(Buttons.Start, index, out disposable))
                    {
                        allReady = true;
                    }
                }
                else
                {
                    // Cancel from a connected player who isn't ready exits, unless it was the
                    // press that just cancelled readiness.
                    if (input.IsMenuCancel(index, out disposable))
                    {
                        if (!readyUping)
                        {
                            this.ExitScreen();
                        }
                    }
                }
            }
            // Once Start was pressed by a ready player, readyPlayers can't be empty. The count
            // test still guards the transfer.
            if (allReady && readyPlayers.Count > 0)
            {
                OctogenarianVIPGame game = (OctogenarianVIPGame)ScreenManager.Game;
                // The game gets this same list object, not a copy.
                game.PlayerIndexList = readyPlayers;
                bool hasXBoxLive = true;
                SignedInGamer instanceOfSignedInGamer;
                foreach(PlayerIndex player in readyPlayers) 
                {   instanceOfSignedInGamer = null;
                    try
                    {
                        // A null entry marks the player as having no signed-in profile, which
                        // blocks the start below.
                        instanceOfSignedInGamer = Gamer.SignedInGamers[player];
                        if (instanceOfSignedInGamer == null)
                        {
                            hasXBoxLive = false;
                            // ShowSignIn asks for up to four panes without requiring online
                            // profiles. The visibility check avoids opening the guide while it is
                            // already shown.
                            if (!Guide.IsVisible)
                            {
                                Guide.ShowSignIn(4, false);
                                instanceOfSignedInGamer = Gamer.SignedInGamers[player];
                            }
                        }
                    }
                    catch (Exception) { 
                    }
                    
                }
                // If any player lacked a profile, nothing loads. Start has to be pressed again
                // after signing in.
                if (hasXBoxLive)
                {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayScreen());
                }
            }
            base.HandleInput(input);
        }

        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            

            // Measure title and subtitle.
            Vector2 titleSize = titleFont.MeasureString(INPUT_START);
            // The title is centred horizontally, then fixed 50 pixels from the top.
            Vector2 titlePosition = (viewportSize - titleSize) / 2f;
            titlePosition.Y = 50;
            Vector2 subTitleSize = connectFont.MeasureString(INPUT_CONNECT);

            spriteBatch.Begin();
            spriteBatch.DrawString(titleFont, INPUT_START, titlePosition, Color.Red);

            for (int i = 0; i < textPositions.Length; i++)
            {
                spriteBatch.DrawString(connectFont, readyStatuses[i], textPositions[i], Color.Red, 0.0f,
                    Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
