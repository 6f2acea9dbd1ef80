using Microsoft.Xna.Framework;

namespace OctogenarianVIP
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() : base("Paused")
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            // Menu entries appear in the order they are added below.
            MenuEntry WTFIsGoingOnMenuEntry = new MenuEntry("What is going on?!?!?!");
            MenuEntry restartGameMenuEntry = new MenuEntry("Restart Level");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            WTFIsGoingOnMenuEntry.Selected += WTFIsGoingOnSelected;
            restartGameMenuEntry.Selected += RestartLevelMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(WTFIsGoingOnMenuEntry);
            MenuEntries.Add(restartGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Event handler for when the WTFIsGoingOn menu entry is selected.
        /// </summary>
        void WTFIsGoingOnSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new InstructionsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Restart Level menu entry is selected.
        /// </summary>
        void RestartLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to restart this level?";

            MessageBoxScreen confirmRestartMessageBox = new MessageBoxScreen(message);

            confirmRestartMessageBox.Accepted += ConfirmRestartMessageBoxAccepted;

            // The confirmation box goes to the player who owns the pause menu, not necessarily the
            // one who pressed the entry.
            ScreenManager.AddScreen(confirmRestartMessageBox, ControllingPlayer);
        }

        void ConfirmRestartMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Reloading GameplayScreen restarts the level; the false flag means the loading screen
            // does not show as slow.
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameplayScreen());
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // With a null player, any controller can use the screens that follow; CutSceneScreen
            // and MainMenuScreen are passed together in one load.
            LoadingScreen.Load(ScreenManager, false, null,new CutSceneScreen(), new MainMenuScreen());
        }
        #endregion
    }
}
