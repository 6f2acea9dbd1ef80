using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using OctogenarianVIP;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// One game for the whole run (MonoGame allows one at a time), started as Program.Main starts
    /// it and run for one frame. Tests drive its screen manager and levels with fixed frame times.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public static readonly TimeSpan FrameTime = TimeSpan.FromSeconds(1 / 60.0);

        internal OctogenarianVIPGame Game { get; }
        internal ScreenManager Screens { get; }
        internal GameScreen[] FirstScreens { get; }
        private TimeSpan total;

        public GameFixture()
        {
            Game = new OctogenarianVIPGame();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            FirstScreens = Screens.GetScreens();
        }

        /// <summary>
        /// Back to a known state: no screens, trial mode, player one, the first level.
        /// </summary>
        internal void Reset()
        {
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            Guide.IsTrialMode = true;
            Game.PlayerIndexList = new List<PlayerIndex> { PlayerIndex.One };
            while (Game.CurrentLevel != 0)
                Game.LevelCompleted();
        }

        /// <summary>
        /// Updates the screens for the given number of frames, and draws them unless told not to
        /// (drawing is slow under Xvfb).
        /// </summary>
        internal void Frames(int count, bool draw = true)
        {
            for (int i = 0; i < count; i++)
            {
                GameTime time = NextFrame();
                Screens.Update(time);
                if (draw)
                    Screens.Draw(time);
            }
        }

        /// <summary>
        /// The time of the next 1/60 s frame.
        /// </summary>
        internal GameTime NextFrame()
        {
            total += FrameTime;
            return new GameTime(total, FrameTime);
        }

        /// <summary>
        /// Updates a level for the given number of frames.
        /// </summary>
        internal void Run(Level level, int count)
        {
            for (int i = 0; i < count; i++)
                level.Update(NextFrame());
        }

        internal T Top<T>() where T : GameScreen
        {
            return (T)Screens.GetScreens().Last();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
