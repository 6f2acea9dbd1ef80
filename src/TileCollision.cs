namespace OctogenarianVIP
{
    /// <summary>
    /// How a tile stops the characters that touch it.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// Nothing stops at it.
        /// </summary>
        Passable,

        /// <summary>
        /// A wall on every side.
        /// </summary>
        Impassable,

        /// <summary>
        /// Stands on from above only; passed through from below and the sides.
        /// </summary>
        Platform,
    }
}
