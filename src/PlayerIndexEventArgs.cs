/*
 * Carries the index of the player whose input raised an event; the index is fixed at construction
 * and handlers can only read it.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;


#endregion

namespace OctogenarianVIP
{
    class PlayerIndexEventArgs : EventArgs
    {
        #region Fields
        private PlayerIndex playerIndex;

        #region Initialization

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        #endregion
        #endregion

        #region Properties
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
        #endregion
    }
}
