using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using OctogenarianVIP;
using Xunit;

namespace OctogenarianVIP.Tests
{
    [Collection("Game")]
    public class MusicTests
    {
        private readonly GameFixture fixture;
        private TimeSpan total;

        public MusicTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private void Frame(Level level)
        {
            total += GameFixture.FrameTime;
            level.Update(new GameTime(total, GameFixture.FrameTime));
        }

        [Fact]
        public void ALevelPlaysItsOwnSongOrTheDefaultOnceInsteadOfTheMenuSong()
        {
            fixture.Reset();
            OctogenarianVIPGame game = fixture.Game;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(game.menuMusic);

            // level_01 names oldschool.
            Level level = game.LoadLevel(0);
            Frame(level);
            Song song = MediaPlayer.Queue.ActiveSong;
            Assert.Equal("oldschool", song.Name);
            Assert.True(MediaPlayer.IsRepeating);

            // Asked for again every frame, the playing song is left alone: playing it anew would
            // also set IsRepeating back.
            MediaPlayer.IsRepeating = false;
            Frame(level);
            Frame(level);
            Assert.Same(song, MediaPlayer.Queue.ActiveSong);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.False(MediaPlayer.IsRepeating);

            // level_02 names no song.
            Frame(game.LoadLevel(1));
            Assert.Equal("blackbox", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void TheDecisionPointPlaysTheWinOrTheLoseSong()
        {
            fixture.Reset();
            OctogenarianVIPGame game = fixture.Game;

            Level level = game.LoadLevel(0);
            Frame(level);
            Point exit = level.exitTilePoint;
            level.granny.Position = new Vector2(exit.X * Tile.Width,
                (exit.Y + 1) * Tile.Height - level.granny.Bounds.Height);
            Frame(level);
            Assert.True(level.WinningDuh);
            Assert.Equal("todaythentomorrow", MediaPlayer.Queue.ActiveSong.Name);
            Assert.False(MediaPlayer.IsRepeating);

            level = game.LoadLevel(0);
            Frame(level);
            level.granny.damage(level.granny.Health);
            Frame(level);
            Assert.False(level.WinningDuh);
            Assert.Equal("thewire", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
