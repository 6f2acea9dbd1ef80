using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    /// <summary>
    /// Draws a looping background and a faster parallax layer; the offsets wrap so both scroll
    /// without end.
    /// </summary>
    class Background : GameComponent
    {

        // Traversal variables for background.
        private int iBackgroundOffset;
        private int iParallaxOffset;
        /// <summary>
        /// These defaults are replaced in the constructor by the real texture and viewport sizes.
        /// </summary>
        private int iViewportWidth = 1280;
        private int iViewportHeight = 720;
        private int iBackgroundWidth = 1920;
        private int iBackgroundHeight = 720;
        private int iParallaxWidth = 1680;
        private int iParallaxHeight = 480;

        // If it is locked in cutscene then we need to know. Don't draw the parallax.
        private bool drawParallax = true;

        // Graphical resources.
        private Texture2D t2dBackground;
        private Texture2D t2dParallax;

        // The Sprite Batch.
        private SpriteBatch spriteBatch;

        //Accessors and mutators.
        public int BackgroundOffset 
        { 
            get 
            {
                return iBackgroundOffset;
            }
            set 
            {
                iBackgroundOffset = value; 
                // Wraps the offset into 0..width; one correction is enough only while each change
                // is smaller than the width, e.g. -1 on width 1920 gives 1919.
                if (iBackgroundOffset < 0)
                {
                    iBackgroundOffset += iBackgroundWidth;
                }
                if(iBackgroundOffset > iBackgroundWidth)
                {
                    iBackgroundOffset -= iBackgroundWidth;
                }
            }
        }

        public int ParallaxOffset
        {
            get 
            {
                return iParallaxOffset;
            }
            set 
            {
                iParallaxOffset = value;
                // Same wrap as the background offset, using the parallax texture width.
                if (iParallaxOffset < 0)
                {
                    iParallaxOffset += iParallaxWidth;
                }
                if (iParallaxOffset > iParallaxWidth)
                {
                    iParallaxOffset -= iParallaxWidth;
                }
            }
        }

        public bool DrawParallax
        {
            get
            {
                return drawParallax;
            }
            set
            {
                drawParallax = value;
            }
        }

        /// <summary>
        /// Constructor. Takes the path of the background and the path of the parallax 
        /// scrolling effect.
        /// </summary>
        /// <param name="sBackground">Background file path name.</param>
        /// <param name="sParallax">Parallax file path name.</param>
        public Background(Game game, string sBackground, string sParallax) : base(game)
        {
            // The sprite batch must already be registered as a game service before this is built,
            // or later draws will have none.
            this.spriteBatch = base.Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
            t2dBackground = base.Game.Content.Load<Texture2D>(sBackground);
            iBackgroundWidth = t2dBackground.Width;
            iBackgroundHeight = t2dBackground.Height;
            t2dParallax = base.Game.Content.Load<Texture2D>(sParallax);
            iParallaxWidth = t2dParallax.Width;
            iParallaxHeight = t2dParallax.Height;
            Viewport view = base.Game.GraphicsDevice.Viewport;
            iViewportWidth = view.Width;
            iViewportHeight = view.Height;
        }

        /// <summary>
        /// Updates the screen's scrolling appropriately. 1 is scroll right, 0 is scroll none, and -1
        /// is scroll left.
        /// </summary>
        /// <param name="scrollDirection">Int to determine direction.</param>
        public void Update(int scrollDirection)
        {
            // Only the sign matters; the background moves 1 pixel and the parallax 2 pixels per
            // call, so speed follows the update rate.
            if (scrollDirection < 0)
            {
                BackgroundOffset--;
                // Parallax scroll at double speed.
                ParallaxOffset -= 2;
            }
            else if (scrollDirection > 0)
            {
                BackgroundOffset++;
                // Parallax scroll at double speed.
                ParallaxOffset += 2;
            }
        }

        /// <summary>
        /// Draws the background.
        /// </summary>
        /// <param name="gameTime">Passed game time.</param>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Draw(t2dBackground, new Rectangle(-1 * iBackgroundOffset, 0, iBackgroundWidth,
                iBackgroundHeight), Color.White);
            // When the offset passes width minus viewport the first copy no longer fills the
            // screen, so a second copy is drawn right after it; e.g. 1920 wide on 1280 view needs
            // it past 640.
            if (iBackgroundOffset > iBackgroundWidth - iViewportWidth)
            {
                spriteBatch.Draw(t2dBackground, new Rectangle(-1 * iBackgroundOffset +
                    iBackgroundWidth, 0, iBackgroundWidth, iBackgroundHeight), Color.White);
            }
            if (drawParallax)
            {
                // The parallax is stretched to the viewport height rather than its own height.
                spriteBatch.Draw(t2dParallax, new Rectangle(-1 * iParallaxOffset, 0,
                    iParallaxWidth, iViewportHeight), Color.SlateGray);
                if (iParallaxOffset > iParallaxWidth - iViewportWidth)
                {
                    spriteBatch.Draw(t2dParallax, new Rectangle(-1 * iParallaxOffset +
                        iParallaxWidth, 0, iParallaxWidth, iViewportHeight), Color.SlateGray);
                }
            }
        }
    }
}
