/*
 * Drives whole flows through the shared ScreenManager with built pad and keyboard input: intro to
 * menu, the menu entries, trial purchase prompts, playing, winning, losing, pausing and finishing
 * the game. Input goes only to the topmost screen, and Settle runs enough frames for transitions
 * and loading screens before the screen stack is checked by type. After a win or a loss is set,
 * the tests wait 181 frames, a little over 3 s at 60 frames per second, for the level to finish.
 * Guide message boxes are checked by catching what the game writes to the console.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using OctogenarianVIP;
using Xunit;
using static OctogenarianVIP.Tests.InputStates;

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// The jobs carried by the screens, run through the screens as the game joins them.
    /// </summary>
    [Collection("Game")]
    public class ScreenJobTests
    {
        private readonly GameFixture fixture;

        public ScreenJobTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Only the last screen in the manager's list, the topmost, receives the input.
        /// </summary>
        private void HandleInput(InputState input)
        {
            fixture.Screens.GetScreens().Last().HandleInput(input);
        }

        /// <summary>
        /// Moves the top menu's selection down to the entry and selects it.
        /// </summary>
        private void Choose(int entry)
        {
            // Down presses are repeated until the selection reaches the entry, so the entry must
            // be a valid index of the top menu.
            while (fixture.Top<MenuScreen>().SelectedEntry != entry)
                HandleInput(Press(PlayerIndex.One, Buttons.DPadDown));
            HandleInput(Press(PlayerIndex.One, Buttons.A));
        }

        /// <summary>
        /// Frames enough for the screens to transition and a loading screen to load.
        /// </summary>
        private void Settle()
        {
            // Most frames skip drawing to keep the wait short; the final three are drawn as well.
            fixture.Frames(32, false);
            fixture.Frames(3);
        }

        private Type[] ScreenTypes()
        {
            return fixture.Screens.GetScreens().Select(s => s.GetType()).ToArray();
        }

        private void AssertMenu()
        {
            // The main menu sits on top of the cut scene playing behind it.
            Assert.Equal(new[] { typeof(CutSceneScreen), typeof(MainMenuScreen) }, ScreenTypes());
        }

        private Level StartLevel()
        {
            // The gameplay screen builds the level at the game's current index: after Reset that
            // is level 0, Sunday Stroll.
            LoadingScreen.Load(fixture.Screens, true, PlayerIndex.One, new GameplayScreen());
            Settle();
            return fixture.Top<GameplayScreen>().Level;
        }

        /// <summary>
        /// Puts granny on the dentures, then runs the 3 s until the level finishes and the next
        /// screen has loaded.
        /// </summary>
        private void Win(Level level)
        {
            Rectangle bounds = level.granny.Bounds;
            // With 80-pixel tiles, granny's centre goes on the exit tile's centre (x * 80 + 40)
            // and her bottom on the tile's bottom (y * 80 + 80): for an exit at (47, 7), centre x
            // 3800 and bottom 640.
            level.granny.Position = new Vector2(level.exitTilePoint.X * 80 + 40 - bounds.Width / 2,
                level.exitTilePoint.Y * 80 + 80 - bounds.Height);
            fixture.Frames(1);
            Assert.True(level.WinningDuh);
            // 181 frames at 1/60 s run just past the 3 s wait.
            fixture.Frames(181, false);
            Assert.True(level.LevelFinished);
            Settle();
        }

        private static string GuideOutput(Action action)
        {
            // The old writer is put back in finally, so a failing action still leaves the console
            // as it was.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void IntroSelectLoadsTheCutSceneBehindTheMenu()
        {
            fixture.Reset();
            fixture.Screens.AddScreen(new IntroScreen(), null);
            fixture.Frames(1);

            HandleInput(Input(null, Keys.Enter));
            Settle();
            AssertMenu();

            // The cut scene reloads level_00 after 12 s and plays on behind the menu.
            fixture.Frames(12 * 60 + 1, false);
            AssertMenu();
        }

        [Fact]
        public void HowToPlayAndCreditsFromTheMainMenuReturnToIt()
        {
            fixture.Reset();
            // Loads the same pair the intro leads to, so the test starts at the menu.
            LoadingScreen.Load(fixture.Screens, false, null, new CutSceneScreen(), new MainMenuScreen());
            Settle();

            // Play Game, Buy the Game, How to play, Credits, Exit.
            Choose(2);
            // How to play opens at once on top of the menu, so no Settle is needed before this
            // check.
            Assert.IsType<InstructionsScreen>(fixture.Top<GameScreen>());
            HandleInput(Press(PlayerIndex.One, Buttons.B));
            Settle();
            AssertMenu();

            // Credits instead replaces the whole stack, hence the Settle and the single
            // CreditsScreen.
            Choose(3);
            Settle();
            Assert.Equal(new[] { typeof(CreditsScreen) }, ScreenTypes());
            HandleInput(Press(PlayerIndex.One, Buttons.B));
            Settle();
            AssertMenu();
        }

        [Fact]
        public void BuyTheGameAsksTheGuideForThePurchaseBoxInTrialAndHuhOnceBought()
        {
            fixture.Reset();
            LoadingScreen.Load(fixture.Screens, false, null, new CutSceneScreen(), new MainMenuScreen());
            Settle();

            // Entry 1 is the Buy entry, which exists only in trial mode, the mode Reset sets.
            Assert.Contains("Guide message box: Purchase the Game for a Box of Rocks", GuideOutput(() => Choose(1)));
            AssertMenu();

            // Bought while the menu is up: the entry stays, and now says the game is already bought.
            Guide.IsTrialMode = false;
            Assert.Contains("Guide message box: Huh?", GuideOutput(() => HandleInput(Press(PlayerIndex.One, Buttons.A))));
            // A menu built after the purchase has no Buy entry at all.
            Assert.DoesNotContain(new MainMenuScreen().MenuEntries, e => e.Text.StartsWith("Buy"));
        }

        [Fact]
        public void PlayingALevelShowsItsTitleAndThePadWalksThePlayer()
        {
            fixture.Reset();
            Level level = StartLevel();
            Assert.Equal("Sunday Stroll", level.title);

            Player player = level.PlayerList[0];
            float startX = player.Position.X;
            try
            {
                // A stick held to the right walks the player; the finally block sets the pad and
                // keys back to idle so no later test inherits the input.
                TestInput.Pad(new Vector2(1, 0));
                fixture.Frames(30, false);
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
                TestInput.Keys();
            }
            // In 30 frames the player must cover more than one 80-pixel tile.
            Assert.True(player.Position.X > startX + 80);
        }

        [Fact]
        public void AWonLevelLeadsToTheNextAndALostOneIsPlayedAgain()
        {
            fixture.Reset();
            Level level = StartLevel();
            GameplayScreen first = fixture.Top<GameplayScreen>();

            // Winning level 0 replaces the gameplay screen with a new one for level 1.
            Win(level);
            GameplayScreen second = fixture.Top<GameplayScreen>();
            Assert.NotSame(first, second);
            Assert.Equal(1, fixture.Game.CurrentLevel);
            Assert.Equal("Bingo Night", second.Level.title);

            // Damage far beyond granny's health loses the level.
            second.Level.granny.damage(10000);
            fixture.Frames(1);
            Assert.False(second.Level.WinningDuh);
            fixture.Frames(181, false);
            Assert.True(second.Level.LevelFinished);
            Settle();
            GameplayScreen third = fixture.Top<GameplayScreen>();
            Assert.NotSame(second, third);
            // A loss leaves CurrentLevel at 1, so Bingo Night is built again in a fresh screen.
            Assert.Equal(1, fixture.Game.CurrentLevel);
            Assert.Equal("Bingo Night", third.Level.title);
        }

        [Fact]
        public void PauseResumesShowsInstructionsRestartsAndQuits()
        {
            fixture.Reset();
            StartLevel();
            GameplayScreen first = fixture.Top<GameplayScreen>();

            // Resume Game, What is going on?!, Restart Level, Quit Game.
            HandleInput(Input(null, Keys.Escape));
            // Escape opens the pause menu over the level.
            Assert.IsType<PauseMenuScreen>(fixture.Top<GameScreen>());
            Choose(1);
            Assert.IsType<InstructionsScreen>(fixture.Top<GameScreen>());
            HandleInput(Press(PlayerIndex.One, Buttons.B));
            Settle();
            Assert.IsType<PauseMenuScreen>(fixture.Top<GameScreen>());
            Choose(2);
            // A second A press follows Restart Level; after Settle the stack holds only a new
            // gameplay screen.
            HandleInput(Press(PlayerIndex.One, Buttons.A));
            Settle();
            GameplayScreen restarted = fixture.Top<GameplayScreen>();
            Assert.NotSame(first, restarted);
            Assert.Equal(new[] { typeof(GameplayScreen) }, ScreenTypes());
            Assert.Equal("Sunday Stroll", restarted.Level.title);

            // The level stands still while paused: granny's death is not acted on.
            HandleInput(Press(PlayerIndex.One, Buttons.Start));
            restarted.Level.granny.damage(10000);
            // 200 frames is longer than the 181 a finished level takes.
            fixture.Frames(200, false);
            Assert.False(restarted.Level.LevelFinished);
            Choose(0);
            Settle();
            // Resume Game keeps the same gameplay screen instead of building a new one.
            Assert.Same(restarted, fixture.Top<GameplayScreen>());

            HandleInput(Press(PlayerIndex.One, Buttons.Start));
            // Quit Game is also followed by a second A press and ends at the cut scene and main
            // menu.
            Choose(3);
            HandleInput(Press(PlayerIndex.One, Buttons.A));
            Settle();
            AssertMenu();
        }

        [Fact]
        public void TheSixthLevelIsNotPlayedInTrialModeAndTheMenuSaysTheTrialIsOver()
        {
            fixture.Reset();
            // Calling LevelCompleted MAX_TRIAL_LEVEL times moves the current level to the first
            // one the trial does not allow.
            for (int i = 0; i < OctogenarianVIPGame.MAX_TRIAL_LEVEL; i++)
                fixture.Game.LevelCompleted();

            GameplayScreen gameplay = new GameplayScreen();
            LoadingScreen.Load(fixture.Screens, true, PlayerIndex.One, gameplay);
            Settle();
            // Past the trial limit the gameplay screen builds no level.
            Assert.Null(gameplay.Level);
            // A second Settle lets the menu and its message box come up in place of the gameplay
            // screen.
            Settle();
            Assert.Equal(new[] { typeof(CutSceneScreen), typeof(MainMenuScreen), typeof(MessageBoxScreen) },
                ScreenTypes());

            // No gamer is signed in, so accepting opens no marketplace and leaves the menu.
            HandleInput(Press(PlayerIndex.One, Buttons.A));
            Settle();
            AssertMenu();
        }

        [Fact]
        public void WinningTheLastLevelShowsTheEndingThenTheCreditsThenTheMenu()
        {
            fixture.Reset();
            // Out of trial mode, six completions put the current level at the seventh and last
            // one, Home Again.
            Guide.IsTrialMode = false;
            for (int i = 0; i < 6; i++)
                fixture.Game.LevelCompleted();

            Level level = StartLevel();
            Assert.Equal("Home Again", level.title);
            Win(level);
            Assert.Equal(new[] { typeof(EndGameScreen) }, ScreenTypes());
            // Winning the last level sets CurrentLevel back to 0.
            Assert.Equal(0, fixture.Game.CurrentLevel);

            // Cancel does nothing until the 10 s countdown has run out.
            HandleInput(Press(PlayerIndex.One, Buttons.B));
            fixture.Frames(1);
            Assert.Equal(new[] { typeof(EndGameScreen) }, ScreenTypes());
            // 600 frames run the countdown out.
            fixture.Frames(10 * 60, false);
            HandleInput(Press(PlayerIndex.One, Buttons.B));
            Settle();
            Assert.Equal(new[] { typeof(CreditsScreen) }, ScreenTypes());

            // A on the credits returns to the cut scene and main menu.
            HandleInput(Press(PlayerIndex.One, Buttons.A));
            Settle();
            AssertMenu();
        }
    }
}
