using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    /// <summary>
    /// Base of everything that moves through a level and can touch tiles or other entities. Its
    /// bounds are the current animation's draw rectangle, in screen space.
    /// </summary>
    class Collideable : DrawableGameComponent
    {
        #region Fields
        protected Vector2 position;
        protected Vector2 previousPosition;
        protected Vector2 velocity;
        protected Vector2 movement;

        /// <summary>
        /// Bottom of the bounds on the previous frame, used to tell a landing from below.
        /// </summary>
        internal int previousBottom;

        protected AnimatedSprite currAnim;
        protected SpriteBatch spriteBatch;
        protected Level level;
        #endregion

        #region Properties
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public Rectangle Bounds
        {
            get { return currAnim.GetDrawRect(); }
        }
        #endregion

        public Collideable(Game game)
            : base(game)
        {
            // The game registers its shared SpriteBatch before any level is built.
            spriteBatch = game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
        }

        /// <summary>
        /// Places the bounds at the world position, relative to the given screen area.
        /// </summary>
        public virtual void UpdateBounds(Rectangle screenArea)
        {
            currAnim.UpdateDrawRectOffset(position, screenArea);
        }
    }
}
