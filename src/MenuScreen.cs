#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// A screen with a title and a list of entries: up and down move the selection, wrapping at
    /// the ends, select runs the selected entry and cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;
        #endregion

        #region Properties

        /// <summary>
        /// The entries of the menu, shown in this order; derived screens fill it.
        /// </summary>
        protected internal IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// The index of the selected entry.
        /// </summary>
        internal int SelectedEntry
        {
            get { return selectedEntry; }
        }
        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Moves the selection, and selects or cancels, for the controlling player (or any
        /// player when there is none).
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Runs the chosen entry by raising its Selected event.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Called when the player cancels the menu; by default the screen exits.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event cancel the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the title and the entries centred, the selected one yellow and pulsing, all
        /// fading with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Vector2 position = new Vector2(viewport.Width / 2f, 80);

            spriteBatch.Begin();

            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            spriteBatch.DrawString(font, menuTitle, position, Color.LightGray * TransitionAlpha, 0,
                                   titleOrigin, 1.25f, SpriteEffects.None, 0);

            position.Y = 200;

            // Pulses between 1 and 1.1 about once a second.
            float pulsate = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1;

            for (int i = 0; i < menuEntries.Count; i++)
            {
                string text = menuEntries[i].Text;
                bool isSelected = (i == selectedEntry);

                Color color = (isSelected ? Color.Yellow : Color.White) * TransitionAlpha;
                float scale = isSelected ? 1 + pulsate * 0.05f : 1;
                Vector2 origin = font.MeasureString(text) / 2;

                spriteBatch.DrawString(font, text, position, color, 0,
                                       origin, scale, SpriteEffects.None, 0);

                position.Y += font.LineSpacing;
            }

            spriteBatch.End();
        }
        #endregion
    }
}
