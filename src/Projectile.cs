using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OctogenarianVIP
{
    /// <summary>
    /// Projectile struct used to describe basic projectile properties.
    /// </summary>
    struct ProjectileTemplate
    {
        public string name;
        public float speed;
        public int maxspeed;
        public int strength;
        public SpriteTemplate idle;
        public SpriteTemplate flying;
        public SpriteTemplate hit;

        public ProjectileTemplate(string name, float speed, int maxspeed, int strength, SpriteTemplate idle,
            SpriteTemplate flying, SpriteTemplate hit)
        {
            this.name = name;
            this.speed = speed;
            this.maxspeed = maxspeed;
            this.strength = strength;
            this.idle = idle;
            this.flying = flying;
            this.hit = hit;
        }
    }

    /// <summary>
    /// A thrown object that flies until it leaves the level or hits a solid tile, then flickers out
    /// and reports Finished.
    /// </summary>
    class Projectile : Collideable
    {
        // Vector direction.
        private Vector2 direction = Vector2.Zero;

        // Maximum move speed of the projectile.
        public int MAX_MOVE_SPEED = 450;

        // Used for flickering so it doesn't look stupid.
        protected TimeSpan flickerOut = new TimeSpan(0, 0, 0, 0, 1000);

        // Flying variables. Self-explanatory.
        private bool flicker;
        private bool oldFlip;

        // General properties.
        protected Collideable owner;
        protected string name;
        protected float moveSpeed;
        public int strength;

        // Is the projectile thrown?
        private bool isThrown;

        // Is it flying? If it's not, allow it to flicker out.
        private bool isFlying;

        // Has it hit?
        private bool hasHit;

        // Is it finished, i.e. flickered out and done?
        private bool isFinished;

        // Flying animation.
        protected AnimatedSprite animIdle;
        protected AnimatedSprite animFlying;
        protected AnimatedSprite animHit;

        /// <summary>
        /// Returns the owner of the projectile.
        /// </summary>
        public Collideable Owner
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        /// Gets whether the projectile has finished.
        /// </summary>
        public bool Finished
        {
            get
            {
                return isFinished;
            }
        }

        /// <summary>
        /// Constructor that takes an owner, the original level, a starting point, gravity 
        /// and intertia.
        /// </summary>
        /// <param name="game">The main game instance.</param>
        /// <param name="owner">Owner of type Player.</param>
        /// <param name="level">Level it's played on.</param>
        /// <param name="position">Position of it being thrown.</param>
        /// <param name="gravity">Force of gravity.</param>
        /// <param name="inertia">Force of inertia.</param>
        public Projectile(Game game, Collideable owner, Level level, Vector2 position,
            double gravity, double inertia, ProjectileTemplate projtemp)
            : base(game)
        {
            this.owner = owner;
            this.level = level;
            this.position = position;

            // Load in projectile properties.
            this.name = projtemp.name;
            this.moveSpeed = projtemp.speed;
            // The template replaces the default maximum speed of 450.
            this.MAX_MOVE_SPEED = projtemp.maxspeed;
            this.strength = projtemp.strength;
            this.animIdle = projtemp.idle.getSprite(Game.Content);
            this.animFlying = projtemp.flying.getSprite(Game.Content);
            this.animHit = projtemp.hit.getSprite(Game.Content);

            this.currAnim = animIdle;
            // The first platform test compares with the bottom at the throw.
            UpdateBounds(level.LevelViewBounds);
            this.previousBottom = Bounds.Bottom;
        }

        /// <summary>
        /// Updates the projectile. Resets velocities, updates physics and then resets
        /// velocity if it is colliding with a tile.
        /// </summary>
        /// <param name="gameTime">XNA's passed game time.</param>
        public void Update(GameTime gameTime, Rectangle screenRect, Level level)
        {
            // Physics runs only while thrown and flying; a stopped projectile counts down its
            // flicker instead.
            if (isThrown && isFlying)
            {
                ApplyPhysics(gameTime);
                UpdateBounds(level.LevelViewBounds);

                // Leaving the level bounds stops flight, which starts the flicker countdown.
                if (isOob())
                {
                    isFlying = false;
                }
                else
                {
                    CheckTileCollisions();
                    base.Update(gameTime);
                }
            }
            else if (isThrown)
            {
                // A stopped projectile no longer moves, so its animation goes back to idle.
                previousPosition = position;
                // Finished is set on the update after the timer goes negative, not the one that
                // reaches it.
                if (flickerOut.TotalMilliseconds >= 0)
                {
                    flickerOut = flickerOut.Subtract(gameTime.ElapsedGameTime);
                }
                else
                {
                    isFinished = true;
                }
            }
            
            // Bounds and animation are updated in every state so an idle or stopped projectile
            // still follows the view.
            UpdateBounds(level.LevelViewBounds);
            UpdateAnim(gameTime, level.levelViewBounds);
        }

        /// <summary>
        /// Throws the projectile in a given direction.
        /// </summary>
        /// <param name="direction">Direction to fly in. Should be 1 or -1.</param>
        public void Throw(Vector2 direction)
        {
            this.direction = direction;
            isFlying = true;
            isThrown = true;
            // Resetting the flags lets the same projectile be thrown again after landing.
            hasHit = false;
            isFinished = false;
            flickerOut = new TimeSpan(0, 0, 0, 0, 1000);
        }
        
        public override void Draw(GameTime gameTime)
        {
            // Toggling each draw while the flicker timer runs makes the stopped projectile blink
            // every other frame.
            if (flickerOut.TotalMilliseconds >= 0 && this.isThrown && !this.isFlying)
            {
                flicker = !flicker;
            }

            if (!flicker)
            {
                currAnim.Draw(spriteBatch, false);
            }
        }

        /// <summary>
        /// Applies physics.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void ApplyPhysics(GameTime gameTime)
        {
            // The old position is saved before moving so UpdateAnim and platform checks can see
            // how far it moved.
            this.previousPosition = new Vector2(position.X, position.Y);
            // Start with user input much like other guys.
            if (this.direction.X != 0)
            {
                // The speed step is cast to int, so a small move speed or a short frame adds
                // nothing; e.g. speed 50 at 1/60 s gives 0.83, truncated to 0.
                this.velocity.X = MathHelper.Clamp(this.velocity.X + direction.X *
                    (int)(this.moveSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds),
                    -MAX_MOVE_SPEED, MAX_MOVE_SPEED);
            }
            if (this.direction.Y != 0)
            {
                this.velocity.Y = MathHelper.Clamp(this.velocity.Y + direction.Y *
                    (int)(this.moveSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds),
                    -MAX_MOVE_SPEED, MAX_MOVE_SPEED);
            }

            position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Positions are rounded to whole pixels so sprites draw on pixel boundaries.
            position = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
        }

        /// <summary>
        /// Checks if the projectile is out of bounds.
        /// </summary>
        public bool isOob()
        {
            bool oob = false;
            
            // Any part of the bounds outside the level counts as out, not only the centre.
            if (this.position.X < this.level.LevelBounds.Left || this.position.X + this.Bounds.Width 
                > this.level.LevelBounds.Right || this.position.Y + this.Bounds.Height > this.level.LevelBounds.Bottom
                || this.position.Y < this.level.LevelBounds.Top)
            {
                oob = true;
            }
            return oob;
        }

        /// <summary>
        /// Checks tile collisions.
        /// </summary>
        protected void CheckTileCollisions()
        {
            int left, right , top, bottom;
                        // Done for optimization, only examine the nearby tiles.
            left = (int)Math.Floor((float)(Bounds.Left + 
                this.level.LevelViewBounds.Left) / Tile.Width) - 1;
            right = (int)Math.Ceiling((float)(Bounds.Right + 
                this.level.LevelViewBounds.Left) / Tile.Width) + 1;
            top = (int)Math.Floor((float)(Bounds.Top + 
                this.level.LevelViewBounds.Top) / Tile.Height) - 1;
            bottom = (int)Math.Ceiling((float)(Bounds.Bottom + 
                this.level.LevelViewBounds.Top) / Tile.Height) + 1;

            // For each potentially colliding tile...
            for (int y = top; y <= bottom; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    TileCollision tCol = this.level.GetCollision(x, y);
                    if (tCol != TileCollision.Passable)
                    {
                        // Determine if collision occurs.
                        Rectangle tileBounds = level.GetTileBounds(x, y);
                        if (this.Bounds.Intersects(tileBounds))
                        {
                            // If we are intersecting what we just collided with, then break collision, reset
                            // values to make projectile stop moving.
                            if ((tCol == TileCollision.Platform ?  this.previousBottom <= tileBounds.Top -
                                (this.previousPosition.Y - this.position.Y) : tCol == TileCollision.Impassable))
                            {
                                this.velocity = new Vector2();
                                this.isFlying = false;
                            }
                        }
                    }
                    this.UpdateBounds(this.level.LevelViewBounds);
                }
            }
        }

        /// <summary>
        /// Update the animation for a given status.
        /// </summary>
        /// <param name="gameTime">XNA GameTime.</param>
        /// <param name="screenRect">A Rectangle representing the viewport bounds.</param>
        protected void UpdateAnim(GameTime gameTime, Rectangle screenRect)
        {
            if (previousPosition.X != position.X || previousPosition.Y != position.Y)
            {
                this.currAnim = animFlying;
            }
            else
            {
                this.currAnim = animIdle;
            }

            // With no horizontal direction the last facing is kept instead of snapping back to the
            // right.
            bool flip = this.direction.X < 0 ||
                (direction.X == 0 && oldFlip);

            // Call current animation.
            currAnim.Update(gameTime, position.X, position.Y, screenRect, flip);

            oldFlip = flip;

            // Stored for the platform test on the next frame.
            this.previousBottom = this.Bounds.Bottom;
        }
    }
}
