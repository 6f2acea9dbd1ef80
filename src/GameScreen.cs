#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// Describes where a screen is in its life: coming on, shown, going off or hidden.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// A screen is a single layer with its own update and draw logic; the ScreenManager keeps a
    /// stack of them, such as a menu over a cut scene or a message box over a menu.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        bool otherScreenHasFocus;
        #endregion

        #region Properties

        /// <summary>
        /// A popup lies over other screens without covering them, so they stay shown beneath it.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// How long the screen takes to come on when it is added.
        /// </summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>
        /// How long the screen takes to go off when it exits or is covered.
        /// </summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// The position of the transition, from 0 (fully on) to 1 (fully off).
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        /// <summary>
        /// The alpha of the screen, from 1 (fully on) to 0 (fully off).
        /// </summary>
        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// True while the screen is going off for good; it is removed once the transition ends.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True when no other screen has the focus and this one is coming on or shown, so it is
        /// the one that responds to input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn ||
                        ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The manager this screen belongs to, set by ScreenManager.AddScreen.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The player whose input this screen accepts; null accepts input from any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }
        #endregion

        #region Initialization

        /// <summary>
        /// Loads graphics content for the screen.
        /// </summary>
        public virtual void LoadContent() { }

        /// <summary>
        /// Unloads content for the screen.
        /// </summary>
        public virtual void UnloadContent() { }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves the transition on or off. This runs whatever the screen's state, even while
        /// another screen has the focus or covers this one.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                // The screen goes off for good and is removed once the transition ends.
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen goes off until it is hidden.
                if (UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenState = ScreenState.TransitionOff;
                else
                    ScreenState = ScreenState.Hidden;
            }
            else
            {
                // Otherwise the screen comes on until it is active.
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                    ScreenState = ScreenState.TransitionOn;
                else
                    ScreenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition towards 0 (direction -1) or 1 (direction 1); a zero time
        /// finishes at once. Returns true while the transition is still going.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) ||
                (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Responds to input; only called when the screen is active.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime) { }
        #endregion

        #region Public Methods

        /// <summary>
        /// Tells the screen to go away. A screen with no off time is removed at once; any other
        /// transitions off first and is removed by Update when it has finished.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }
        #endregion
    }
}
