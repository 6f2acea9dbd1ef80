/*
 * Plays a horizontal strip of equally sized frames cut from one texture. Each frame is held for a
 * set time, and the sprite is drawn at a position shifted by a camera rectangle. Callers run one
 * of the Update overloads each tick, which advances the timer and refreshes the source rectangle
 * (which frame) and the draw rectangle (where on screen), then call Draw. The overloads without
 * position or flip arguments reuse the values stored by the previous call. The draw position is
 * the given position minus the screenArea origin, so X and Y report screen coordinates.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace OctogenarianVIP
{
    class AnimatedSprite
    {

        #region Fields
        private Texture2D t2dTexture;
        private float fFrameLength = .08f;

        private int iFrameWidth = 32;
        private int iFrameHeight = 32;
        private bool flipGraphic = false;
        private int iFrameCount = 1;

        /// <summary>
        /// Seconds accumulated since the last frame change. It is reset to zero, not reduced, when
        /// a frame advances, so any overshoot past fFrameLength is dropped.
        /// </summary>
        private float fElapsed = 0.0f;
        /// <summary>
        /// Top-left of frame 0 in the texture; frame n starts iFrameWidth * n pixels to its right
        /// on the same row.
        /// </summary>
        private int iFrameOffsetX;
        private int iFrameOffsetY;
        private int iCurrentFrame;

        private bool bAnimating = true;
        private float fScreenX;
        private float fScreenY;


        private Rectangle srcRectangle = new Rectangle();
        private Rectangle drawRectangle = new Rectangle();

        private Color[] colorArr;
        #endregion

        /// <summary>
        /// Delegates with position (0,0); the real position normally arrives through Update.
        /// </summary>
        public AnimatedSprite(Texture2D texture, int FrameOffsetX, int FrameOffsetY,
                              int FrameWidth, int FrameHeight, int FrameCount) : this(texture, FrameOffsetX, FrameOffsetY, FrameWidth, FrameHeight, 0, 0, FrameCount)
        {

        }

        #region Constructors

        public AnimatedSprite(Texture2D texture, int FrameOffsetX, int FrameOffsetY,
                              int FrameWidth, int FrameHeight, float xPos, float yPos, int FrameCount)
        {
            t2dTexture = texture;
            this.iFrameOffsetX = FrameOffsetX;
            this.iFrameOffsetY = FrameOffsetY;
            this.iFrameWidth = FrameWidth;
            this.iFrameHeight = FrameHeight;
            this.iFrameCount = FrameCount;
            this.fScreenX = xPos;
            this.fScreenY = yPos;

            // The position is rounded here, whereas UpdateDrawRectOffset truncates it.
            this.drawRectangle = new Rectangle((int)Math.Round(this.fScreenX), (int)Math.Round(this.fScreenY), this.iFrameWidth, this.iFrameHeight);
            // iCurrentFrame is still 0, so this selects the first frame. Example: with offset
            // (0,147) and 138-wide frames, frame 0 starts at x 0 and frame 2 at x 276.
            srcRectangle = new Rectangle(iFrameOffsetX + iFrameWidth * iCurrentFrame, iFrameOffsetY, iFrameWidth, iFrameHeight);
        }
        #endregion


        /// <summary>
        /// gets the X coordinate of this sprite
        /// </summary>
        public float X
        {
            // Reads the draw rectangle, so after an Update this is the position minus
            // screenArea.X, not the value passed in.
            get { return this.drawRectangle.X; }
        }

        /// <summary>
        /// gets the Y coordinate of this sprite
        /// </summary>
        public float Y
        {
            get { return this.drawRectangle.Y; }
        }

        /// <summary>
        /// gets/set currentframe
        /// </summary>
        public int Frame
        {
            get { return iCurrentFrame; }
            // Clamped to the valid range: with 9 frames, setting 12 gives 8 and -1 gives 0.
            set { iCurrentFrame = (int)MathHelper.Clamp(value, 0, iFrameCount - 1); }
        }

        /// <summary>
        /// gets/sets the amount of time per frame change
        /// </summary>
        public float FrameLength
        {
            get { return fFrameLength; }
            // Negative values become 0, after which every update with nonzero elapsed time
            // advances one frame.
            set { fFrameLength = Math.Max(value, 0.0f); }
        }

        /// <summary>
        /// sets the animation state
        /// </summary>
        public bool IsAnimating
        {
            get { return bAnimating; }
            set { bAnimating = value; }
        }

        public Rectangle GetSourceRect()
        {
            return srcRectangle;
        }

        public Rectangle GetDrawRect()
        {
            return drawRectangle;
        }
        public Color[] ColorArray
        {
            get
            {
                // Copies every texel of the whole texture into a new array on each access, not
                // just the current frame.
                colorArr = new Color[t2dTexture.Width * t2dTexture.Height];
                t2dTexture.GetData(colorArr);
                return colorArr;
            }
        }
        /// <summary>
        /// Timing, position and both rectangles change only while bAnimating is true; the flip flag
        /// is stored either way.
        /// </summary>
        public void Update(GameTime gameTime, float xPos, float yPos, Rectangle screenArea, bool toFlip)
        {
            this.flipGraphic = toFlip;
            if (bAnimating)
            {

                fElapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Advances at most one frame per call. Example: at 60 updates a second (about
                // 0.0167 s each) and the default 0.08 s, elapsed reaches 0.0833 on the fifth
                // update, so the frame changes every fifth update; the modulo wraps the last frame
                // back to 0.
                if (fElapsed > fFrameLength)
                {
                    iCurrentFrame = ++iCurrentFrame % iFrameCount;
                    fElapsed = 0.0f;
                }
                this.fScreenX = xPos;
                this.fScreenY = yPos;
                UpdateDrawRectOffset(screenArea);
                srcRectangle.X = iFrameOffsetX + iFrameWidth * iCurrentFrame;
                srcRectangle.Y = iFrameOffsetY;
            }
        }

        public void Update(GameTime gameTime, Rectangle screenArea)
        {
            this.Update(gameTime, this.fScreenX, this.fScreenY, screenArea, this.flipGraphic);
        }

        public void Update(GameTime gameTime, float xPos, float yPos, Rectangle screenArea)
        {
            this.Update(gameTime, xPos, yPos, screenArea, this.flipGraphic);
        }

        public void UpdateDrawRectOffset(Rectangle screenArea)
        {
            // The cast truncates toward zero: position 250.7 with screenArea.X 100 gives 150.
            this.drawRectangle.X = (int)(this.fScreenX - screenArea.X);
            this.drawRectangle.Y = (int)(this.fScreenY - screenArea.Y);
        }

        /// <summary>
        /// Stores the position and recomputes only the draw rectangle, leaving frame timing and the
        /// source rectangle unchanged, and does this whatever bAnimating is.
        /// </summary>
        public void UpdateDrawRectOffset(Vector2 Position, Rectangle screenArea)
        {
            this.fScreenX = Position.X;
            this.fScreenY = Position.Y;
            UpdateDrawRectOffset(screenArea);
        }

        /// <summary>
        /// draws current frame using spritebatch
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch, bool NeedBeginEnd)
        {
            // Pass false when the caller already has Begin open on this batch; true wraps this
            // single draw in its own Begin/End.
            if (NeedBeginEnd)
                spriteBatch.Begin();
            // The destination is drawRectangle, which is one frame in size, so the frame draws
            // unscaled and is mirrored horizontally when the flip flag is set.
            spriteBatch.Draw(t2dTexture, drawRectangle, srcRectangle, Color.White, 0f, Vector2.Zero,
                                (this.flipGraphic ? SpriteEffects.FlipHorizontally : SpriteEffects.None), 0f);
            if (NeedBeginEnd)
                spriteBatch.End();

        }

        public void Draw(SpriteBatch spriteBatch)
        {
            this.Draw(spriteBatch, true);
        }
    }
}
