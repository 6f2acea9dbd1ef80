using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace OctogenarianVIP
{
    /// <summary>
    /// Plays the songs heard during a level through the MediaPlayer: the level's song, and the win
    /// or lose song at the end of it. Song names are asset names under the music folder.
    /// </summary>
    public class MusicManager
    {
        #region Fields
        private Game game;

        private String menuSongName;
        private String defaultSongName;
        private String winSongName;
        private String loseSongName;

        // The song of the level being played.
        private Song gameplaySong;
        #endregion

        #region Constructors
        public MusicManager(Game game, String menuSongName, String defaultSongName, String winSongName, String loseSongName)
        {
            this.game = game;
            this.menuSongName = menuSongName;
            this.defaultSongName = defaultSongName;
            this.winSongName = winSongName;
            this.loseSongName = loseSongName;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the level's song, or the default song when the level names none.
        /// </summary>
        public void loadGameplaySong(String songName)
        {
            if (String.IsNullOrEmpty(songName))
            {
                songName = defaultSongName;
            }
            gameplaySong = game.Content.Load<Song>(OctogenarianVIPGame.DIR_MUSIC + songName);
        }

        /// <summary>
        /// Plays the song of the given type: the level's song looping, or the win or lose song once.
        /// Nothing changes when that song is already playing, so it can be asked for every frame.
        /// </summary>
        public void playGameplaySong(SongType songType)
        {
            Song song;
            switch (songType)
            {
                case SongType.Winning:
                    song = game.Content.Load<Song>(OctogenarianVIPGame.DIR_MUSIC + winSongName);
                    break;
                case SongType.Losing:
                    song = game.Content.Load<Song>(OctogenarianVIPGame.DIR_MUSIC + loseSongName);
                    break;
                default:
                    song = gameplaySong;
                    break;
            }

            if (MediaPlayer.State == MediaState.Playing && MediaPlayer.Queue.ActiveSong == song)
            {
                return;
            }
            MediaPlayer.IsRepeating = songType == SongType.Gameplay;
            MediaPlayer.Play(song);
        }
        #endregion
    }
}
