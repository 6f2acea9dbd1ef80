/*
 * Shows a one-line status for the granny in tan, at the bottom-left of the title-safe area. The
 * line reads following or cannot find plus the leader's name, or dead, or idle. Draw rebuilds the
 * string every frame, but it measures and positions it again only when the text differs from the
 * last frame or no sprite batch is held yet. It draws through the game's shared SpriteBatch
 * without calling Begin or End, so a batch must already be open when Draw runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    class GrannyText : DrawableGameComponent
    {
        private string GRANNY_FOLLOW = "Granny is following ";
        private string GRANNY_LOST = "Granny cannot find ";
        private string GRANNY_IDLE = "Granny is idle.";
        private string GRANNY_DEAD = "Granny is dead.";
        private Granny granny;
        private SpriteFont grannyFont;
        private String oldText;
        private Vector2 textDrawLocation;
        private SpriteBatch spriteBatch;

        public GrannyText(Game game, Granny granny)
            : base(game)
        {
            this.granny = granny;
            this.grannyFont = game.Content.Load<SpriteFont>(@"Fonts\grannyfont"); 
        }

        /// <summary>
        /// Draws a string that describes the state of granny.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            String grannyText;
            // With no leader the name stays empty, so the FOLLOW and LOST texts show just their
            // prefix.
            String playerName = "";
            Player p = granny.Leader;

            if(p != null)
            {
                playerName = p.Name;
            }

            switch (granny.Status)
            {
                case GrannyStatus.FOLLOW:
                    grannyText = GRANNY_FOLLOW + playerName;
                    break;
                case GrannyStatus.LOST:
                    grannyText = GRANNY_LOST + playerName;
                    break;
                case GrannyStatus.DEAD:
                    grannyText = GRANNY_DEAD;
                    break;
                case GrannyStatus.IDLE:
                // Any status not listed above also shows the idle text.
                default:
                    grannyText = GRANNY_IDLE;
                    break;
            }

            // On the first call oldText is null, so this branch runs and fetches the batch. After
            // that, the location is reused until the text changes.
            if (!grannyText.Equals(this.oldText) || spriteBatch == null)
            {
                this.spriteBatch = Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
                Rectangle titleSafeArea = this.Game.GraphicsDevice.Viewport.TitleSafeArea;
                Vector2 textSize = grannyFont.MeasureString(grannyText);

                // Subtracting the text height puts the line's bottom on the bottom edge of the
                // safe area.
                textDrawLocation = new Vector2(titleSafeArea.Left, titleSafeArea.Bottom - textSize.Y );
            }
            
            spriteBatch.DrawString(grannyFont, grannyText, textDrawLocation, Color.Tan);
            oldText = grannyText;
        }
    }
}
