#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace OctogenarianVIP
{
    /// <summary>
    /// Player-controlled Primate. It reads one gamepad and keyboard slot, picks the idle, run or
    /// attack animation each frame, and can call its Granny.
    /// </summary>
    class Player : Primate
    {
        #region Fields
        int score;
        PlayerIndex playerIndex;
        bool isAttacking = false;
        bool isRegrouping = false;
        GamePadState prevState;
        KeyboardState prevKb;
        Granny granny;
        SignedInGamer gamer;
        #endregion

        #region Properties
        /// <summary>
        /// True only while the left trigger or B is held. UpdateInput recomputes it every frame.
        /// </summary>
        public bool NoPlaceLikeHome { get { return isRegrouping; } }

        public int Score { get { return score; } set { score = value; } }

        public bool IsConnected { get { return GamePad.GetState(playerIndex).IsConnected; } }

        public bool IsAttacking { get { return isAttacking; } set { isAttacking = value; } }

        public Granny CurrGranny { get { return granny; } set { granny = value; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a player with the default gravity and inertia
        /// </summary>
        public Player(Game game, Vector2 position, int health, int energy, SignedInGamer gamer, PlayerIndex playerIndex) : this(game, position, health, energy, DEFAULT_GRAVITY, DEFAULT_INERTIA, gamer, playerIndex) { }

        public Player(Game game, Vector2 position, int health, int energy, double gravity, double inertia, SignedInGamer gamer, PlayerIndex playerIndex) : base(game, position, health, energy, gravity, inertia)
        {
            //Assign any references or dependancies we have here
            if (gamer != null)
            {
                // With a signed-in gamer, the gamer's PlayerIndex and Gamertag replace the
                // playerIndex argument.
                this.gamer = gamer;
                this.playerIndex = gamer.PlayerIndex;
                this.name = gamer.Gamertag;
            }
            else
            {
                this.playerIndex = playerIndex;
            }

            // With no gamertag, the name is built from the playerIndex argument.
            if (this.name == null)
                this.name = "Anonymous " + playerIndex;
            //load assets
            Texture2D playerTexture = game.Content.Load<Texture2D>(@"Textures\Player\AnimatedPunk");
            // Idle and running share the same 100x144 frame region. Idle shows only the first
            // frame, running cycles 16.
            animIdle = new AnimatedSprite(playerTexture, 0, 0, 100, 144, (int)position.X, (int)position.Y, 1);

            animRunning = new AnimatedSprite(playerTexture, 0, 0, 100, 144, (int)position.X, (int)position.Y, 16);

            // Attack frames start at y 147 and are 138x216, so they are taller than idle and run.
            animAttack = new AnimatedSprite(playerTexture, 0, 147, 138, 216, (int)position.X, (int)position.Y, 9);

            currAnim = animIdle;

            Rectangle animIdleRect = currAnim.GetDrawRect();
            
            // The meter is as wide as the idle frame and 10 pixels tall, placed at the idle
            // sprite's draw position.
            healthMeter = new StatMeter(game, 0, this.maxHealth, health, animIdleRect.Width, 10, animIdleRect.X, animIdleRect.Y);
            
            // Seeding the previous states keeps a button already held at spawn from counting as a
            // fresh press on the first frame.
            prevState = GamePad.GetState(this.playerIndex);
            prevKb = Keyboard.GetState(this.playerIndex);
        }
        #endregion

        /// <summary>
        /// set attributes of character based on a PlayerTemplate
        /// </summary>
        public void setTemplate(PlayerTemplate template)
        {
            // Health and energy are reset to full, not scaled to the new maximum.
            maxHealth = template.health;
            this.health = template.health;
            maxEnergy = template.energy;
            this.energy = template.energy;
            jumpSpeed = template.jumppower;
            moveSpeed = template.speed;
            MAX_MOVE_SPEED = template.maxspeed;
            strength = template.strength;

            // The meter keeps its own copies of these values, so they must be pushed again here.
            healthMeter.maxValue = this.maxHealth;
            healthMeter.currValue = this.health;
        }

        #region Public Methods

        /// <summary>
        /// Updates the Player logic based on input
        /// </summary>
        public void Update(GameTime gameTime, Rectangle screenRect, Level level)
        {
            // UpdateInput reaches the level before base.Update sets it.
            this.level = level;
            // Cut scenes run without player input.
            if (!level.IsCutScene)
                UpdateInput();
            base.Update(gameTime, screenRect, level);

            AnimatedSprite previousAnim = currAnim;

            // Attack wins over movement. Any change of position, including a fall, shows the run
            // animation.
            if (isAttacking)
            {
                currAnim = animAttack;
            }
            else
            {
                if (previousPosition.X != position.X || previousPosition.Y != position.Y)//player is moving, set run to current anim
                {
                    currAnim = animRunning;
                }
                else
                {
                    currAnim = animIdle;
                }
            }

            bool newAnim = false;

            if (previousAnim != currAnim)
            {
                Rectangle currAnimRect = currAnim.GetDrawRect();
                Rectangle prevAnimRect = previousAnim.GetDrawRect();
                //adjust placement if the new AnimatedSprite is bigger than the old one (ej. adjust y downward if slightly offset)
                if (currAnimRect.Height > prevAnimRect.Height)
                {
                    // Both branches move the top by the height difference so the feet stay put.
                    // Example: idle 144 to attack 216 moves Y up 72, and switching back moves it
                    // down 72.
                    position.Y = position.Y - (currAnimRect.Height - prevAnimRect.Height);
                }
                else if (currAnimRect.Height < prevAnimRect.Height)
                {
                    position.Y = position.Y - (currAnimRect.Height - prevAnimRect.Height);
                }
                newAnim = true;
            }

            bool flip;

            // A negative stick X faces left. Zero keeps the last facing, so letting go of the
            // stick doesn't snap the sprite back to the right.
            if (movement.X < 0 || (movement.X == 0 && oldFlip))
            {
                flip = true;
            }
            else
            {
                flip = false;
            }

            currAnim.Update(gameTime, position.X, position.Y, screenRect, flip);

            oldFlip = flip;

            // The Frame reset happens after Update, so the new animation starts from its first
            // frame.
            if (newAnim) //reset so new Animation isn't partially done upon draw
                currAnim.Frame = 0;

            this.previousBottom = Bounds.Bottom;

            if (onGround) //likely not needed, but this was throwing nulls after use earlier
                this.isJumping = false;
        }

        /// <summary>
        /// Process user input
        /// </summary>
        public void UpdateInput()
        {
            GamePadState currState = GamePad.GetState(this.playerIndex);
            KeyboardState currKb = Keyboard.GetState(this.playerIndex);
            Keys[] keyPresses = currKb.GetPressedKeys();
            //check for gamepad jump
            if ((currState.Buttons.A == ButtonState.Pressed) || keyPresses.Contains(Keys.LeftShift) || keyPresses.Contains(Keys.RightShift) || keyPresses.Contains(Keys.Space))
            {
                // DoJump is called every frame the button is held. Letting go only ends the jump
                // once jumpTime exceeds MIN_JUMP_TIME.
                DoJump();
            }
            //if not currently pressing A, and isJumping, it's regular old fall
            else if (isJumping && this.jumpTime > MIN_JUMP_TIME)
            {
                StopJump();
            }

            //check for right trigger on gamepad OR pressing k or z on key
            if (currState.Triggers.Right > 0 || keyPresses.Contains(Keys.K) || keyPresses.Contains(Keys.Z))
                this.isAttacking = true;
            else
                this.isAttacking = false;

            //check for left trigger on gamepad OR pressing b on key
            if (currState.Triggers.Left > 0 || keyPresses.Contains(Keys.B))
                this.isRegrouping = true;
            else
                this.isRegrouping = false;

            //check for X pressed on gamepad or pressing x on keyboard to talk
            if (currState.Buttons.X == ButtonState.Pressed && prevState.Buttons.X == ButtonState.Released || keyPresses.Contains(Keys.X) && !prevKb.GetPressedKeys().Contains(Keys.X))
            {
                // The beckon and HUD checks fire only on the frame the key or button goes down. &&
                // binds tighter than ||, so either device's press counts.
                if (granny != null)
                    granny.beckon(this);
            }

            //check for pressing Back button on gamepad or pressing c to toggle HUD
            if ((currState.Buttons.Back == ButtonState.Pressed && prevState.Buttons.Back == ButtonState.Released) || (keyPresses.Contains(Keys.C) && !prevKb.GetPressedKeys().Contains(Keys.C)))
            {
                this.level.toggleHud();
            }

            //update stick location every frame in start so we can ignore null checks
            this.movement = currState.ThumbSticks.Left;
            // Saved last, so next frame's press checks compare against this frame's input.
            prevState = currState;
            prevKb = currKb;
        }
        #endregion
    }
}
