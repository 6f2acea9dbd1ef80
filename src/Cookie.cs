/*
 * Defines a collectible that adds no behaviour of its own and hands game, level and position
 * straight to the Item base constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
namespace OctogenarianVIP
{
    class Cookie : Item
    {
        public Cookie(Game game, Level level, Vector2 position)
            : base(game, level, position) { }
        //has nothing much to do :D
    }
}
