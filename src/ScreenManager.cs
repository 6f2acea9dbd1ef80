#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// The screen manager holds the stack of screens, calls their Update and Draw, and routes
    /// input to the topmost active one.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        bool isInitialized;
        #endregion

        #region Properties

        /// <summary>
        /// The game's shared SpriteBatch, taken from Game.Services, for the screens to draw with.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// The font the menus and message boxes draw with.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }
        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Loads the manager's content; from here on added screens load their content at once.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            font = content.Load<SpriteFont>(@"Fonts\Pericles");
            blankTexture = content.Load<Texture2D>(@"Textures\General\blank");

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Reads the input once and updates the screens from the top down. Only the topmost
        /// screen that is coming on or shown gets the input; every screen under a screen that is
        /// not a popup is told it is covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            // A copy, so that screens may add or remove screens while they update.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen found takes the input and the focus.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // A screen that is not a popup covers every screen beneath it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws every screen that is not hidden, from the bottom up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a screen on top of the stack for the given player (null for any player).
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once, with no transition; GameScreen.ExitScreen lets a screen
        /// transition off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Returns a copy of the stack of screens, from the bottom up.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens whatever has been drawn so far by a black rectangle over the viewport with the
        /// given alpha, as popups do behind themselves.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            spriteBatch.End();
        }
        #endregion
    }
}
