/*
 * Checks the screen manager's rules on screens added by hand: which main menu entries appear in
 * and out of trial mode, how the selection moves and wraps and which player runs an entry, how
 * message boxes answer, how the loading screen waits for other screens to leave, how player entry
 * gathers ready pads, and how popups and full screens share focus. Each test calls Reset first,
 * sends built input states to a chosen screen's HandleInput, then runs fixture frames so
 * transitions finish before the screen list is checked.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using OctogenarianVIP;
using Xunit;
using static OctogenarianVIP.Tests.InputStates;

namespace OctogenarianVIP.Tests
{
    [Collection("Game")]
    public class ScreenSystemTests
    {
        private readonly GameFixture fixture;

        public ScreenSystemTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The menu gets no controlling player, so the tests can drive it from different pads.
        /// </summary>
        MainMenuScreen AddMainMenu()
        {
            MainMenuScreen menu = new MainMenuScreen();
            fixture.Screens.AddScreen(menu, null);
            return menu;
        }

        [Fact]
        public void MainMenuOffersThePurchaseEntryOnlyInTrialMode()
        {
            fixture.Reset();
            // Five entries in trial mode; the selection indices in the next test count from Play
            // Game at 0.
            Assert.Equal(new[] { "Play Game", "Buy the Game for a Box of Rocks", "How to play", "Credits", "Exit" },
                new MainMenuScreen().MenuEntries.Select(e => e.Text));
            Guide.IsTrialMode = false;
            Assert.Equal(new[] { "Play Game", "How to play", "Credits", "Exit" },
                new MainMenuScreen().MenuEntries.Select(e => e.Text));
            // Puts back the trial mode that Reset also sets.
            Guide.IsTrialMode = true;
        }

        [Fact]
        public void MainMenuMovesWrapsAndRunsTheSelectedEntryForThePlayerWhoPressed()
        {
            fixture.Reset();
            MainMenuScreen menu = AddMainMenu();

            // Up from entry 0 wraps to the last entry, 4.
            menu.HandleInput(Input(null, Keys.Up));
            Assert.Equal(4, menu.SelectedEntry);
            // Down from 4 wraps to 0, and player two's pad is enough to move the menu.
            menu.HandleInput(Press(PlayerIndex.Two, Buttons.DPadDown));
            Assert.Equal(0, menu.SelectedEntry);
            // The third pad's stick, pushed down, moves 0 to 1, and the Down key then brings the
            // selection to 2.
            menu.HandleInput(Input(new[] { new GamePadState(), new GamePadState(), Pad(new Vector2(0, -1)) }));
            menu.HandleInput(Input(null, Keys.Down));
            Assert.Equal(2, menu.SelectedEntry);

            // Entry 2, How to play, opens the instructions on top; the test removes them by hand
            // before going on.
            menu.HandleInput(Input(null, Keys.Enter));
            Assert.IsType<InstructionsScreen>(fixture.Top<GameScreen>());
            fixture.Screens.RemoveScreen(fixture.Top<GameScreen>());

            // Two Ups go from 2 to 0, Play Game, which opens player entry for the player who
            // pressed A.
            menu.HandleInput(Input(null, Keys.Up));
            menu.HandleInput(Input(null, Keys.Up));
            menu.HandleInput(Press(PlayerIndex.Three, Buttons.A));
            Assert.Equal(PlayerIndex.Three, fixture.Top<PlayerEntryScreen>().ControllingPlayer);
        }

        [Fact]
        public void CancelAndExitAskToQuitWhereBKeepsTheMenuAndAcceptEndsTheGame()
        {
            fixture.Reset();
            MainMenuScreen menu = AddMainMenu();

            // Escape asks the same quit question that Exit asks.
            menu.HandleInput(Input(null, Keys.Escape));
            MessageBoxScreen box = fixture.Top<MessageBoxScreen>();
            box.HandleInput(Press(PlayerIndex.One, Buttons.B));
            // 15 frames let the box transition off, leaving only the menu.
            fixture.Frames(15);
            Assert.Equal(new GameScreen[] { menu }, fixture.Screens.GetScreens());

            // Up from 0 wraps to Exit.
            menu.HandleInput(Input(null, Keys.Up));
            menu.HandleInput(Press(PlayerIndex.Two, Buttons.A));
            box = fixture.Top<MessageBoxScreen>();
            // The box belongs to the player who chose Exit.
            Assert.Equal(PlayerIndex.Two, box.ControllingPlayer);
            box.HandleInput(Press(PlayerIndex.Two, Buttons.A));

            // Game.Exit only marks the game to stop at its next tick; the mark is cleared so the
            // shared game goes on.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)shouldExit.GetValue(fixture.Game));
            shouldExit.SetValue(fixture.Game, false);
            // Both private fields of MonoGame's Game are set back by reflection so the fixture
            // game keeps running for later tests.
            typeof(Game).GetField("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(fixture.Game, false);
        }

        [Fact]
        public void MessageBoxAnswersForItsPlayerOrAnyAndThenExits()
        {
            fixture.Reset();
            PlayerIndex? accepted = null, cancelled = null;
            // Each box writes the answering player into the shared locals, so a later box
            // overwrites what an earlier one wrote.
            MessageBoxScreen Box(PlayerIndex? player)
            {
                MessageBoxScreen box = new MessageBoxScreen("Sure?");
                box.Accepted += (s, e) => accepted = e.PlayerIndex;
                box.Cancelled += (s, e) => cancelled = e.PlayerIndex;
                fixture.Screens.AddScreen(box, player);
                return box;
            }

            MessageBoxScreen forOne = Box(PlayerIndex.One);
            // A box owned by player one ignores player two's A.
            forOne.HandleInput(Press(PlayerIndex.Two, Buttons.A));
            Assert.Null(accepted);
            Assert.False(forOne.IsExiting);
            // Enter on the keyboard counts as player one's accept.
            forOne.HandleInput(Input(null, Keys.Enter));
            Assert.Equal(PlayerIndex.One, accepted);
            Assert.True(forOne.IsExiting);

            // A box with no owner answers to any pad; Back cancels, and accepted keeps the value
            // from the first box.
            Box(null).HandleInput(Press(PlayerIndex.Four, Buttons.Back));
            Assert.Equal(PlayerIndex.Four, cancelled);
            Assert.Equal(PlayerIndex.One, accepted);

            // 15 frames let both boxes finish going off.
            fixture.Frames(15);
            Assert.Empty(fixture.Screens.GetScreens());
        }

        /// <summary>
        /// A popup that takes longer to go off than the loading screen takes to come on.
        /// </summary>
        class SlowScreen : GameScreen
        {
            public SlowScreen()
            {
                IsPopup = true;
                // One second off is longer than the loading screen needs to come on.
                TransitionOffTime = TimeSpan.FromSeconds(1);
            }
        }

        [Fact]
        public void LoadingScreenAddsTheNewScreensOnceEveryOtherIsGone()
        {
            fixture.Reset();
            AddMainMenu();
            SlowScreen slow = new SlowScreen();
            fixture.Screens.AddScreen(slow, null);
            // 35 frames bring both screens fully on.
            fixture.Frames(35);
            MainMenuScreen menu = new MainMenuScreen();
            InstructionsScreen instructions = new InstructionsScreen();

            // The load sends every screen off; after 40 frames the menu is gone but the slow popup
            // is still leaving.
            LoadingScreen.Load(fixture.Screens, false, PlayerIndex.Two, menu, instructions);
            fixture.Frames(40);
            Assert.Same(slow, fixture.Screens.GetScreens()[0]);
            Assert.IsType<LoadingScreen>(Assert.Single(fixture.Screens.GetScreens().Skip(1)));
            // 25 more frames, 65 after the load, see the popup gone and the new screens added in
            // the order given, with player two in control.
            fixture.Frames(25);
            Assert.Equal(new GameScreen[] { menu, instructions }, fixture.Screens.GetScreens());
            Assert.Equal(PlayerIndex.Two, instructions.ControllingPlayer);
        }

        [Fact]
        public void PlayerEntryReadiesUnreadiesLeavesAndStartsWithTheReadyPlayers()
        {
            fixture.Reset();
            AddMainMenu();
            PlayerEntryScreen entry = new PlayerEntryScreen();
            fixture.Screens.AddScreen(entry, PlayerIndex.One);
            GamePadState idle = Pad(Vector2.Zero);

            // Pads one and two press A to ready.
            entry.HandleInput(Input(new[] { Pad(Vector2.Zero, Buttons.A), Pad(Vector2.Zero, Buttons.A) }));
            // B un-readies a ready player without leaving the screen.
            entry.HandleInput(Input(new[] { idle, Pad(Vector2.Zero, Buttons.B) }));
            Assert.Same(entry, fixture.Top<GameScreen>());
            // Pads three and four ready while pad two stays unready.
            entry.HandleInput(Input(new[] { idle, idle, Pad(Vector2.Zero, Buttons.A), Pad(Vector2.Zero, Buttons.A) }));
            // A pad that is no longer connected loses its slot.
            entry.HandleInput(Input(new[] { idle, idle, idle }));
            // Start on pad one begins with the slots still ready: one and three, since two was
            // unreadied and four is gone.
            entry.HandleInput(Input(new[] { Pad(Vector2.Zero, Buttons.Start), idle, idle }));

            Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Three }, fixture.Game.PlayerIndexList);
            Assert.IsType<LoadingScreen>(fixture.Top<GameScreen>());
            // 40 frames let the loading screen replace everything with a gameplay screen that has
            // built its level.
            fixture.Frames(40);
            Assert.NotNull(Assert.IsType<GameplayScreen>(Assert.Single(fixture.Screens.GetScreens())).Level);

            // B on a slot that is not ready leaves the screen.
            fixture.Reset();
            MainMenuScreen menu = AddMainMenu();
            entry = new PlayerEntryScreen();
            fixture.Screens.AddScreen(entry, PlayerIndex.One);
            // Player one's B with no slot ready leaves at once, without running any frames.
            entry.HandleInput(Press(PlayerIndex.One, Buttons.B));
            Assert.Equal(new GameScreen[] { menu }, fixture.Screens.GetScreens());
        }

        [Fact]
        public void APopupTakesTheFocusWithoutCoveringAndAFullScreenCovers()
        {
            fixture.Reset();
            MainMenuScreen menu = AddMainMenu();
            // 35 frames finish the menu's transition on.
            fixture.Frames(35);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.True(menu.IsActive);

            InstructionsScreen popup = new InstructionsScreen();
            fixture.Screens.AddScreen(popup, null);
            fixture.Frames(35);
            // A popup leaves the menu Active, but only the top screen has focus.
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.False(menu.IsActive);
            Assert.True(popup.IsActive);

            popup.ExitScreen();
            // 15 frames let the popup finish going off, which hands the focus back.
            fixture.Frames(15);
            Assert.True(menu.IsActive);

            MainMenuScreen cover = AddMainMenu();
            fixture.Frames(35);
            // A full screen over the menu hides it.
            Assert.Equal(ScreenState.Hidden, menu.ScreenState);
            Assert.False(menu.IsActive);
            cover.ExitScreen();
            // 40 frames let the covering menu finish going off.
            fixture.Frames(40);
            Assert.Equal(new GameScreen[] { menu }, fixture.Screens.GetScreens());
            Assert.True(menu.IsActive);
        }
    }
}
