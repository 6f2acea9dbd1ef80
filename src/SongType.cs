namespace OctogenarianVIP
{
    /// <summary>
    /// Which song the music manager plays during a level.
    /// </summary>
    public enum SongType
    {
        /// <summary>
        /// The level's own song, looping while the level is played.
        /// </summary>
        Gameplay,

        /// <summary>
        /// Played once when the level is won.
        /// </summary>
        Winning,

        /// <summary>
        /// Played once when the level is lost.
        /// </summary>
        Losing,
    }
}
