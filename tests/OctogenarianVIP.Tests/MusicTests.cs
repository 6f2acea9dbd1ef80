/*
 * Checks which song MediaPlayer holds after a level's update frames: the level's named song, or a
 * default when it names none, and a win or a lose song once the level is decided. Each test resets
 * the shared game, drives level updates directly with the fixture's fixed frame times and reads
 * MediaPlayer's state afterwards.
 */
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
        public MusicTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ALevelPlaysItsOwnSongOrTheDefaultOnceInsteadOfTheMenuSong()
        {
            fixture.Reset();
            OctogenarianVIPGame game = fixture.Game;
            // Starting from the menu song on repeat makes any change of active song show that the
            // level replaced it.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(game.menuMusic);

            // level_01 names oldschool.
            Level level = game.LoadLevel(0);
            // A single update is enough for the level to start its song.
            fixture.Run(level, 1);
            Song song = MediaPlayer.Queue.ActiveSong;
            Assert.Equal("oldschool", song.Name);
            Assert.True(MediaPlayer.IsRepeating);

            // Asked for again every frame, the playing song is left alone: playing it anew would
            // also set IsRepeating back.
            MediaPlayer.IsRepeating = false;
            fixture.Run(level, 2);
            Assert.Same(song, MediaPlayer.Queue.ActiveSong);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.False(MediaPlayer.IsRepeating);

            // level_02 names no song.
            fixture.Run(game.LoadLevel(1), 1);
            // blackbox is the song a level without one of its own gets.
            Assert.Equal("blackbox", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void TheDecisionPointPlaysTheWinOrTheLoseSong()
        {
            fixture.Reset();
            OctogenarianVIPGame game = fixture.Game;

            Level level = game.LoadLevel(0);
            fixture.Run(level, 1);
            Point exit = level.exitTilePoint;
            // Granny's left edge goes on the exit column and her bottom on the bottom of the exit
            // row, so she stands on the exit tile.
            level.granny.Position = new Vector2(exit.X * Tile.Width,
                (exit.Y + 1) * Tile.Height - level.granny.Bounds.Height);
            fixture.Run(level, 1);
            // One frame on the exit decides a win.
            Assert.True(level.WinningDuh);
            Assert.Equal("todaythentomorrow", MediaPlayer.Queue.ActiveSong.Name);
            // The win song is not set to repeat.
            Assert.False(MediaPlayer.IsRepeating);

            level = game.LoadLevel(0);
            fixture.Run(level, 1);
            // Damage equal to her whole health leaves granny with none, which decides a loss on
            // the next frame.
            level.granny.damage(level.granny.Health);
            fixture.Run(level, 1);
            Assert.False(level.WinningDuh);
            Assert.Equal("thewire", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
