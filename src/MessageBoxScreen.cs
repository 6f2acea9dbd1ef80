#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// A popup that shows a message, raises Accepted or Cancelled with the player who answered,
    /// then exits.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;
        #endregion


        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        #endregion


        #region Initialization


        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }


        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            // The usage line is appended after a newline, so it is measured and centred as part of
            // the message.
            string usageText = "\n(Press A to confirm or B to cancel)";
            if (includeUsageText)
            {
                this.message = message + usageText;
            }
            else
            {
                this.message = message;
            }

            // Marked as a popup so it is layered over the screens beneath. It fades in and out
            // over 0.2 seconds.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// loads background texture in the content pipeline
        /// </summary>
        public override void LoadContent()
        {
            // Loaded through the game-wide ContentManager, not one owned by this screen.
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>(@"Textures\General\gradient");
        }
        #endregion


        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // ExitScreen runs after the handlers, so anything a handler adds is added before
                // this box starts leaving. Cancel is checked only when select was not pressed.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion


        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize = font.MeasureString(message);
            // Example: an 800x480 viewport with 200x40 text places the text at (300,220). The
            // background then spans (268,204) at 264x72.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                          (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);
            // Both colors scale with TransitionAlpha, so the box and the text fade together.
            Color textColor = Color.White * TransitionAlpha;
            Color borderColor = Color.Black * TransitionAlpha;

            // The darkening call above runs outside this Begin/End pair.
            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, borderColor);
            
            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPosition, textColor);
            
            spriteBatch.End();
        }


        #endregion
    }
}
