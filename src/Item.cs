using Microsoft.Xna.Framework;

namespace OctogenarianVIP
{
    /// <summary>
    /// A pickup lying in a level. Collecting one is worth PointValue to the player.
    /// </summary>
    class Item : Collideable
    {
        public const int PointValue = 10;

        public Item(Game game, Level level, Vector2 position)
            : base(game)
        {
            this.level = level;
            this.position = position;
        }

        /// <summary>
        /// Called by the level when a player collects this item.
        /// </summary>
        public virtual void OnCollected(Player collectedBy)
        {
        }
    }
}
