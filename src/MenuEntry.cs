#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// A single entry of a MenuScreen: its text, and the Selected event raised when a player
    /// chooses it.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        string text;
        #endregion

        #region Properties

        /// <summary>
        /// The text shown for this entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised when the entry is selected, with the player who selected it.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            this.text = text;
        }
        #endregion
    }
}
