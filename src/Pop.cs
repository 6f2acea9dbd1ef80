/*
 * Defines a pop item that adds nothing of its own to Item and passes its construction arguments
 * straight to the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace OctogenarianVIP
{
    class Pop : Item
    {
        public Pop(Game game, Level level, Vector2 position)
            : base(game, level, position)
        {
        }
    }
}
