/*
 * Runs the granny character, who follows a player chosen through beckon and otherwise stands
 * still. Update turns the leader's position into movement and jump requests and records a status
 * of IDLE, FOLLOW, LOST or DEAD. It then defers to the shared Primate physics, animation and
 * timers. beckon and Update share the leader and isFollowing fields, which are set and cleared
 * together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace OctogenarianVIP
{
    class Granny : Primate
    {
        //just a status for each thing
        private bool isFollowing = false;
        /// <summary>
        /// Set again on every Update, so readers see the state from the last frame.
        /// </summary>
        private GrannyStatus status;
        private Player leader;

        public GrannyStatus Status //make it readable
        {
            get { return status; }
        }
        public Player Leader //make it readable
        {
            get { return leader; }
        }

        public Granny(Game game, Vector2 position,
            int health, int energy, double gravity, double inertia)
            : base(game, position, health, energy, gravity, inertia)
        {

            name = "Granny";
            status = GrannyStatus.IDLE;
            // Both animations come from the same sheet: idle with one frame and running with
            // sixteen.
            Texture2D spriteSheet = this.Game.Content.Load<Texture2D>(
                "Textures\\" + "Granny\\" + "GrannyWalking");
            this.animIdle = new AnimatedSprite(spriteSheet,
                0, 0, 108, 162,
                (int)position.X, (int)position.Y, 1);
            this.animRunning = new AnimatedSprite(spriteSheet,
                10, 0, 108, 162,
                (int)position.X, (int)position.Y, 16);
            currAnim = animIdle;

            Rectangle bounds = currAnim.GetDrawRect();
            healthMeter = new StatMeter(game, 0, maxHealth, health, bounds.Width,
                10, bounds.X, bounds.Y);
        }
        /// <summary>
        /// Call this method in the event that Granny changes status.
        /// </summary>
        public bool beckon(Player playerToFollow)
        {
            //set Granny to follow the player pressing EACT
            if (leader == null || isFollowing == false)
            {
                // With no leader, whoever beckons becomes the leader.
                leader = playerToFollow;
                isFollowing = true;
            }
            else if (leader == playerToFollow && leader != null)
            {
                // Only the current leader can release her; a different player who beckons while
                // she follows falls through both branches, and the call still returns true.
                leader = null;
                isFollowing = false;
            }
            return isFollowing;
        }
        /// <summary>
        /// Health and energy start full at the template values, and the meter's bounds are reset to
        /// match, so the bar is not drawn against the constructor's old maximum.
        /// </summary>
        public void setTemplate(GrannyTemplate template)
        {
            maxHealth = template.health;
            health = template.health;
            maxEnergy = template.energy;
            energy = template.energy;
            jumpSpeed = template.jumppower;
            moveSpeed = template.speed;
            MAX_MOVE_SPEED = template.maxspeed;
            strength = template.strength;
            healthMeter.maxValue = maxHealth;
            healthMeter.currValue = health;
        }
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        public void Update(GameTime gameTime,
            Rectangle screenRect, Level level)
        {
            this.level = level;
            if (health <= 0)
            {
                HandleDeath(gameTime);
                status = GrannyStatus.DEAD;
                return;
            }
            if(leader != null && isFollowing)
            {
                Collideable target = leader;

                float xChange = target.Position.X - position.X;
                bool targetOutOfRange = false;

                // Beyond 600 pixels she is marked LOST and stops walking, though she still jumps
                // when the leader's feet are higher.
                if (xChange > MAX_TARGET_DISTANCE ||
                    xChange < -MAX_TARGET_DISTANCE)
                {
                    status = GrannyStatus.LOST;
                    targetOutOfRange = true;
                }
                else
                {
                    status = GrannyStatus.FOLLOW;
                }

                // Example: a leader 8 pixels away gives xChange 0, so she stops close to the
                // leader instead of walking onto its exact X.
                if ((xChange <= MOVEMENT_TOLERANCE &&
                    xChange >= -MOVEMENT_TOLERANCE) || targetOutOfRange)
                {
                    xChange = 0;
                }

                float yChange = (target.Bounds.Bottom) - Bounds.Bottom;
                movement = new Vector2(xChange, yChange);

                // Jumping goes on while the leader's feet are above hers and ends as soon as they
                // are level or lower.
                if (movement.Y < 0 && isJumping == false)
                {
                    DoJump();
                }
                else if (movement.Y >= 0 || xChange > MAX_TARGET_DISTANCE 
                    || xChange < -MAX_TARGET_DISTANCE)
                {
                    StopJump();
                }
            }
            else
            {
                // Without a leader, all movement and any jump in progress stop on every frame.
                movement = Vector2.Zero;
                StopJump();
                status = GrannyStatus.IDLE;
            }            

            base.Update(gameTime, screenRect, level);

            UpdateAnim(gameTime, screenRect);
            UpdateTimers(gameTime);
        }
    }
}
