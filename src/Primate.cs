/*
 * Provides the shared body of every character: health, energy and strength with clamped changes,
 * invulnerability and death timers, gravity-and-jump physics, tile collision, and a health meter
 * and name label that follow the sprite. Update runs the fixed sequence ApplyPhysics,
 * CheckTileCollisions, meter and label placement, alive check and timer countdown. Enemy and
 * Granny call it after setting movement, then call UpdateAnim. UpdateAnim reads the
 * previousPosition that ApplyPhysics saves and records the previousBottom that CheckTileCollisions
 * uses for landings, so this order matters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace OctogenarianVIP
{
    abstract class Primate : Collideable
    {
        public static readonly int DEFAULT_MIN_HEALTH = 0;
        public static readonly int DEFAULT_MAX_HEALTH = 100;
        public static readonly int DEFAULT_MIN_ENERGY = 0;
        public static readonly int DEFAULT_MAX_ENERGY = 100;
        public static readonly int DEFAULT_STRENGTH = 30;

        public static readonly int DEFAULT_SPEED = 5;
        public static readonly double DEFAULT_GRAVITY = 9.8;
        public static readonly double DEFAULT_INERTIA = 0.0;

        //cooldowns
        public TimeSpan INVULNERABLE_TIME = new
            TimeSpan(0, 0, 0, 0, 1000);
        public TimeSpan recoverTimer = new TimeSpan(0);
        /// <summary>
        /// Length of the death countdown, 1.5 seconds, which HandleDeath loads into dyingTimer.
        /// </summary>
        public TimeSpan DEATH_TIME = new TimeSpan(0, 0, 0, 1, 500);
        public TimeSpan dyingTimer = new TimeSpan(0);
        public readonly TimeSpan THROW_COOLDOWN_CONST = new
            TimeSpan(0, 0, 0, 0, 1800);
        public TimeSpan throwCooldown = new TimeSpan(0, 0, 0, 0, 0);

        //physics stuff
        protected float moveSpeed = 5.0f;
        /// <summary>
        /// Horizontal gap in pixels inside which a follower stops walking.
        /// </summary>
        protected float MOVEMENT_TOLERANCE = 10.0f;
        /// <summary>
        /// Horizontal gap in pixels beyond which a follower stops chasing.
        /// </summary>
        protected float MAX_TARGET_DISTANCE = 600.0f;
        public int MAX_MOVE_SPEED = 450;
        /// <summary>
        /// Added to gravity on each frame of a jump; Y grows downward, so a negative value lifts
        /// the character.
        /// </summary>
        protected double jumpSpeed = -32.0;
        /// <summary>
        /// Seconds of airtime during which an active jump keeps adding jumpSpeed.
        /// </summary>
        protected readonly float MAX_JUMP_TIME = 0.2f;
        protected readonly float MIN_JUMP_TIME = 0.1f;

        //sprites
        protected AnimatedSprite animRunning;
        protected AnimatedSprite animWalking;
        protected AnimatedSprite animIdle;
        protected AnimatedSprite animAttack;
        protected AnimatedSprite animCelebrate;
        protected AnimatedSprite animTaunt;
        protected AnimatedSprite animDie;
        protected AnimatedSprite animDamage;
        protected AnimatedSprite animJump;
        protected AnimatedSprite animFall;

        //projectiles
        protected ProjectileTemplate projTemplate;

        //sounds
        protected SoundEffect sfxDie;
        protected SoundEffect sfxJump;
        protected SoundEffect sfxTaunt;

        //health, energy, strength info
        protected StatMeter healthMeter;
        protected StatMeter energyMeter;
        protected int minHealth = DEFAULT_MIN_HEALTH;
        protected int maxHealth = DEFAULT_MAX_HEALTH;
        protected int health;
        protected int minEnergy = DEFAULT_MIN_ENERGY;
        protected int maxEnergy = DEFAULT_MAX_ENERGY;
        protected int energy;
        protected int strength = DEFAULT_STRENGTH;
        public bool isAlive = true;

        //name info
        protected static SpriteFont nameFont;
        protected Vector2 nameVect, nameSize;
        protected string name = null;
        protected bool startedDying = false;
        public string Name
        {
            get { return name; }
        }

        //gravity
        protected double gravity;
        protected double inertia;
        protected bool oldFlip;
        protected bool flickering = false;

        //jumping
        protected bool isJumping;
        protected float jumpTime = 0.0f;

        public bool onGround;

        public Level Level
        {
            get { return level; }
            set { level = value; }
        }
        public bool IsJumping
        {
            get { return isJumping; }
            set { isJumping = value; }
        }
        public int Health
        {
            get { return health; }
        }
        public int Energy
        {
            get { return energy; }
        }
        public int Strength
        {
            get { return strength; }
        }
        public Primate(Game game, Vector2 position)
            : this(game, position, DEFAULT_MAX_HEALTH, DEFAULT_MAX_ENERGY,
                DEFAULT_GRAVITY, DEFAULT_INERTIA)
        {
        }
        public Primate(Game game, Vector2 position, int health)
            : this(game, position, health, DEFAULT_MAX_ENERGY,
                DEFAULT_GRAVITY, DEFAULT_INERTIA)
        {
        }
        public Primate(Game game, Vector2 position, int health,
            int energy, double gravity, double inertia)
            : base(game)
        {
            this.position = position;
            // The given health and energy also become the maxima, so every character starts full.
            this.health = health;
            this.maxHealth = health;
            this.energy = energy;
            this.maxEnergy = energy;
            this.gravity = gravity;
            this.inertia = inertia;
            if (nameFont == null)
            {
                nameFont = Game.Content.Load<SpriteFont>("Fonts\\playersignin");
            }
            nameVect = new Vector2(0, 0);
            // A zero-sized placeholder meter; the Enemy and Granny constructors replace it with
            // one sized to their sprite.
            healthMeter = new StatMeter(game, 0, this.maxHealth, health,
                0, 0, 0, 0);
        }
        public override void Draw(GameTime gameTime)
        {
            // Milliseconds is only the sub-second part of a TimeSpan, so the flag flips on each
            // Draw while either timer's millisecond part is positive; a timer at a whole second,
            // or one left negative by HandleDeath, stops the flicker.
            if (recoverTimer.Milliseconds > 0
                || dyingTimer.Milliseconds > 0)
            {
                flickering = !flickering;
            }
            else
            {
                flickering = false;
            }
            if (!flickering)
            {
                currAnim.Draw(spriteBatch, false);
            }
            if (isAlive == true && level!=null && level.IsCutScene==false)
            {
                healthMeter.Draw(gameTime);
            }
            // Only players get a name label above their meter.
            if (this is Player && name != null && nameFont != null)
            {
                spriteBatch.DrawString(nameFont, name, nameVect, Color.Blue);
            }
        }
        public void Update(GameTime gameTime,
            Rectangle screenRect, Level level)
        {
            this.Level = level;
            // ApplyPhysics must run before CheckTileCollisions: it moves the character and saves
            // previousPosition, and collisions then push the character back out of tiles.
            ApplyPhysics(gameTime);
            CheckTileCollisions();
            healthMeter.Update(health,
                (int)(currAnim.X + healthMeter.height),
                (int)(currAnim.Y));
            if (name != null)
            {
                // The label sits directly above the meter, raised by the measured height of the
                // name text.
                nameSize = nameFont.MeasureString(name);
                nameVect = new Vector2(healthMeter.totalMeter.X,
                    healthMeter.totalMeter.Y - nameSize.Y);
            }
            if (health <= 0)
            {
                isAlive = false;
            }
            UpdateTimers(gameTime);
        }
        protected void UpdateAnim(GameTime gameTime, Rectangle screenRect)
        {
            // Because previousPosition comes from ApplyPhysics, the running animation plays
            // whenever this frame moved the character, falling included.
            if (previousPosition.X != position.X
                || previousPosition.Y != position.Y)
            {
                currAnim = animRunning;
            }
            else
            {
                currAnim = animIdle;
            }
            //for flipping
            bool flip =
                (movement.X < 0 || (movement.X == 0 && oldFlip == true));
            currAnim.Update(gameTime, position.X, position.Y,
				screenRect, flip);
            oldFlip = flip;

            // Saved for the next CheckTileCollisions, which counts a tile as landed on only if the
            // feet were at or above its top the frame before.
            previousBottom = Bounds.Bottom;
            if (onGround == true)
            {
                isJumping = false;
            }
        }
        protected void HandleDeath(GameTime gameTime)
        {
            isAlive = false;
            // The first call starts the 1.5-second countdown, and later calls subtract frame time
            // without stopping at zero.
            if (startedDying == false)
            {
                dyingTimer = DEATH_TIME;
                startedDying = true;
            }
            else
            {
                dyingTimer = dyingTimer.Subtract(gameTime.ElapsedGameTime);
            }
        }
        /// <summary>
        /// Apply gravity and set velocity properly
        /// </summary>
        /// <param name="gameTime">The game time object.</param>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            previousPosition = new Vector2(position.X, position.Y);

            // Movement acts as an acceleration scaled by moveSpeed and frame time, and zero
            // movement stops the character at once. Example: movement.X 500, moveSpeed 5 and a
            // 1/60 s frame add about 41.7 per frame, reaching the 450 cap in 11 frames.
            if (movement.X != 0)
            {
                velocity.X = MathHelper.Clamp(velocity.X +
                    movement.X * (moveSpeed * elapsed),
                        -MAX_MOVE_SPEED, MAX_MOVE_SPEED);
            }
            else
            {
                velocity.X = 0;
            }
            // On the ground there is no vertical pull until CheckTileCollisions finds nothing
            // underneath and clears onGround.
            if (onGround == true)
            {
                isJumping = false;
                velocity.Y = 0;
            }
            else
            {
                // Vertical changes are per frame and not scaled by elapsed time. Example with the
                // defaults: a jump adds 9.8 - 32 = -22.2 each frame for its first 0.2 seconds
                // (about 12 frames at 60 fps), after which 9.8 per frame pulls the character back.
                jumpTime += elapsed;
                if (isJumping == true && jumpTime <= MAX_JUMP_TIME)
                {
                    velocity.Y += (float)(gravity + jumpSpeed);
                }
                else
                {
                    velocity.Y += (float)gravity;
                }
            }
            position += (velocity * elapsed);
            position = new Vector2((float)Math.Round(position.X),
                (float)Math.Round(position.Y));
            KeepInBounds();
        }
        public void DoJump()
        {
            // A jump can start only from the ground; clearing onGround here lets the next
            // ApplyPhysics apply the upward boost instead of zeroing vertical speed.
            if (isJumping == false && onGround == true)
            {
                jumpTime = 0.0f;
                isJumping = true;
                onGround = false;
            }
        }
        public void StopJump()
        {
            // Ends the boost without touching velocity, so the character keeps rising on its
            // current speed while gravity slows it; a caller that stops the jump early gets a
            // lower jump.
            jumpTime = 0.0f;
            isJumping = false;
        }
        public void KeepInBounds()
        {
            // Left and top snap to 0 while right and bottom use Width and Height, which match the
            // edges only when LevelBounds starts at the origin.
            if (position.X < level.LevelBounds.Left)
            {
                position.X = 0;
                velocity.X = 0;
            }
            if (position.X + Bounds.Width > level.LevelBounds.Right)
            {
                position.X = level.LevelBounds.Width - Bounds.Width;
                velocity.X = 0;
            }
            // Reaching the level's bottom edge counts as standing on ground.
            if (position.Y + Bounds.Height > level.LevelBounds.Bottom)
            {
                position.Y = level.LevelBounds.Height - Bounds.Height;
                velocity.Y = 0;
                onGround = true;
            }
            if (position.Y < level.LevelBounds.Top)
            {
                position.Y = 0;
                velocity.Y = 0;
            }
            UpdateBounds(level.LevelViewBounds); //stay in bounds
        }
        public void CheckTileCollisions()
        {
            // The tile range covers the character's bounds shifted by the view's left and top,
            // widened by one tile on every side. Example: with 40-pixel tiles, a left edge of 130
            // and a view left of 400 give floor(530 / 40) - 1 = 12.
            int left = (int)Math.Floor((float)
                (Bounds.Left + level.LevelViewBounds.Left)
                / Tile.Width) - 1;
            int right = (int)Math.Ceiling(((float)
                (Bounds.Right + level.LevelViewBounds.Left)
                / Tile.Width)) + 1;
            int top = (int)Math.Floor(((float)
                (Bounds.Top + level.LevelViewBounds.Top)
                / Tile.Height)) - 1;
            int bottom = (int)Math.Ceiling(((float)
                (Bounds.Bottom + level.LevelViewBounds.Top)
                / Tile.Height)) + 1;
            // onGround starts from the level floor, so it is true afterwards if the character stands
            // on the floor or some tile was landed on this pass.
            onGround = position.Y + Bounds.Height >= level.LevelBounds.Bottom;

            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    TileCollision collision = level.GetCollision(x, y);
                    if (collision != TileCollision.Passable) //if touching tile
                    {
                        Rectangle tileBounds = level.GetTileBounds(x, y);
                        Vector2 depth = Helper.GetRectIntersectDepth(Bounds,
							tileBounds); //detect intersection depth

                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX
                                || collision == TileCollision.Platform)
                            {
                                // Landing needs the feet to have been at or above the tile's top
                                // last frame; a platform pushes the character out only once
                                // onGround is set, so it can be passed through from below.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    onGround = true;
                                    velocity.Y = 0;
                                }
                                // Perform further collisions with the new bounds.
                                if (collision == TileCollision.Impassable
                                    || onGround == true)
                                {
                                    position = new Vector2(position.X,
                                        position.Y + depth.Y);
                                    velocity.Y = 0;
                                }
                            }
                            else if (collision == TileCollision.Impassable) // Ignore platforms.
                            {
                                position = new Vector2(position.X + depth.X,
                                    position.Y);
                                // This branch already has absDepthY at least absDepthX, so
                                // horizontal speed is cleared only when the vertical overlap
                                // exceeds gravity; a smaller overlap lets the character keep
                                // sliding.
                                if (absDepthX > absDepthY
                                    || absDepthY > gravity)
                                {
                                    velocity.X = 0;
                                }
                            }
                        }
                    }
                    // Need to reset the Bounds each time if colliding with any tiles
                    UpdateBounds(level.LevelViewBounds); 
                }
            }
        }
        public override void UpdateBounds(Rectangle screenArea)
        {
            base.UpdateBounds(screenArea);
            // Keeps the meter on the sprite whenever the bounds are recomputed, including after
            // each collision correction.
            healthMeter.Update(health, (int)(currAnim.X
                + healthMeter.height),
                (int)(currAnim.Y));
        }
        /// <summary>
        /// Update the timers (if any).
        /// </summary>
        /// <param name="gameTime">The game time object.</param>
        public void UpdateTimers(GameTime gameTime)
        {
            //Update the timer(s):
            if (recoverTimer.Ticks >= 0)
            {
                // Only recoverTimer is counted down here, and once it drops below zero it is set
                // back to zero, so ApplyAttack sees it as expired.
                recoverTimer = recoverTimer.Subtract(gameTime.ElapsedGameTime);
            }
            if (recoverTimer.Ticks < 0)
            {
                recoverTimer = new TimeSpan(0);
            }
        }
        public void ApplyAttack(int attackPower)
        {
            // A hit lands only when no invulnerability window is running. Example: two hits in the
            // same frame cost health only once.
            if (recoverTimer.Ticks <= 0)
            {
                recoverTimer = INVULNERABLE_TIME;
                damage(attackPower);
            }
        }
        public void damage(int damage)
        {
            // Math.Abs makes the sign irrelevant: damage(-20) still lowers health by 20, and the
            // result then goes through Helper.clamp with minHealth and maxHealth.
            health -= Math.Abs(damage);
            health = Helper.clamp(health, minHealth, maxHealth);
        }
        public void heal(int healAmt)
        {
            health += Math.Abs(healAmt);
            health = Helper.clamp(health, minHealth, maxHealth);
        }
        public void drainEnergy(int drainAmt)
        {
            // Energy follows the same pattern: the sign of the amount is ignored, and the result
            // goes through Helper.clamp with the energy bounds.
            energy -= Math.Abs(drainAmt);
            energy = Helper.clamp(energy, minEnergy, maxEnergy);
        }
        public void restoreEnergy(int restoreAmt)
        {
            energy += Math.Abs(restoreAmt);
            energy = Helper.clamp(energy, minEnergy, maxEnergy);
        }
    }
}
