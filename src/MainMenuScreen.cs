using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace OctogenarianVIP
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen() : base("Octogenarian VIP")
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry instructionsGameMenuEntry = new MenuEntry("How to play");
            MenuEntry creditsGameMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");


            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            instructionsGameMenuEntry.Selected += InstructionsMenuEntrySelected;
            creditsGameMenuEntry.Selected += CreditsMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;
            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            // Only offer purchase option during the trial
            if (Guide.IsTrialMode)
            {
                // This entry is added only in trial mode, so it sits between "Play Game" and "How
                // to play" and shifts the later entries down by one.
                MenuEntry purchaseGameMenuEntry = new MenuEntry("Buy the Game for a Box of Rocks");
                purchaseGameMenuEntry.Selected += PurchaseGameSelected;
                MenuEntries.Add(purchaseGameMenuEntry);
            }
            // The order of these adds sets the on-screen order of the menu.
            MenuEntries.Add(instructionsGameMenuEntry);
            MenuEntries.Add(creditsGameMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PlayerEntryScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Purchase Game menu entry is selected.
        /// </summary>
        void PurchaseGameSelected(object sender, PlayerIndexEventArgs e)
        {
            // First determine if we are in trial mode.
            if (Guide.IsTrialMode)
            {
                string title = "Purchase the Game for a Box of Rocks";
                string message = "You are currently playing the game in trial mode, which is fine...if you hate having fun.  Formerly, you could purchase the game for a box of rocks, but there are policies against those sorts of things.  You'd like to purchase the game anyways, amiright?";
                string[] buttons = new string[] { "You had me at 'box of rocks'!", "Um..." };
                int focusButton = 0;
                MessageBoxIcon icon = MessageBoxIcon.None;

                // Define a callback on the end of the Guide.BeginShowMessageBox, which 
                // will either show the marketplace or do nothing depending on the selected option.
                AsyncCallback callback =
                    delegate(IAsyncResult result)
                    {
                        // Exceptions from ending the message box or opening the marketplace are
                        // swallowed, so a failure here leaves the menu as it was.
                        try
                        {
                            // The answer is null when the box is dismissed without a button, and
                            // it is 0 or 1 for the two buttons.
                            int? answer = Guide.EndShowMessageBox(result);


                            // Show market place unless the user chose the second button
                            if (answer != 1 || !answer.HasValue)
                            {
                                while (Guide.IsVisible) ;
                                // The marketplace opens only when the gamer at this index is
                                // signed in to Live, and any other case silently does nothing.
                                if (Gamer.SignedInGamers[e.PlayerIndex].IsSignedInToLive)
                                    Guide.ShowMarketplace(e.PlayerIndex);

                            }
                            else
                            {
                                //player cancelled, do nothing
                            }
                        }
                        catch (Exception)
                        {
                        }
                    };
                // This call returns at once; the callback runs later when the player answers, not
                // on this call's stack.
                Guide.BeginShowMessageBox(title, message, buttons, focusButton, icon, callback, null);
            }
            else
            {
                string title = "Huh?";
                string message = "What are you doing? You already bought this game.  I wasn't joking about the box of rocks thing. There really are policies against that. Now go play the game!";
                string[] buttons = new string[] { "Hm..." };

                // EndShowMessageBox must still be called to complete the asynchronous call, even
                // though the single button's result is ignored.
                Guide.BeginShowMessageBox(title, message, buttons, 0, MessageBoxIcon.None, result =>
                {
                    Guide.EndShowMessageBox(result);
                }, null);
            }
        }
        void InstructionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InstructionsScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// Event handler for when the WatchEnding menu entry is selected.
        /// </summary>
        void WatchEndingEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new EndGameScreen(), e.PlayerIndex);
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Credits go through the loading screen with the first flag true, while the other
            // entries push their screen directly on top of the menu.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new CreditsScreen());
        }


        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Exit is confirmed with a message box, so the game closes only from the Accepted
            // handler.
            const string message = "Are you sure you want to quit?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // This ends the whole game, not just the menu screen.
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
