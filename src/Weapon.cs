/*
 * A collideable game component whose Update and Draw only forward to the base class, adding no
 * behaviour of their own.
 */
using Microsoft.Xna.Framework;

namespace OctogenarianVIP
{
    class Weapon : Collideable
    {
        #region Constructors
        public Weapon(Game game) : base(game) {
            
        }
        #endregion

        #region Methods 
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        #endregion
    }
}
