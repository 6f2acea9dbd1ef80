using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    /// <summary>
    /// Constains the visual representation and collision behavior of a cell.
    /// </summary>
    public struct Tile
    {
        public Texture2D Texture;
        public TileCollision Collision;

        /// <summary>
        /// These defaults are changed by setSize, which also sets Size; Size stays zero until it is
        /// called.
        /// </summary>
        public static int Width = 40;
        public static int Height = 32;
        public static Vector2 Size = new Vector2(0f);

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(Texture2D texture, TileCollision collision)
        {
            Texture = texture;
            Collision = collision;
        }

        /// <summary>
        /// Sets the size of the tile.
        /// </summary>
        /// <param name="width">Width in pixels.</param>
        /// <param name="height">Height in pixels.</param>
        public static void setSize(int width, int height)
        {
            Width = width;
            Height = height;
            Size = new Vector2(Width, Height);
        }
    }
}
