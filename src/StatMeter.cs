/*
 * Draws a bar meter: a background rectangle covering the whole meter and an inner bar whose width
 * is proportional to where the current value lies between min and max, with its colour picked from
 * that fraction. The constructor and Update recompute the bar and colour. Draw paints both
 * rectangles on the SpriteBatch taken from the game's services, so it must run between a Begin and
 * an End issued elsewhere. Public fields changed directly, such as maxValue, take effect only at
 * the next recompute.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace OctogenarianVIP
{
    class StatMeter : DrawableGameComponent
    {
        #region Fields
        public int minValue;
        public int maxValue = 100;
        public int currValue = 100;
        public Color background = Color.Wheat;
        public Color HALF_AND_UP = Color.Green;
        public Color BELOW_HALF = Color.Yellow;
        public Color BELOW_TEN = Color.Red;
        public Rectangle totalMeter;
        Rectangle currMeter;
        public int width;
        public int height;
        int xPos;
        int yPos;
        Color foreground;
        Texture2D pixelTexture;

        SpriteBatch spriteBatch;
        #endregion

        #region Properties
        public Color Foreground { get { return foreground; } }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public StatMeter(Game game, int minValue, int maxValue, int currValue, int width, int height, int xPos, int yPos) : base(game)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.currValue = currValue;
            this.width = width;
            this.height = height;
            this.xPos = xPos;
            this.yPos = yPos;
            pixelTexture = game.Content.Load<Texture2D>(@"Textures\General\pixel");
            // Uses the SpriteBatch registered as a game service; the as-cast yields null if none
            // is registered.
            spriteBatch = game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
            this.totalMeter = new Rectangle(xPos, yPos, width, height);
            UpdateValueRect();
            foreground = UpdateColor();
        }
        #region Public Methods
        public void Update(int currValue, int xPos, int yPos)
        {
            // Recomputes only when position or value differs from the stored ones, so a change
            // made only to maxValue or minValue is not picked up here.
            if ((xPos != this.xPos) || (yPos != this.yPos) || (currValue != this.currValue))
            {
                this.xPos = xPos;
                this.yPos = yPos;
                this.currValue = currValue;
                this.totalMeter = new Rectangle(xPos, yPos, width, height);
                UpdateValueRect();
                this.foreground = UpdateColor();
            }
        }

        /// <summary>
        /// Draws the StatMeter
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            // The background is drawn first so the value bar overlays it.
            spriteBatch.Draw(pixelTexture, totalMeter, background);
            spriteBatch.Draw(pixelTexture, currMeter, foreground);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Updates the current value rectangle
        /// </summary>
        private void UpdateValueRect()
        {
            // There is no clamping: a current value above max gives a ratio above 1 and a bar
            // wider than the 2-pixel inset allows.
            double ratio = (double)(currValue - minValue) / (double)(maxValue - minValue);
            // Example: min 0, max 100, current 50, width 100, height 10 gives a 48x6 bar at (x+2,
            // y+2).
            this.currMeter = new Rectangle(this.xPos + 2, this.yPos + 2, (int)(ratio * (this.width - 4)), this.height - 4);
        }

        /// <summary>
        /// Updates the foreground color
        /// </summary>
        private Color UpdateColor()
        {
            // The boundaries are inclusive. With min 0 and max 200, a value of 20 is 10 percent
            // and red, 21 is yellow, 100 (50 percent) is still yellow, and 101 is green.
            double percent = (double)(currValue - minValue) / (double)(maxValue - minValue) * 100;
            if (percent <= 10)
                return BELOW_TEN;
            else if (percent <= 50)
                return BELOW_HALF;
            else
                return HALF_AND_UP;
        }
        #endregion
    }
}
